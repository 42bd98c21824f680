/*
 * Drives a time-based animation on one GameObject. Make constructs a tween that registers itself
 * with a TweenRunner component on the object, whose per-frame Update advances the tween's clock
 * after an optional delay, fires timed events, counts loops and, in Once mode, completes and
 * destroys it. Setting the clock eases the normalized time according to the loop mode and curve
 * and passes the result to each IAction obtained through GetAction, in registration order.
 * Configuration calls chain and are expected before Go or GoInverse, which prepare the actions and
 * reset time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace UAnimation
{
    public class Tween
    {

        float _seconds = 1f;
        bool _isRunning;
        int _loopCount; //已经循环次数

        float _currentTime;

        /// <summary>
        /// Seconds still to wait before the first advance; Update sets it to -1 once the wait ends,
        /// which also marks that onStart has fired.
        /// </summary>
        float _delaySeconds;

        Action _onComplete; //完成回调
        Action _onDestroy;

        Action _onDisable;

        TweenMode _mode = TweenMode.Once; //循环方式

        bool _ignoreSystemTimeScale = false;

        EaseFunction _easeFunc;


        List<TweenEvent> _eventList = new List<TweenEvent>();
        /// <summary>
        /// One action instance per concrete type; _types records insertion order, which is the
        /// order the currentTime setter updates them in.
        /// </summary>
        Dictionary<Type, IAction> _actionMap = new Dictionary<Type, IAction>();
        List<Type> _types = new List<Type>();

        /// <summary>
        /// Stored for actions to read through matrix and enableMatrix; the tween itself does not
        /// apply it.
        /// </summary>
        Matrix4x4 _matrix = Matrix4x4.identity;
        bool _enableMatrix = false;

        float _timeScale = 1f;

        GameObject _gameObject;
        TweenRunner _runner;

        /// <summary>
        /// Reuses the object's existing runner, adding one only when absent, so tweens on the same
        /// GameObject share one runner.
        /// </summary>
        Tween(GameObject go)
        {
            _gameObject = go;
            TweenRunner runner = go.GetComponent<TweenRunner>();
            if(runner==null)
            {
                runner = go.AddComponent<TweenRunner>();
            }
            runner.Add(this);
            _runner = runner;
        }


        public Transform transform
        {
            get{
                return _gameObject.transform;
            }
        }

        public GameObject gameObject
        {
            get{return _gameObject;}
        }


        public T GetComponent<T>() where T:Component
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Times are seconds on the tween clock. Keeps the list sorted by time, with ties placed
        /// after existing entries: with events at 0.2 and 0.5, a new 0.3 goes to index 1 and a new
        /// 0.5 goes last.
        /// </summary>
        public Tween AddEvent(float t, Action action)
        {
            TweenEvent ev = new TweenEvent(t, action); 

            for(int i=0; i<_eventList.Count;i++)
            {
                if(t < _eventList[i].time)
                {
                    _eventList.Insert(i, ev);
                    return this;
                }
            }
            _eventList.Add(ev);
            return this;
        }

        /// <summary>
        /// Fires each unfired event whose time, shifted by the passes completed so far, lies in the
        /// closed range between the two clock readings; swapping the bounds lets reverse play use
        /// the same test.
        /// </summary>
        void TryToFireEvent(float fromTime, float toTime)
        {
            if(fromTime>toTime)
            {
                var tmp = fromTime;
                fromTime = toTime;
                toTime = tmp;
            }
            
            for(int i=0; i<_eventList.Count;i++)
            {
                TweenEvent ev = _eventList[i];
                if(ev.fired)
                {
                    continue;
                }
                // Example: on the second pass (loop count 1) of a 2 s tween playing forward, an
                // event at 0.5 s is matched at 2.5 s; with a negative time scale the offset is
                // subtracted instead.
                float evTime = ev.time + _loopCount * _seconds * Mathf.Sign(_timeScale);
                if(evTime >=  fromTime && evTime <= toTime)
                {
                    ev.Invoke();
                }
            }
        }

        public Tween SetMatrix(Matrix4x4 matrix)
        {
            _matrix = matrix;
            _enableMatrix = true;
            return this;
        }

        public bool enableMatrix
        {
            get{return _enableMatrix;}
        }

        public Matrix4x4 matrix
        {
            get{return _matrix;}
        }

        /// <summary>
        /// Uses the parent's world-to-local matrix so positions given in world space land
        /// correctly; without a parent, world and local coincide and the matrix is left as it was.
        /// </summary>
        public Tween SetMatrixWorld()
        {
            if(transform.parent)
            {
                SetMatrix(transform.parent.worldToLocalMatrix);
            }
            return this;
        }

        public Tween SetMatrixLocal()
        {
            _enableMatrix = false;
            _matrix = Matrix4x4.identity;
            return this;
        }

        
        /// <summary>
        /// Combines space-to-world with world-to-parent, mapping coordinates expressed in the given
        /// transform into this object's parent space.
        /// </summary>
        public Tween SetMatrixSpace( Transform space )
        {
            Matrix4x4 matrix = space.localToWorldMatrix;
            if(transform.parent)
            {
                matrix = transform.parent.worldToLocalMatrix * matrix;
            }
            SetMatrix(matrix);
            return this;
        }

        /// <summary>
        /// The action is initialised before it is stored; Dictionary.Add throws on a second action
        /// of the same type, which the GetAction methods avoid by checking first.
        /// </summary>
        void RegAction(IAction action)
        {
            action.OnInit(this);
            _actionMap.Add(action.GetType(), action);
            _types.Add(action.GetType());
        }

        public Tween IgnoreSystemTimeScale(bool enable)
        {
            _ignoreSystemTimeScale = enable;
            return this;
        }


        /// <summary>
        /// Creates the action with its parameterless constructor on first request and returns the
        /// same instance afterwards.
        /// </summary>
        public T GetAction<T>()where T:IAction
        {
            Type type =typeof(T);
            if(!_actionMap.ContainsKey(type))
            {
                RegAction(Activator.CreateInstance<T>());
            }
            return _actionMap[type] as T ;
        }


        public IAction GetAction(Type type)
        {
            if(!_actionMap.ContainsKey(type))
            {
                RegAction(Activator.CreateInstance(type) as IAction );
            }
            return _actionMap[type];
        }


        public Tween Mode(TweenMode mode)
        {
            _mode = mode;
            return this;
        }

        public Tween Duration(float seconds)
        {
            if(seconds < 0f)
            {
                seconds = 0f;
            }
            _seconds = seconds;
            return this;
        }

        public Tween Ease(EaseFunction func)
        {
            _easeFunc = func; 
            return this;
        }


        public Tween Delay(float seconds)
        {
            _delaySeconds = seconds;
            return this;
        }





        bool _destroyWhenDisable = false;
        bool _locateToEndWhenDestroyed = false;

        public Tween RemoveSelfWhenDisabled( bool shouldDestroy )
        {
            _destroyWhenDisable = shouldDestroy;
            return this;
        }


        public Tween LocateToEndWhenDestroyed(bool shouldLocateToEnd)
        {
            _locateToEndWhenDestroyed = shouldLocateToEnd;
            return this;
        }

        /// <summary>
        /// Called by the runner when the GameObject is disabled; the disable callback runs before
        /// any removal requested through RemoveSelfWhenDisabled.
        /// </summary>
        internal void OnDisable()
        {
            if(_onDisable!=null)
            {
                _onDisable();
            }

            if(_destroyWhenDisable)
            {
                Destroy();
            }
        }

        public Tween TimeScale(float timescale)
        {
            _timeScale = timescale;
            return this;
        }

        bool _destroyed = false;
        public bool destroyed
        {
            get{
                return _destroyed;
            }
        }
        /// <summary>
        /// Repeated calls do nothing. The optional jump to the end happens first, while actions are
        /// still registered, so they receive the final eased value; then the destroy callback runs,
        /// everything is cleared and the tween leaves its runner. The completion callback is
        /// dropped, not invoked.
        /// </summary>
        public void Destroy()
        {
            if(_destroyed)
            {
                return;
            }
            _destroyed = true;
            if(_locateToEndWhenDestroyed)
            {
                normalizedTime = 1f;
            }
            if(_onDestroy!=null)
            {
                _onDestroy();
            }
            _eventList.Clear();
            _actionMap.Clear();
            _types.Clear();
            _onComplete = null;
            _runner.Remove(this); 
            _onCompleteOnce = null;
        }

        Action _onStart; 
        Action<float> _onUpdate;


        public Tween OnStart(Action onStart)
        {
            _onStart = onStart;
            return this;
        }


        public Tween OnUpdate(Action<float> onUpdate)
        {
            _onUpdate = onUpdate;
            return this;
        }


        Action<int> _onCompleteOnce; //一个循环完成

        public Tween OnCompleteOnce(Action<int> onCompleteOnce)
        {
            _onCompleteOnce = onCompleteOnce;
            return this;
        }

        /// <summary>
        /// Calls Go on every action and, when there is no delay, feeds each an immediate Update(0)
        /// so the start state shows at once; with a delay they keep their state until the first
        /// advance. Event fired flags and the remaining delay are not reset here.
        /// </summary>
        public Tween Prepare()
        {
            foreach (var act in _actionMap.Values)
            {
                act.Go();
                if(_delaySeconds==0)
                {
                    act.Update(0);
                }
            }
            _currentTime = 0f;
            _loopCount = 0;
            return this;
        }

        /// <summary>
        /// A null callback keeps one set earlier through OnCompleted.
        /// </summary>
        public Tween Go(Action onComplete)
        {
            Prepare();
            _isRunning = true;
            if(onComplete!=null)
            {
                _onComplete = onComplete;
            }

            return this;
        }


        public Tween Go()
        {
            return Go(null);
        }

        /// <summary>
        /// Runs from the end back to zero: the time scale becomes negative with its magnitude kept,
        /// the clock is placed at the full duration, and in Once mode the tween completes when the
        /// clock reaches zero.
        /// </summary>
        public Tween GoInverse()
        {
            Prepare();
            TimeScale(-Mathf.Abs(_timeScale));
            normalizedTime = 1f;
            Resume();
            return this;
        }


        public Tween OnCompleted(Action onComplete)
        {
            _onComplete = onComplete;
            return this;
        }


        public Tween OnTweenDestroy(Action onDestroy)
        {
            _onDestroy = onDestroy;
            return this;
        }

        public Tween OnTweenDisable(Action onDisable)
        {
            _onDisable = onDisable;
            return this;
        }

        /// <summary>
        /// Unscaled time ignores Time.timeScale, so the tween keeps moving when the game is slowed
        /// or paused that way.
        /// </summary>
        float deltaTime
        {
            get{
                return _ignoreSystemTimeScale ? Time.unscaledDeltaTime:Time.deltaTime;
            }
        }

        /// <summary>
        /// Only stops Update from advancing; seeking through currentTime still updates the actions.
        /// </summary>
        public Tween Pause()
        {
            _isRunning = false;
            return this;
        }

        public Tween Resume()
        {
            _isRunning = true;
            return this;
        }


        public bool isRunning
        {
            get{
                return _isRunning;
            }
            set{
                _isRunning = value;
            }
        }

        public float currentTime
        {
            get{
                return _currentTime;
            }
            // Seeking updates the actions immediately but fires no events and counts no loops;
            // those happen only in Update.
            set{
                _currentTime = value;

                float nTime = EaseValue(normalizedTime);

                for (int i = 0; i < _types.Count; i++)
                {
                    IAction act =  _actionMap[_types[i]];
                    act.Update(nTime);
                }
            }

        }

        /// <summary>
        /// Fraction of one pass, e.g. 0.75 s of a 1.5 s tween is 0.5; values above 1 or below 0
        /// appear while looping or reversing.
        /// </summary>
        public float normalizedTime
        {
            get{
                return currentTime/_seconds;
            }
            set{
                currentTime = _seconds * value;
            }
        }

        public Tween SetNormalizedTime(float time)
        {
            normalizedTime = time;
            return this;
        }

        public Tween SetCurrentTime(float time)
        {
            currentTime = time;
            return this;
        }

        /// <summary>
        /// Loop wraps 1.25 to 0.25, PingPong folds 1.25 to 0.75, and any other mode, Once included,
        /// clamps to 0..1.
        /// </summary>
        float ApplyTweenModeToTime(float time, TweenMode mode)
        {
            if(mode == TweenMode.Loop)
            {
                return Mathf.Repeat(time, 1f);
            }
            else if(mode == TweenMode.PingPong)
            {
               return Mathf.PingPong(time, 1f);
            }
            else if(mode == TweenMode.Clamp)
            {
                return Mathf.Clamp01(time);
            }
            return Mathf.Clamp01(time);
        }

        float EaseValue(float nTime)
        {
            //防止负数不segment
            nTime = ApplyTweenModeToTime(nTime, _mode);
            if(_easeFunc==null)
            {
                return nTime;
            }
            return _easeFunc(nTime);
        }

        RectTransform _rectTransform;

        /// <summary>
        /// Looked up lazily and cached; when the object has no RectTransform the lookup repeats on
        /// each access and yields null.
        /// </summary>
        public RectTransform rectTransform
        {
            get{
                if(_rectTransform==null)
                {
                    _rectTransform = _gameObject.GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }
 

        /// <summary>
        /// Called once per frame by the runner. Order matters: delay, then clock advance, update
        /// callback, events, loop bookkeeping, and finally the Once-mode completion check, which
        /// destroys the tween.
        /// </summary>
        public void Update()
        {
            if(!_isRunning)
            {
                return;
            }
            if(_delaySeconds >= 0)
            {
                _delaySeconds -= deltaTime;
                if(_delaySeconds > 0)
                {
                    return;
                }
                _delaySeconds = -1f;

                if(_onStart!=null)
                {
                    _onStart();
                }
            }

            float lastTime = currentTime;
            currentTime += deltaTime * _timeScale;

            if(_onUpdate!=null)
            {
                // Receives the raw normalized time, before loop wrapping and easing.
                _onUpdate(normalizedTime);
            }

            TryToFireEvent(lastTime, currentTime);



            // Counts whole durations passed from the start in the direction of play, e.g. 2.5 s
            // over 1 s gives 2, reported once per new count; seeking back never lowers it.
            int loop = (int)((_timeScale < 0 ? _seconds - currentTime : currentTime) / _seconds);
            if(loop > _loopCount)
            {
                _loopCount = loop;
                // A new pass of a looping tween fires its events again from the loop's start.
                if(_mode == TweenMode.Loop || _mode == TweenMode.PingPong)
                {
                    foreach (var ev in _eventList)
                    {
                        ev.Reset();
                    }
                    // Rescans the same frame's interval after re-arming, so events of the new pass
                    // that were crossed this frame still fire.
                    TryToFireEvent(lastTime, currentTime);
                }
                if(_onCompleteOnce!=null)
                {
                    _onCompleteOnce(_loopCount);
                }
            }


            bool reachEnd = false;

            //完成判定
            if(_mode == TweenMode.Once)
            {
                // Loop, PingPong and Clamp never end here; they run until destroyed. Example: a 1
                // s forward tween reading 1.02 s ends, calls onComplete, then Destroy.
                reachEnd = _timeScale > 0 ? currentTime >= _seconds : currentTime <= 0;
            }

            if(reachEnd)
            {
                if(_onComplete!=null)
                {
                    _onComplete();
                }
                Destroy();
            }

        }

        public class EaseFunc
        {
            public static float EaseLinear(float t)
            {
                return t;
            }

            /// <summary>
            /// Rises to 1 at the midpoint and falls back, e.g. 0.75 gives 2 - 1.5 = 0.5.
            /// </summary>
            public static float EaseInOutLinear(float t)
            {
                t *= 2;
                if(t<1)
                {
                    return t;
                }
                return 2-t;
            }


            public static float EaseInQuad(float t)
            {
                return t * t;
            }

            /// <summary>
            /// Quadratic deceleration, e.g. 0.5 gives -0.5 * -1.5 = 0.75.
            /// </summary>
            public static float EaseOutQuad(float t)
            {
                return -t * (t - 2);
            }

            /// <summary>
            /// Quadratic halves joined at 0.5, e.g. 0.75 gives t = 0.5 after doubling and
            /// decrement, then -0.5 * (0.5 * -1.5 - 1) = 0.875.
            /// </summary>
            public static float EaseInOutQuad(float t)
            {
                t *= 2;
                if (t < 1)
                    return 0.5f * t * t;
                t--;
                return -0.5f * (t * (t - 2) - 1);
            }

            // cubic acceleration
            public static float EaseInCubic (float t)
            {
                return t * t * t;
            }

            // cubic deceleration           
            public static float EaseOutCubic (float t)
            {
                // Example: 0.5 becomes -0.5, giving -0.125 + 1 = 0.875.
                t--;
                return t * t * t + 1;
            }

            /// <summary>
            /// Cubic in the first half and out in the second, e.g. 0.25 gives 0.5*0.5^3 = 0.0625.
            /// </summary>
            public static float EaseInOutCubic (float t)
            {
                t *= 2;
                if (t < 1)
                    return (0.5f * t * t * t);
                t -= 2;
                return 0.5f * (t * t * t + 2);
            }

            /// <summary>
            /// Returns 0 and 1 exactly; between them a sine with period 0.3 whose amplitude grows
            /// as 2^(10(t-1)), reaching 1 at the end.
            /// </summary>
            public static float EaseInElastic (float t)
            {
                if (t == 0 || t == 1) 
                    return t;
                var p = 0.3f;
                var s = 2f;
                var a = 10f;
                var m2 = t - 1;
                t = m2;
                return -Mathf.Pow(s, a * m2) * Mathf.Sin(((t - p / 4) * 2 * Mathf.PI) / p);
            }


            // Elastic motion effects in a simple spring oscillation method.
            public static float EaseOutElastic (float t)
            {
                // With these constants the amplitude becomes 1 and the phase shift 0.075, so the
                // result is 1 + 2^(-10t) * sin((t - 0.075) * 2π / 0.3), settling on 1.
                float b = 0;
                float c = 1f;
                float d = 1f;
                float a = 0f;
                float p = 0f;
                float s = 0f;

                if (t == 0)
                    return b;
                if ((t /= d) == 1)
                    return b + c;
                if (p == 0)
                    p = d * 0.3f;
                if (a < Mathf.Abs(c))
                {
                    a = c;
                    s = p / 4;
                }
                else
                    s = p / (2 * Mathf.PI) * Mathf.Asin(c / a);
                return a * Mathf.Pow(2, -10 * t) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p) + c + b;
            }


            /// <summary>
            /// Five full sine cycles whose amplitude shrinks linearly to zero, ending at 0; e.g.
            /// 0.05 gives sin(π/2) * 0.95 = 0.95.
            /// </summary>
            public static float EaseShake(float t)
            {
                if(t==0)
                {
                    return 0;
                }
                return Mathf.Sin(t*2*Mathf.PI*5)*(1-t);
            }

        }




        public delegate float EaseFunction(float t);


        public static Tween Make(GameObject o)
        {
            return new Tween(o);
        }


        /// <summary>
        /// Destroys the tweens already on the object before creating the new one.
        /// </summary>
        static public Tween Make(GameObject o, bool clearAll)
        {
            if(clearAll)
            {
                RemoveAllAnimations(o);
            }
            return Make(o);
        }

        /// <summary>
        /// Returns a snapshot array, empty when the object has no runner, so callers may destroy
        /// tweens while iterating it.
        /// </summary>
        static public Tween[] GetAnimtions(GameObject o)
        {
            TweenRunner runner = o.GetComponent<TweenRunner>();
            if(runner==null)
            {
                return new Tween[]{};
            }
            return runner.tweens ;
        }

        /// <summary>
        /// The earliest registered tween not yet destroyed, or null when there is none or no
        /// runner.
        /// </summary>
        static public Tween GetAnimation(GameObject o)
        {
            TweenRunner runner = o.GetComponent<TweenRunner>();
            if(runner==null)
            {
                return null;
            }
            return runner.first;
        }


        static public void RemoveAllAnimations(GameObject o)
        {
            TweenRunner runner = o.GetComponent<TweenRunner>();
            if(runner==null)
            {
                return;
            }
            Tween[] tws =  runner.tweens;
            for (int i = 0; i < tws.Length; i++)
            {
                tws[i].Destroy();
            }
        }
    }




    /// <summary>
    /// Base for the pieces a tween animates: OnInit stores the owning tween, Go is called from
    /// Prepare, and Update receives the eased, mode-wrapped time whenever the clock is set, or 0
    /// from Prepare.
    /// </summary>
    public abstract class IAction
    {
        internal virtual void OnInit(Tween tween)
        {
            this.tween = tween;
        }

        public Tween tween
        {
            get;
            private set;
        }

        internal virtual void Go()
        {
        }

        internal virtual void Update(float t)
        {
        }
    }
}
