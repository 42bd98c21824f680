/*
 * A serializable named marker at a tween time. TweenPlayer turns it into an event that calls the
 * handler registered under eventName.
 */
using System;
using UnityEngine;

namespace UAnimation
{
    [Serializable]
    public class TweenEventSender
    {
        [SerializeField]
        private float _time = 0;
        [SerializeField]
        private string _eventName;

        public string eventName
        {
            get { return _eventName; }
        }
        
        public float time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }
    }
}
