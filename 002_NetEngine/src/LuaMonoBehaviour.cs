/*
 * Forwards Unity lifecycle, visibility, collision, trigger and pause messages to Lua tables
 * attached to one component. Each table sits in a LuaMonoObject that caches its function lookups
 * and keeps awake, enabled, started and destroyed flags, so lifecycle callbacks run in Unity's
 * order and repeated calls for one state do nothing. Every message is dispatched over a copy of
 * the wrapper list. Tables attached while the component is active get Awake, OnEnable and Start at
 * once, and removal runs OnDisable then OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SLua;
using Debug = UnityEngine.Debug;

[CustomLuaClass]
public class LuaMonoBehaviour : MonoBehaviour
{
    public class LuaMonoObject
    {
        /// <summary>
        /// The Lua table that receives the callbacks; it is passed as the first argument (self) to
        /// each one.
        /// </summary>
        public LuaTable luatable;

        bool _enabled;
        bool awaked;
        bool _destroyed;
        string _name;
        bool _started;

        private const string WARN = "Try to call function on a destroyed LuaMonoBehaviour";
        /// <summary>
        /// Looked-up functions by name; a name the table lacks is cached as null, so the table is
        /// indexed only once per name until Rebind clears it.
        /// </summary>
        Dictionary<string, LuaFunction> _luaCallbacks = new Dictionary<string, LuaFunction>();

        public bool enabled { get { return _enabled; } }
        public bool isDestroyed { get { return _destroyed; } }

        public void Rebind(LuaTable luatable)
        {
            this.luatable = luatable;
            _luaCallbacks.Clear();
            _enabled = false;
            awaked = false;
            _started = false;
            _destroyed = false;
        }

        public LuaFunction GetLuaCallback(string callbackName)
        {
            if (!_luaCallbacks.ContainsKey(callbackName))
            {
                var callback = luatable[callbackName] as LuaFunction;
                _luaCallbacks.Add(callbackName, callback);
            }
            return _luaCallbacks[callbackName];
        }

        /// <summary>
        /// Runs a lifecycle callback only when the switch allows it: the first OnEnable on a fresh
        /// wrapper calls Awake, then the OnEnable function, then Start, so Unity's later Start
        /// finds _started set and returns. Once OnDestroy has run, every call here logs WARN and
        /// returns.
        /// </summary>
        public void Call(string callbackName)
        {
            if(_destroyed)
            {
                Debug.LogWarning(WARN);
                return;
            }
                
            switch (callbackName)
            {
                case FUNC_AWAKE:
                    if (awaked) return;
                    awaked = true;
                    break;
                case FUNC_ONENABLE:
                    if (_enabled) return;
                    if (!awaked) Call(FUNC_AWAKE);
                    _enabled = true;
                    break;
                case FUNC_ONDISABLE:
                    if (!_enabled)
                        return;
                    _enabled = false;
                    break;
                // OnDestroy is skipped for a wrapper that never awoke; _destroyed is set before
                // the function runs, so the OnDestroy function itself still executes.
                case FUNC_ONDESTROY:
                    if (!awaked)
                        return;
                    _destroyed = true;
                    break;
                case FUNC_START:
                    if (_started)
                        return;
                    _started = true;
                    break;
            }

            var func = GetLuaCallback(callbackName);
            if (func != null)
                func.call(luatable);
            if (callbackName == FUNC_ONENABLE && !_started)
                Call(FUNC_START);
        }

        /// <summary>
        /// Single-argument form with no lifecycle or destroyed check; it fills the static _params1
        /// buffer instead of allocating per event, then clears the slot so the buffer doesn't keep
        /// the argument.
        /// </summary>
        public void Call(string callbackName, object p)
        {
            var func = GetLuaCallback(callbackName);
            if (func != null)
            {
                _params1[0] = p;
                func.call(luatable, _params1);
                _params1[0] = null;
            }
        }        

        /// <summary>
        /// Read once from the table's __name field and cached; a missing field yields an empty
        /// string.
        /// </summary>
        public string name
        {
            get
            {
                if (_name == null)
                {
                    _name = (string)luatable["__name"];
                    if (_name == null)
                        _name = string.Empty;
                }
                return _name;
            }
        }
    }

    List<LuaMonoObject> _luaTables = new List<LuaMonoObject>();
    /// <summary>
    /// Starts empty and gains ':' plus each named table's name, e.g. tables named A then B give
    /// ':A:B'; unnamed tables add nothing.
    /// </summary>
    string _tableName = string.Empty;
    /// <summary>
    /// Set by Unity's Start; _AddLuaTable reads it when replaying the lifecycle.
    /// </summary>
    bool _started;

    #region function name
    const string FUNC_AWAKE = "Awake";
    const string FUNC_START = "Start";
    const string FUNC_ONENABLE = "OnEnable";
    const string FUNC_ONDESTROY = "OnDestroy";
    const string FUNC_ONBECAME_VISIBLE = "OnBecameVisible";
    const string FUNC_ONBECAME_INVISIBLE = "OnBecameInvisible";
    const string FUNC_ONDISABLE = "OnDisable";
    const string FUNC_ONCOLLISIONENTER = "OnCollisionEnter";
    const string FUNC_ONCOLLISIONENTER2D = "OnCollisionEnter2D";
    const string FUNC_ONCOLLISIONEXIT = "OnCollisionExit";
    const string FUNC_ONCOLLISIONEXIT2D = "OnCollisionExit2D";
    const string FUNC_ONTRIGGER_ENTER = "OnTriggerEnter";
    const string FUNC_ONTRIGGER_EXIT = "OnTriggerExit";
    const string FUNC_ONTRIGGER_ENTER2D = "OnTriggerEnter2D";
    const string FUNC_ONTRIGGER_EXIT2D = "OnTriggerExit2D";
    const string FUNC_ONAPPLICATION_PAUSE = "OnApplicationPause";
    #endregion

    /// <summary>
    /// Throws on null. An inactive component leaves the new wrapper waiting for its next OnEnable;
    /// on an active one Call(OnEnable) already chains Start for the fresh wrapper, so the explicit
    /// Start call returns early.
    /// </summary>
    public void _AddLuaTable(LuaTable table)
    {
        if (table == null)
            throw new Exception("LuaObject is null");

        var luaObject = new LuaMonoObject { luatable = table };
        _luaTables.Add(luaObject);

        //如果脚本已经激活，重绑定生命周期
        if (isActiveAndEnabled)
        {
            luaObject. Call(FUNC_AWAKE);
            luaObject.Call(FUNC_ONENABLE);
            if (_started)
                luaObject.Call(FUNC_START);
        }

        //组装表名供热加载使用
        var name = luaObject.name;
        if(!string.IsNullOrEmpty(name))
        {
            _tableName = _tableName + ":" + name;
        }
    }

    /// <summary>
    /// Matches by reference and handles only the first match; OnDisable and OnDestroy each run only
    /// if the wrapper's flags allow it, and a table that isn't found only logs its Ref.
    /// </summary>
    public void __RemoveLuaTable(LuaTable table)
    {
        if (table == null)
            throw new Exception("LuaObject is null");

        for (var i = 0; i < _luaTables.Count; i++)
        {
            if (_luaTables[i].luatable == table)
            {
                var luaObject = _luaTables[i];
                luaObject.Call(FUNC_ONDISABLE);
                luaObject.Call(FUNC_ONDESTROY);
                _luaTables.RemoveAt(i);
                return;
            }
        }

        Debug.LogWarning("Remove luatable failed!!!:" + table.Ref);
    }

    public string tableName { get { return _tableName; } }

    private void Awake()
    {
        CallLuaFunction(FUNC_AWAKE);
    }

    private void Start()
    {
        _started = true;
        CallLuaFunction(FUNC_START);
    }

    public LuaTable[] luaObjects
    {
        get
        {
            //为什么要特碗生成一个数组？为了写Editor方便，LuaTable可以绘制，但是自定义的LuaMonoObject并没有进行绘制
            return _luaTables.Select(arg => arg.luatable).ToArray();
        }
    }

    static object[] _params1 = new object[1];
    static object[] _params2 = new object[2];

    /// <summary>
    /// Reused dispatch buffer; the loop walks this copy, so tables added or removed by a callback
    /// don't change the current pass, and a wrapper destroyed by a callback still gets the call,
    /// which logs WARN.
    /// </summary>
    List<LuaMonoObject> _dispatchSnapshot = new List<LuaMonoObject>();

    void CallLuaFunction(string funcName)
    {
        _dispatchSnapshot.Clear();
        _dispatchSnapshot.AddRange(_luaTables);
        for (int i = 0; i < _dispatchSnapshot.Count; i++)
        {
            _dispatchSnapshot[i].Call(funcName);
        }
        _dispatchSnapshot.Clear();
    }

    /// <summary>
    /// The single-argument Call has no destroyed check, so this loop skips destroyed wrappers
    /// itself.
    /// </summary>
    void CallLuaFunction(string funcName, object p1)
    {
        _dispatchSnapshot.Clear();
        _dispatchSnapshot.AddRange(_luaTables);
        for (int i = 0; i < _dispatchSnapshot.Count; i++)
        {
            if (_dispatchSnapshot[i].isDestroyed)
                continue;

            _dispatchSnapshot[i].Call(funcName, p1);
        }
        _dispatchSnapshot.Clear();
    }


    /// <summary>
    /// Unity sends OnDisable before OnDestroy, so enabled wrappers have already run OnDisable;
    /// wrappers that never awoke skip OnDestroy here.
    /// </summary>
    private void OnDestroy()
    {
        CallLuaFunction(FUNC_ONDESTROY);
        _luaTables.Clear();
        _dispatchSnapshot.Clear();
    }

    private void OnBecameVisible()
    {
        CallLuaFunction(FUNC_ONBECAME_VISIBLE);
    }

    private void OnBecameInvisible()
    {
        CallLuaFunction(FUNC_ONBECAME_INVISIBLE);
    }

    private void OnEnable()
    {
        CallLuaFunction(FUNC_ONENABLE);
    }

    private void OnDisable()
    {
        CallLuaFunction(FUNC_ONDISABLE);
    }

    /// <summary>
    /// Each physics message passes its Unity argument to the Lua function as the one parameter
    /// after self.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        CallLuaFunction(FUNC_ONCOLLISIONENTER, collision);
    }

    void OnCollisionEnter2D(Collision2D co)
    {
        CallLuaFunction(FUNC_ONCOLLISIONENTER2D, co);
    }

    void OnCollisionExit(Collision co)
    {
        CallLuaFunction(FUNC_ONCOLLISIONEXIT, co);
    }

    void OnCollisionExit2D(Collision2D co)
    {
        CallLuaFunction(FUNC_ONCOLLISIONEXIT2D, co);
    }

    void OnTriggerEnter(Collider co)
    {
        CallLuaFunction(FUNC_ONTRIGGER_ENTER, co);
    }

    void OnTriggerExit(Collider co)
    {
        CallLuaFunction(FUNC_ONTRIGGER_EXIT, co);
    }

    void OnTriggerEnter2D(Collider2D co)
    {
        CallLuaFunction(FUNC_ONTRIGGER_ENTER2D, co);
    }

    void OnTriggerExit2D(Collider2D co)
    {
        CallLuaFunction(FUNC_ONTRIGGER_EXIT2D, co);
    }

    void OnApplicationPause(bool paused)
    {
        CallLuaFunction(FUNC_ONAPPLICATION_PAUSE, paused);
    }
}
