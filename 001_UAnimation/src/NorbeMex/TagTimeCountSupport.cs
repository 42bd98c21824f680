/*
 * Turns <TimeCount> tags in a CustomTagText into live countdowns. The formatter swaps each tag for
 * a quad sized to a sample time string. The layout callback then spawns a UITimeCounter child at
 * the quad's position, counting down to the Unix time in the tag. Spawned counters are kept in a
 * map keyed by tag. Every layout pass and OnDestroy destroy them all, so a relayout leaves no
 * stale counters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace NorbeMex
{
    [RequireComponent(typeof(CustomTagText))]
    public class TagTimeCountSupport : MonoBehaviour
    {
        const string TAGNAME = "TimeCount";

        public string timeFormatStr;

        /// <summary>
        /// Owns the counters created by OnTagLayout; emptied by DestroyAllTimeCounters before each
        /// layout pass.
        /// </summary>
        private Dictionary<TagGenerator.TagInfo, UITimeCounter> _timeCounterMap = new Dictionary<TagGenerator.TagInfo, UITimeCounter>();

        private void Awake()
        {
            var customText = GetComponent<CustomTagText>();
            // Subscribing to layout begin is what clears old counters before OnTagLayout adds new
            // ones.
            customText.onLayoutBegin += OnGenerateBegin;
            customText.AddTagFormatter(TAGNAME, OnTagFormatter);
            customText.RegOnTagLayout(TAGNAME, OnTagLayout);
        }

        private static TextGenerator _textGenerator = null;
        private static TextGenerator textGenerator
        {
            get
            {
                if (_textGenerator == null)
                {
                    _textGenerator = new TextGenerator();
                }
                return _textGenerator;
            }
        }

        private string OnTagFormatter(TagGenerator.TagInfo tagInfo)
        {
            var curUIText = GetComponent<Text>();
            var generatorSetting = curUIText.GetGenerationSettings(new Vector2(1000, 1000));
            float quadHeight = tagInfo.height;
            float quadWidth = tagInfo.width;
            // A zero tag height or width means unset: it is measured from timeFormatStr, or from
            // "00:00:00" when no format is set, and divided by pixelsPerUnit.
            if (quadHeight == 0)
            {
                if (string.IsNullOrEmpty(timeFormatStr))
                {
                    quadHeight = textGenerator.GetPreferredHeight("00:00:00", generatorSetting) / curUIText.pixelsPerUnit;
                }
                else
                {
                    quadHeight = textGenerator.GetPreferredHeight(timeFormatStr, generatorSetting) / curUIText.pixelsPerUnit;
                }
            }
            if (quadWidth == 0)
            {
                if (string.IsNullOrEmpty(timeFormatStr))
                {
                    quadWidth = textGenerator.GetPreferredWidth("00:00:00", generatorSetting) / curUIText.pixelsPerUnit;
                }
                else
                {
                    quadWidth = textGenerator.GetPreferredWidth(timeFormatStr, generatorSetting) / curUIText.pixelsPerUnit;
                }
            }

            // Guards the ratio below from division by zero. Example: height 20 and width 80 give
            // <quad size=20 width=4/>, a quad four times as wide as it is tall.
            if (quadHeight == 0) quadHeight = 1;
            float widthRatio = quadWidth / quadHeight;

            tagInfo.quad = true;
            return string.Format("<quad size={0} width={1}/>", quadHeight, widthRatio);
        }

        private void OnTagLayout(TagGenerator.TagInfo tagInfo, Vector2 position)
        {
            var curUIText = GetComponent<Text>();
            // The tag value must hold the target time; without it nothing is spawned.
            if (string.IsNullOrEmpty(tagInfo.tagValue))
            {
                Debug.LogError("targetTime needed for <TimeCount>");
                return;
            }
            try
            {
                float quadHeight = tagInfo.height;
                float quadWidth = tagInfo.width;

                // An optional fontSize attribute overrides the host Text's size; a non-numeric
                // value throws and is logged by the catch below, skipping this tag.
                var fontSizeValue = tagInfo.GetValue("fontSize");
                int fontSize = curUIText.fontSize;
                if (fontSizeValue != null)
                {
                    fontSize = int.Parse(fontSizeValue);
                }

                // The tag value is read as seconds since the Unix epoch in UTC.
                double targetTime = double.Parse(tagInfo.tagValue);

                // Adding UITimeCounter also adds the Text it requires, which is fetched and styled
                // next.
                var timeCounter = new GameObject().AddComponent<UITimeCounter>();
                timeCounter.SetTimeFormat(UITimeCounter.Format.DHHMMSS);
                timeCounter.timeFormatStr = timeFormatStr;
                var timeText = timeCounter.GetComponent<Text>();
                timeText.resizeTextForBestFit = true;
                timeText.font = curUIText.font;
                timeText.fontSize = fontSize;
                timeText.alignment = TextAnchor.LowerCenter;

                var generatorSetting = timeText.GetGenerationSettings(new Vector2(1000, 1000));
                if (quadHeight == 0)
                {
                    if (string.IsNullOrEmpty(timeFormatStr))
                    {
                        quadHeight = textGenerator.GetPreferredHeight("00:00:00", generatorSetting) / timeText.pixelsPerUnit;
                    }
                    else
                    {
                        quadHeight = textGenerator.GetPreferredHeight(timeFormatStr, generatorSetting) / timeText.pixelsPerUnit;
                    }
                }
                if (quadWidth == 0)
                {
                    if (string.IsNullOrEmpty(timeFormatStr))
                    {
                        quadWidth = textGenerator.GetPreferredWidth("00:00:00", generatorSetting) / timeText.pixelsPerUnit;
                    }
                    else
                    {
                        quadWidth = textGenerator.GetPreferredWidth(timeFormatStr, generatorSetting) / timeText.pixelsPerUnit;
                    }
                }

                timeCounter.GetComponent<RectTransform>().sizeDelta = new Vector2(quadWidth, quadHeight);

                // Remaining seconds are the target minus the current Unix time; a target 300 s
                // ahead gives totalTime 300, and a past target is clamped to 0 by the totalTime
                // setter.
                float remainTime = (float)(targetTime - (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
                timeCounter.totalTime = remainTime;
                // Begin keeps the target already set by totalTime; the counter's own Start may
                // call Begin again when autoBegin is on, which only resets its trigger index.
                timeCounter.Begin();

                // Parenting with worldPositionStays false and a bottom-left pivot puts the
                // counter's corner at the layout position in this Text's local space.
                timeCounter.transform.SetParent(transform, false);
                timeCounter.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
                timeCounter.transform.localScale = Vector3.one;
                timeCounter.transform.localPosition = position;

                // Recorded so the next layout pass or OnDestroy can destroy it.
                _timeCounterMap.Add(tagInfo, timeCounter);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void DestroyAllTimeCounters()
        {
            foreach (var counter in _timeCounterMap.Values)
            {
                UnityEngine.Object.Destroy(counter.gameObject);
            }
            _timeCounterMap.Clear();
        }

        private void OnDestroy()
        {
            var customText = GetComponent<CustomTagText>();
            customText.onLayoutBegin -= OnGenerateBegin;
            DestroyAllTimeCounters();
        }

        private void OnGenerateBegin()
        {
            DestroyAllTimeCounters();
        }
    }
}
