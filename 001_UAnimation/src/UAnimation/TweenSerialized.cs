/*
 * Holds a serialized tween definition: read-only timing, mode and ease settings, plus editable
 * lists of action calls and named event senders. Its members match what TweenPlayer reads from
 * inherited data. There, mode overrides the player's mode, duration fills in for a player duration
 * of 0, delay adds and time scale multiplies. Action calls are replayed before the player's own
 * calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UAnimation
{

    [Serializable]
    public class TweenSerialized
    {
        [SerializeField]
        private float _duration = 1.0f;
        [SerializeField]
        private EaseFuncSelector _ease;
        [SerializeField]
        private TweenMode _mode;
        [SerializeField]
        private float _delay = 0.0f;
        [SerializeField]
        private float _timeScale = 1.0f;
        /// <summary>
        /// Actions use TweenPlayer's serialized form, so they are replayed by the same reflection
        /// path.
        /// </summary>
        [SerializeField]
        private List<TweenPlayer.TweenActionSerialized> _actions = new List<TweenPlayer.TweenActionSerialized>();
        /// <summary>
        /// Event senders carry names instead of UnityEvents, so listeners are supplied at run time
        /// through the player's name-keyed handlers.
        /// </summary>
        [SerializeField]
        private List<TweenEventSender> _events = new List<TweenEventSender>();

        //properties

        public int actionCount { get { return _actions.Count; } }

        public TweenMode tweenMode
        {
            get { return _mode; }
        }
        public float duration
        {
            get { return _duration; }
        }

        public float delay
        {
            get { return _delay; }
        }

        public float timeScale
        {
            get { return _timeScale; }
        }

        /// <summary>
        /// Returns the selector's function even when none is chosen. TweenPlayer reads it only when
        /// its own ease selector has none.
        /// </summary>
        public Tween.EaseFunction easeFunction { get { return _ease.func; } }


        public bool RemoveAction(TweenPlayer.TweenActionSerialized ac)
        {
            return _actions.Remove(ac);
        }
        public TweenPlayer.TweenActionSerialized GetAction(int index)
        {
            return _actions[index];
        }
        public void AddAction(TweenPlayer.TweenActionSerialized action)
        {
            _actions.Add(action);
        }


        //event senders
        public int eventSenderCount
        {
            get { return _events.Count; }
        }
        public bool RemoveEventSender(TweenEventSender evt)
        {
            return _events.Remove(evt);
        }
        public void AddEventSender(TweenEventSender evt)
        {
            _events.Add(evt);
        }
        public TweenEventSender GetEventSender(int index)
        {
            return _events[index];
        }
    }    
}
