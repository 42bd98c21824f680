/*
 * A yield instruction for long setup work: coroutines that yield it wait until completed is set
 * true, while the producer writes progress as it goes.
 */
using System;
using UnityEngine;

namespace SMap
{
    public class AsyncRequest : CustomYieldInstruction
    {
        bool _completed;
        public Action onCompleted;

        public override bool keepWaiting
        {
            get
            {
                return !_completed;
            }
        }

        public float progress
        {
            get; set;
        }

        public bool completed
        {
            get
            {
                return _completed;
            }
            set
            {
                _completed = value;
                // Fires onCompleted on every true assignment, not only the first.
                if (value && onCompleted != null)
                {
                    onCompleted();
                }
            }
        }
    }
}
