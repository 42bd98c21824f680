/*
 * A countdown shown in a required Text. Begin fixes a target as the clock's current value plus
 * totalTime. Each Update computes the remaining seconds, shows them formatted and fires any time
 * triggers reached. At zero it stops and invokes onCompleted once. The clock is Time.time when
 * scalable, else real time since startup. Triggers are kept in descending time order, so one
 * advancing index can fire them as the remaining time falls.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;


namespace NorbeMex
{
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class UITimeCounter : MonoBehaviour
    {
        /// <summary>
        /// A trigger whose UnityEvent runs once the remaining seconds fall to or below its time.
        /// </summary>
        [Serializable]
        public class Event
        {
            [SerializeField]
            private float _time;
            [SerializeField]
            private UnityEvent _evt;

            public Event(float time, UnityEvent evt)
            {
                _time = time;
                _evt = evt;
            }

            public void Invoke()
            {
                _evt.Invoke();
            }

            public float time
            {
                get
                {
                    return _time;
                }
            }

            public UnityEvent evt
            {
                get
                {
                    return _evt;
                }
            }
        }

        /// <summary>
        /// Layout used by FormatFromSeconds when timeFormatStr is empty; a custom string gets the
        /// same fields as its arguments.
        /// </summary>
        public enum Format
        {
            DHHMMSS,
            HHMMSS,
            HHMM,
            MMSS,
            SS
        }

        [SerializeField]
        private UnityEvent _onCompleted = new UnityEvent();
        [SerializeField]
        private List<Event> timeTriggers = new List<Event>();
        [SerializeField]
        private bool _autoBegin = true;
        /// <summary>
        /// Optional composite format whose {0} receives the formatted time, for example "Left:
        /// {0}".
        /// </summary>
        [HideInInspector]
        public string baseString;
        /// <summary>
        /// Custom format string that replaces the built-in layout of _format.
        /// </summary>
        [HideInInspector]
        public string timeFormatStr;
        [SerializeField]
        private float _totalTime = 60;
        [SerializeField]
        private Format _format = Format.HHMMSS;

        /// <summary>
        /// Index of the next unfired trigger in the sorted list; reset to 0 by Begin.
        /// </summary>
        private int _timeTriggerIndex;

        [HideInInspector]
        [SerializeField]
        private bool _enableTimeColor = false;

        /// <summary>
        /// Hex RGBA color without a leading #, as written by SetTimeColor.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private string _timeColorStr;

        [SerializeField]
        private bool _scalable = false;

        private bool _running;
        /// <summary>
        /// Clock value at which the count reaches zero; 0 means not yet set.
        /// </summary>
        private float _targetTime;

        public bool autoBegin
        {
            get
            {
                return _autoBegin;
            }
            set
            {
                _autoBegin = value;
            }
        }

        public bool enableTimeColor
        {
            get
            {
                return _enableTimeColor;
            }
            set
            {
                _enableTimeColor = value;
            }
        }

        public void SetTimeColor(Color color)
        {
            _timeColorStr = ColorUtility.ToHtmlStringRGBA(color);
        }

        /// <summary>
        /// Reads back the color stored by SetTimeColor by parsing its hex string with a #
        /// prepended.
        /// </summary>
        public Color timeColor
        {
            get
            {
                Color c;
                ColorUtility.TryParseHtmlString("#" + _timeColorStr, out c);
                return c;
            }
        }



        public UnityEvent onCompleted
        {
            get
            {
                return _onCompleted;
            }
            set
            {
                _onCompleted = value;
            }
        }

        public float totalTime
        {
            get
            {
                return _totalTime;
            }
            set
            {
                // Negative values clamp to 0. Setting the total also restarts the target from now,
                // so totalTime 90 at clock 10 gives target 100, and the text is redrawn at once.
                if (value > 0)
                {
                    _totalTime = value;

                }
                else
                {
                    _totalTime = 0;
                }
                _targetTime = currentTime + _totalTime;
                UpdateText(_totalTime);
            }
        }


        public float currentTime
        {
            get
            {
                // Scaled time pauses and speeds up with Time.timeScale; real time does not.
                if (_scalable)
                {
                    return Time.time;
                }
                else
                {
                    return Time.realtimeSinceStartup;
                }
            }
        }

        public float targetTime
        {
            get
            {
                return _targetTime;
            }
        }

        private void Start()
        {
            // Sorts by time, descending, so the trigger reached first in the countdown sits at
            // index 0.
            timeTriggers.Sort((Event x, Event y) =>
            {
                return (int)Mathf.Sign(-x.time + y.time);
            });
            if (autoBegin)
            {
                Begin();
            }
        }

        public void Begin()
        {
            _running = true;
            // A target already set through totalTime is kept, so calling Begin after it does not
            // restart the count.
            if (_targetTime == 0)
                _targetTime = currentTime + _totalTime;

            _timeTriggerIndex = 0;
        }

        public void SetTimeFormat(Format format)
        {
            _format = format;
        }

        /// <summary>
        /// Builds the display string for the chosen format. With 90061 s, DHHMMSS gives
        /// "1:01:01:01" and HHMMSS gives "25:01:01", because HHMMSS shows total hours.
        /// </summary>
        string FormatFromSeconds(float seconds)
        {
            var span = TimeSpan.FromSeconds(seconds);
            var isEmptyStr = string.IsNullOrEmpty(timeFormatStr);
            switch (_format)
            {
                case Format.DHHMMSS:
                    if (isEmptyStr)
                    {
                        return string.Format("{0:0}:{1:00}:{2:00}:{3:00}", (int)span.TotalDays, span.Hours, span.Minutes, span.Seconds);
                    }
                    else
                    {
                        return string.Format(timeFormatStr, (int)span.TotalDays, span.Hours, span.Minutes, span.Seconds);
                    }
                case Format.HHMMSS:
                    if (isEmptyStr)
                    {
                        return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
                    }
                    else
                    {
                        return string.Format(timeFormatStr, (int)span.TotalHours, span.Minutes, span.Seconds);
                    }
                case Format.HHMM:
                    if (isEmptyStr)
                    {
                        return string.Format("{0:00}:{1:00}", (int)span.TotalHours, span.Minutes);
                    }
                    else
                    {
                        return string.Format(timeFormatStr, (int)span.TotalHours, span.Minutes);
                    }
                case Format.MMSS:
                    if (isEmptyStr)
                    {
                        // Minutes here are total minutes, so 3725 s gives "62:05"; the
                        // custom-format branch passes Minutes, the 0 to 59 part.
                        return string.Format("{0:00}:{1:00}", (int)span.TotalMinutes, span.Seconds);
                    }
                    else
                    {
                        return string.Format(timeFormatStr, span.Minutes, span.Seconds);
                    }
                case Format.SS:
                    if (isEmptyStr)
                    {
                        // SS prints the raw float seconds without rounding.
                        return string.Format("{0}", seconds);
                    }
                    else
                    {
                        return string.Format(timeFormatStr, seconds);
                    }
                default:
                    if (isEmptyStr)
                    {
                        return string.Format("{0:00}:{1:00}", (int)span.TotalHours, span.Minutes);
                    }
                    else
                    {
                        return string.Format(timeFormatStr, (int)span.TotalHours, span.Minutes);
                    }
            }
        }

        public float GetRemainSeconds()
        {
            return targetTime - currentTime;
        }

        void UpdateText(float seconds)
        {
            var timeText = FormatFromSeconds(seconds);
            if (enableTimeColor)
            {
                // Wraps the time in a rich-text color tag, which shows as color only when the Text
                // has rich text enabled.
                string colorStr = "<color=#" + _timeColorStr + ">{0}</color>";
                timeText = string.Format(colorStr, timeText);
            }

            if (string.IsNullOrEmpty(baseString))
            {
                GetComponent<Text>().text = timeText;
            }
            else
            {
                GetComponent<Text>().text = string.Format(baseString, timeText);
            }
        }

        /// <summary>
        /// Keeps the list sorted in descending order. An equal time adds the listener to the
        /// existing event; otherwise a new event goes before the first smaller time, or at the end.
        /// Example: [30, 10] plus 20 becomes [30, 20, 10].
        /// </summary>
        public void AddTrigger(float time, UnityAction action)
        {
            for (int i = 0; i < timeTriggers.Count; ++i)
            {
                var cTime = timeTriggers[i].time;
                if (cTime == time)
                {
                    timeTriggers[i].evt.AddListener(action);
                    return;
                }
                else if (time > cTime)
                {
                    var evt = new UnityEvent();
                    evt.AddListener(action);
                    timeTriggers.Insert(i, new Event(time, evt));
                    return;
                }
                else
                {
                    continue;
                }
            }
            var evt1 = new UnityEvent();
            evt1.AddListener(action);
            timeTriggers.Add(new Event(time, evt1));
        }

        public void ClearTriggers()
        {
            timeTriggers.Clear();
        }

        /// <summary>
        /// Fires every trigger whose time has been reached, in order, within one frame, so a long
        /// frame can fire several; each fires once because the index only moves forward until Begin
        /// resets it.
        /// </summary>
        void TryInvokeTrigger(float restSeconds)
        {
            while (_timeTriggerIndex < timeTriggers.Count)
            {
                if (restSeconds <= timeTriggers[_timeTriggerIndex].time)
                {
                    timeTriggers[_timeTriggerIndex].Invoke();
                    _timeTriggerIndex++;
                }
                else
                {
                    break;
                }
            }
        }

        void Update()
        {
            if (!_running)
            {
                return;
            }

            float restSeconds = GetRemainSeconds();
            // Clamping to 0 and clearing _running here means the last frame shows zero, fires any
            // remaining triggers with time at or above zero, and then invokes onCompleted; later
            // frames return early.
            if (restSeconds <= 0)
            {
                restSeconds = 0;
                _running = false;
            }

            UpdateText(restSeconds);
            TryInvokeTrigger(restSeconds);

            if (!_running)
            {
                _onCompleted.Invoke();
            }
        }

        private void OnDestroy()
        {
            onCompleted.RemoveAllListeners();
            onCompleted = null;
        }
    }
}
