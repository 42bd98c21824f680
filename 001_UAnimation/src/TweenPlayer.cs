/*
 * Builds and runs a UAnimation tween from settings serialized on this component. Play creates a
 * Tween on the target and takes duration, ease, delay, mode and time scale from this component,
 * either falling back to or combined with an optional inherited data object. It then replays
 * stored action calls on tween action objects by reflection and attaches timed events. The nested
 * types keep those calls as type names, method names and parameters encoded as text, JSON or
 * object references, and rebuild them after Unity deserializes. Only one tween is live per player,
 * because each Play destroys the one before.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;
using UAnimation;


public class TweenPlayer : MonoBehaviour
{
    /// <summary>
    /// A value of 0 means "use the inherited duration" when inherited data is assigned.
    /// </summary>
    [UnityEngine.SerializeField]
    private float _duration = 1.0f;
    /// <summary>
    /// Used only when it holds a function; otherwise the inherited ease is taken.
    /// </summary>
    [UnityEngine.SerializeField]
    private UAnimation.EaseFuncSelector _ease;
    [UnityEngine.SerializeField]
    private float _delay = 0.0f;
    /// <summary>
    /// Ignored whenever inherited data is assigned, because the inherited mode wins.
    /// </summary>
    [SerializeField]
    private TweenMode _mode;
    [SerializeField]
    private float _timeScale = 1.0f;
    [SerializeField]
    private bool _ignoreSystemTimeScale;
    /// <summary>
    /// Chooses the tween's coordinate matrix in Play. Custom needs _coordiateSpace set, or no
    /// matrix call is made.
    /// </summary>
    [SerializeField]
    private SpaceType _spaceType;
    [SerializeField]
    private Transform _coordiateSpace = null;
    [SerializeField]
    private bool _autoPlay = false;
    [SerializeField]
    private bool _destroyWhenDisable = false;
    /// <summary>
    /// Sync mode starts the tween at a phase taken from Time.time instead of at zero.
    /// </summary>
    [SerializeField]
    private bool _syncMode = false;

    [SerializeField]
    private List<TweenActionSerialized> _actions = new List<TweenActionSerialized>();
    [SerializeField]
    private List<TweenEventSerialized> _events = new List<TweenEventSerialized>();
    [SerializeField]
    private UAnimation.TweenDataObject _tweenInheritedData;
    /// <summary>
    /// Left null, it becomes this component's own GameObject on the first Play.
    /// </summary>
    [SerializeField]
    private GameObject _target = null;
    /// <summary>
    /// Handlers are keyed by event name and looked up when an inherited event sender fires. The
    /// events in _events never use them.
    /// </summary>
    private Dictionary<string, Action<UAnimation.TweenEventSender> > _eventHandlers = new Dictionary<string, Action<UAnimation.TweenEventSender>>();

    public void SetCoordiateSpace(Transform tr)
    {
        _coordiateSpace = tr;
    }

    /// <summary>
    /// Runs once per component, so re-enabling it does not autoplay again.
    /// </summary>
    void Start ()
    {
        if (_autoPlay)
        {
            Play();
        }
    }

    void OnDisable()
    {
        // Destroying here means a later Play must build a new tween.
        if (_destroyWhenDisable && !isTweenDestroyed)
        {
            _tween.Destroy();
            _tween = null;
        }
    }

    public void Play()
    {
        Play(false);
    }

    public void PlayInverse()
    {
        Play(true);
    }

    /// <summary>
    /// Unlike duration and ease, the inherited mode replaces the local one outright.
    /// </summary>
    public UAnimation.TweenMode preferTweenMode
    {
        get
        {
            if(_tweenInheritedData != null)
            {
                return _tweenInheritedData.tweenData.tweenMode;
            }
            return _mode;
        }
    }

    /// <summary>
    /// This setter is write-only and does nothing before a Play has stored a tween.
    /// </summary>
    public float time
    {
        set
        {
            if (_tween == null)
            {
                return;
            }
            _tween.currentTime = value;
        }
    }
    public float normalizedTime
    {
        set
        {
            if (_tween == null)
            {
                return;
            }
            _tween.normalizedTime = value;
        }
    }

    /// <summary>
    /// For example, with _duration 0 and an inherited duration of 2 the result is 2. With _duration
    /// 1.5 the result is 1.5, whatever was inherited.
    /// </summary>
    public float preferDuration
    {
        get
        {
            if(hasInheritedTweenData && _duration == 0)
            {
                return _tweenInheritedData.tweenData.duration;
            }
            return _duration;
        }
    }
    
    private UAnimation.Tween.EaseFunction preferEaseFunc
    {
        get
        {
            if(hasInheritedTweenData && !_ease.hasFunc)
            {
                return _tweenInheritedData.tweenData.easeFunction;
            }
            return _ease.func;
        }
    }

    /// <summary>
    /// For example, a local delay of 0.5 and an inherited delay of 1 give 1.5.
    /// </summary>
    public float preferDelay
    {
        get
        {
            if(hasInheritedTweenData)
            {
                //delay will be accumultaed
                return _delay + _tweenInheritedData.tweenData.delay;
            }
            return _delay;
        }
    }

    public float delay
    {
        get
        {
            return _delay;
        }
        set
        {
            _delay = value;
        }
    }

    /// <summary>
    /// For example, a local scale of 2 and an inherited scale of 0.5 give 1.
    /// </summary>
    public float preferTimeScale
    {
        get
        {
            if(hasInheritedTweenData)
            {
                //time scale will be multiplied
                return _timeScale * _tweenInheritedData.tweenData.timeScale;
            }
            return _timeScale;
        }
    }
    /// <summary>
    /// True both before the first Play and after the tween destroyed itself.
    /// </summary>
    bool isTweenDestroyed
    {
        get
        {
            return _tween == null || _tween.destroyed;
        }
    }

    /// <summary>
    /// The order is: default the target, drop the previous tween, apply settings and the space
    /// matrix, run inherited calls before this component's own calls, add events, then start.
    /// _tween is replaced only when every step succeeds. Any exception is logged against this
    /// object instead of propagating.
    /// </summary>
    private void Play(bool inverse)
    {
        if (_target == null)
        {
            _target = gameObject;
        }

        if (!isTweenDestroyed)
        {
            _tween.Destroy();
            _tween = null;
        }
        var tween = UAnimation.Tween.Make(_target)
            .Duration(preferDuration)
            .Ease(preferEaseFunc)
            .Delay(preferDelay)
            .Mode(preferTweenMode);
        tween.IgnoreSystemTimeScale(_ignoreSystemTimeScale)
        .TimeScale(preferTimeScale);
        switch (_spaceType)
        {
            case SpaceType.Local:
                tween.SetMatrixLocal();
                break;
            case SpaceType.World:
                tween.SetMatrixWorld();
                break;
            case SpaceType.Custom:
                // Without a transform, Custom leaves the tween with whatever matrix it had by
                // default.
                if (_coordiateSpace)
                {
                    tween.SetMatrixSpace(_coordiateSpace);
                }
                break;
        }
        try
        {
            if (hasInheritedTweenData)
            {
                // The inherited action calls run first, so this component's calls on the same
                // action run after them.
                for (int i = 0; i < _tweenInheritedData.tweenData.actionCount; ++i)
                {
                    var action_serialized = _tweenInheritedData.tweenData.GetAction(i);
                    var action = tween.GetAction(action_serialized.type);
                    for (int j = 0; j < action_serialized.funcCount; ++j)
                    {
                        var func = action_serialized.GetFunc(j);
                        func.InvokeAt(action);
                    }
                }
                for(int i = 0; i < _tweenInheritedData.tweenData.eventSenderCount; ++i)
                {
                    var evtSender = _tweenInheritedData.tweenData.GetEventSender(i);
                    // The handler is looked up when the event fires, so listeners added after Play
                    // still receive it. Names with no handler are ignored.
                    tween.AddEvent(evtSender.time, () =>
                    {
                        if(_eventHandlers.ContainsKey(evtSender.eventName))
                        {
                            _eventHandlers[evtSender.eventName].Invoke(evtSender);
                        }
                    });
                }
            }

            // Each stored call is invoked by reflection on the action object the tween returns for
            // that type. A failing call throws to the catch below.
            foreach (var action_serialized in _actions)
            {
                var action = tween.GetAction(action_serialized.type);
                for (int i = 0; i < action_serialized.funcCount; ++i)
                {
                    var func = action_serialized.GetFunc(i);
                    func.InvokeAt(action);
                }
            }

            for(int i = 0; i < _events.Count; ++i)
            {
                var evt = _events[i];
                // evt is declared inside the loop, so each closure fires its own entry.
                tween.AddEvent(evt.time, () =>
                {
                    evt.Invoke();
                });
            }


            // Sync mode takes the phase from the duration the tween was built with. Example:
            // duration 2 and Time.time 5.5 gives a start time of 1.5.
            if (inverse)
            {
                tween.GoInverse();
                if (_syncMode)
                {
                    // Inverse play mirrors the phase. With duration 2 and Time.time 5.5 it starts
                    // at 2 - 1.5 = 0.5.
                    tween.currentTime = preferDuration - Time.time % preferDuration;
                }
            }
            else
            {
                tween.Go();
                if (_syncMode)
                {
                    tween.currentTime = Time.time % preferDuration;
                }
            }

            _tween = tween;
        }catch (Exception e)
        {
            Debug.LogException(e, gameObject);
        }
    }

    private const string KEY_PLAY = "TweenPlayer.Play";
    private const string KEY_MAKE = "TweenPlayer.Make";
    private const string KEY_INIT_ACTIONS = "TweenPlayer.InitActions";
    private UAnimation.Tween _tween;
    /// <summary>
    /// May be null or already destroyed. Check before use.
    /// </summary>
    public UAnimation.Tween tween { get { return _tween; } }

    public bool hasInheritedTweenData
    {
        get { return _tweenInheritedData != null; }
    }

    public float duration
    {
        get{ return _duration; }
        set{ _duration = value; }
    }

    public int actionCount { get { return _actions.Count; } }
    public bool RemoveAction(TweenActionSerialized ac)
    {
        return _actions.Remove(ac);
    }
    public TweenActionSerialized GetAction(int index)
    {
        return _actions[index];
    }
    public void AddAction(TweenActionSerialized action)
    {
        _actions.Add(action);
    }

    public int eventCount { get { return _events.Count; } }
    /// <summary>
    /// Dictionary.Add throws on a duplicate name, so each name can have only one handler.
    /// </summary>
    public void AddEventListener(string eventName, Action< UAnimation.TweenEventSender > action)
    {
        _eventHandlers.Add(eventName, action);
    }
    public bool RemoveEvent(TweenEventSerialized evt)
    {
        return _events.Remove(evt);
    }
    public void AddEvent(TweenEventSerialized evt)
    {
        _events.Add(evt);
    }
    /// <summary>
    /// The listener joins an existing entry only on an exact float match of time; otherwise a new
    /// entry is appended. Two listeners added at 0.5 share one entry.
    /// </summary>
    public void AddEvent(float time, UnityAction action)
    {
        for(int i = 0; i < _events.Count; ++i)
        {
            if(_events[i].time == time)
            {
                _events[i].evt.AddListener(action);
                return;
            }
        }
        var evt = new TweenEventSerialized();
        evt.time = time;
        evt.evt.AddListener(action);
        _events.Add(evt);
    }
    
    public TweenEventSerialized GetEvent(int index)
    {
        return _events[index];
    }

    /// <summary>
    /// After this, Play uses only this component's own settings.
    /// </summary>
    [ContextMenu("Reset InheritedData")]
    public void RemoveInheritedData()
    {
        _tweenInheritedData = null;
    }

    /// <summary>
    /// A tween time paired with a UnityEvent that Play attaches to the tween at that time.
    /// </summary>
    [System.Serializable]
    public class TweenEventSerialized
    {
        [SerializeField]
        private float _time = 0;
        [SerializeField]
        private UnityEvent _event = new UnityEvent();
        public void Invoke()
        {
            _event.Invoke();
        }
        public UnityEvent evt { get { return _event; } }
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

    private static class TweenInternalUtil
    {
        private static string[] _assemblys = new string[]
        {
           "Assembly-CSharp", "Assembly-CSharp-firstpass"
        };

        private static char[] _sepa = new char[] { ',' };
        /// <summary>
        /// Returns null for null or empty input. It first tries Type.GetType on the full name.
        /// Failing that, it splits on commas, loads the assembly named by the second part and looks
        /// up the first part there. As a last step it tries the two default script assemblies,
        /// skipping the one already tried.
        /// </summary>
        public static Type GetType(string assemblyQualifiedName)
        {
            if (string.IsNullOrEmpty(assemblyQualifiedName))
            {
                return null;
            }
            Type t = Type.GetType(assemblyQualifiedName);
            if (t == null)
            {
                var names = assemblyQualifiedName.Split(_sepa);
                var typeName = names[0];
                var assemblyName = names[1];
                var assembly = AppDomain.CurrentDomain.Load(assemblyName);
                t = assembly.GetType(typeName);
                if (t == null)
                {
                    for (int i = 0; i < _assemblys.Length; ++i)
                    {
                        if (_assemblys[i] == assemblyName)
                        {
                            continue;
                        }
                        assembly = AppDomain.CurrentDomain.Load(_assemblys[i]);
                        t = assembly.GetType(typeName);
                        if (t != null)
                        {
                            return t;
                        }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// UnityEngine.Object subclasses get null, because they are assigned as references. Value
        /// types and types with a public parameterless constructor get a fresh instance, so float
        /// gives 0. All other types, string among them, get null.
        /// </summary>
        public static object GetDefaultValue(Type type)
        {
            if (type.IsSubclassOf(typeof(UnityEngine.Object)))
            {
                return null;
            }
            object value = null;
            var ctor = type.GetConstructor(Type.EmptyTypes);
            if(type.IsValueType || ctor != null)
            {
                value = Activator.CreateInstance(type);
            }
            return value;
        }
    }

    /// <summary>
    /// An action type stored by assembly-qualified name, with an ordered list of method calls to
    /// run on that action.
    /// </summary>
    [System.Serializable]
    public class TweenActionSerialized
    {
        [SerializeField]
        string _typename = null;
        [SerializeField]
        private List<TweenFunc> _funcs = new List<TweenFunc>();


        public int funcCount { get { return _funcs.Count; } }

        public void RemoveFunc(TweenFunc func)
        {
            _funcs.Remove(func);
        }
        public void AddFunc(TweenFunc func)
        {
            _funcs.Add(func);
        }
        public TweenFunc GetFunc(int index)
        {
            return _funcs[index];
        }

        public Type type
        {
            get { return TweenInternalUtil.GetType(_typename); }
            // Stored calls belong to the old type, so changing the type clears them.
            set { _typename = value.AssemblyQualifiedName; _funcs.Clear(); }
        }
    }

    /// <summary>
    /// One method call, kept as a name and typed parameters, and replayed by reflection.
    /// </summary>
    [System.Serializable]
    public class TweenFunc
    {
        [SerializeField]
        string _funcName = null;
        [SerializeField]
        private List<FuncParam> _params = new List<FuncParam>();

        static System.Func<FuncParam, Type> _getParamType = GetParamType;
        static System.Func<FuncParam, object> _getParamValue = GetParamValue;
        private static Type GetParamType(FuncParam arg)
        {
            return arg.type;
        }
        private static object GetParamValue(FuncParam arg)
        {
            return arg.value;
        }


        /// <summary>
        /// The method is found by exact parameter types. A failure logs the name with its parameter
        /// types, such as "MoveTo:UnityEngine.Vector3,System.Single,", then rethrows so Play's
        /// catch sees it. A missing method also fails here, because the null lookup result is
        /// invoked.
        /// </summary>
        public void InvokeAt(object obj)
        {
            try
            {
                Type t = obj.GetType();
                Type[] paramTypes = _params.Select(_getParamType).ToArray();
                MethodInfo method = t.GetMethod(_funcName, paramTypes);
                var paramValues = _params.Select(_getParamValue).ToArray();
                method.Invoke(obj, paramValues);
            }catch (Exception e)
            {
                Type[] paramTypes = _params.Select(_getParamType).ToArray();
                var sb = new System.Text.StringBuilder();
                foreach (var t in paramTypes)
                {
                    sb.Append(t.ToString());
                    sb.Append(",");
                }
                Debug.LogError(_funcName + ":" + sb.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Replaces every stored parameter with the method's signature. Each value is reset to its
        /// type's default through FuncParam.type.
        /// </summary>
        public void Set(MethodInfo method)
        {
            _funcName = method.Name;
            var methodParams = method.GetParameters();
            _params.Clear();
            foreach(var param in methodParams)
            {
                var funcParam = new FuncParam();
                funcParam.type = param.ParameterType;
                funcParam.paramName = param.Name;
                _params.Add(funcParam);
            }
        }
        public bool isValid
        {
            get { return !string.IsNullOrEmpty(_funcName); }
        }
        public string funcName
        {
            get { return _funcName; }
        }
        public int paramsCount
        {
            get { return _params.Count; }
        }
        public FuncParam GetParam(int index)
        {
            return _params[index];
        }
    }

    /// <summary>
    /// Holds the value in memory as an object. It persists the value in one of three forms chosen
    /// by type: primitives as ToString text read back with their static Parse(string),
    /// UnityEngine.Object subclasses as an object reference, and everything else as JsonUtility
    /// JSON.
    /// </summary>
    [Serializable]
    public class FuncParam : ISerializationCallbackReceiver
    {
        [SerializeField]
        private string _typename = null;
        [SerializeField]
        private string _json = null;
        [SerializeField]
        private UnityEngine.Object _refValue;

        /// <summary>
        /// Parse methods are cached per primitive type and shared by all instances.
        /// </summary>
        static Dictionary<Type, MethodInfo> _parseMethonds = new Dictionary<Type, MethodInfo>();

        /// <summary>
        /// For example, a float stored as "0.5" is read back by Single.Parse. A Vector3 is rebuilt
        /// by JsonUtility.FromJson.
        /// </summary>
        public void OnAfterDeserialize()
        {
            Type t = TweenInternalUtil.GetType(_typename);
            if (t.IsPrimitive)
            {
                MethodInfo parseMethod;
                if (!_parseMethonds.TryGetValue(t, out parseMethod))
                {
                    parseMethod = t.GetMethod("Parse", BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(string) }, null);
                    _parseMethonds.Add(t, parseMethod);
                }
                this.value = parseMethod.Invoke(null, new object[] { _json });
            }
            else if(t.IsSubclassOf(typeof(UnityEngine.Object)))
            {
                this.value = _refValue;
            }else
            {
                this.value = UnityEngine.JsonUtility.FromJson(_json, t);
            }
        }

        /// <summary>
        /// Only the field that matches the type is written, so the other fields keep their earlier
        /// contents.
        /// </summary>
        public void OnBeforeSerialize()
        {
            var t = this.type;
            if (t.IsPrimitive)
            {
                _json = this.value.ToString();
            }
            else if(t.IsSubclassOf(typeof(UnityEngine.Object)))
            {
                _refValue = (UnityEngine.Object)this.value;
            }
            else
            {
                _json = UnityEngine.JsonUtility.ToJson(this.value);
            }
        }

        /// <summary>
        /// Unity does not serialize auto-properties. value survives only through the encoded
        /// fields, and paramName has no such field.
        /// </summary>
        public string paramName { get; set; }
        public object value { get; set; }
        public Type type
        {
            get { return TweenInternalUtil.GetType(_typename); }
            set {
                _typename = value.AssemblyQualifiedName;
                // Changing the type discards the old value in favor of that type's default.
                this.value = TweenInternalUtil.GetDefaultValue(value);
            }
        }
    }

    /// <summary>
    /// Selects which matrix Play applies: local, world, or a custom transform.
    /// </summary>
    public enum SpaceType
    {
        Local,
        World,
        Custom
    }
}
