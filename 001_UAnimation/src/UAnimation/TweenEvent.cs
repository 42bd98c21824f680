/*
 * A one-shot timed callback: Invoke runs the action only while unfired and reports whether it ran,
 * and Reset re-arms it for the next pass of a looping tween.
 */
using System;


namespace UAnimation
{
    public class TweenEvent
    {
        float _t;
        Action _action;
        bool _fired = false;

        public TweenEvent(float t, Action action)
        {
            _t = t;
            _action = action;
        }

        public void Reset()
        {
            _fired = false;
        }

        public bool Invoke()
        {
            if(_fired)
            {
                return false;
            }
            // Marked before running, so a reentrant Invoke from inside the action returns false.
            _fired = true;
            _action();
            return true;
        }

        public float time
        {
            get{return _t;}
        }

        public bool fired
        {
            get{
                return _fired;
            }
        }

    }
}
