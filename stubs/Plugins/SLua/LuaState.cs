// Stand-in for SLua's LuaState, LuaVar, LuaTable, LuaFunction, LuaDelegate and Logger, over a real Lua 5.4 state.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace SLua
{
    public class Logger
    {
        public enum Level { Trace, Warn, Error }

        /// <summary>Where the bridge's messages go; the engine's Debug when nobody set it.</summary>
        public static Action<Level, string> LogAction;

        public static void Log(string msg) { if (LogAction != null) LogAction(Level.Trace, msg); else Debug.Log(msg); }
        public static void LogWarning(string msg) { if (LogAction != null) LogAction(Level.Warn, msg); else Debug.LogWarning(msg); }
        public static void LogError(string msg) { if (LogAction != null) LogAction(Level.Error, msg); else Debug.LogError(msg); }
    }

    /// <summary>
    /// One Lua state: the objects handed to Lua, the glue functions the bridge calls, and the
    /// registered classes. Calls into Lua always go through pcall, so a Lua error never unwinds
    /// through managed frames.
    /// </summary>
    public class LuaState : IDisposable
    {
        public delegate byte[] LoaderDelegate(string fn);

        /// <summary>Reads a script by module name for require and LuaSvr.start; Resources by default.</summary>
        public static LoaderDelegate loaderDelegate;

        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();

        public IntPtr L { get; private set; }

        // C# objects held for Lua: the userdata stores the slot index.
        readonly List<object> objects = new List<object>();
        readonly Stack<int> freeSlots = new Stack<int>();
        readonly Dictionary<object, int> slotOf = new Dictionary<object, int>(new IdentityComparer());
        readonly Dictionary<Type, string> classKeys = new Dictionary<Type, string>();
        readonly List<Delegate> keepAlive = new List<Delegate>();
        internal readonly Dictionary<int, LuaDelegate> delegates = new Dictionary<int, LuaDelegate>();
        readonly ConcurrentQueue<int> pendingUnrefs = new ConcurrentQueue<int>();

        internal int glueRef;

        public LuaState()
        {
            LuaDLL.preload();
            open();
        }

        /// <summary>Apart from the constructor, so the library is in place before its calls are compiled.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void open()
        {
            L = LuaDLL.luaL_newstate();
            LuaDLL.luaL_openlibs(L);
            states[L] = this;
            installGlue();
        }

        public static LuaState get(IntPtr l)
        {
            LuaState s;
            if (states.TryGetValue(l, out s)) return s;
            LuaDLL.lua_rawgeti(l, LuaDLL.LUA_REGISTRYINDEX, LuaDLL.LUA_RIDX_MAINTHREAD);
            IntPtr main = LuaDLL.lua_tothread(l, -1);
            LuaDLL.lua_pop(l, 1);
            states.TryGetValue(main, out s);
            return s;
        }

        public object this[string path]
        {
            get
            {
                int top = LuaDLL.lua_gettop(L);
                pushGlue(L, "getpath");
                LuaDLL.lua_pushstring(L, path);
                protectedCall(L, 1, 1, top);
                object o = LuaObject.checkVar(L, -1, null);
                LuaDLL.lua_settop(L, top);
                return o;
            }
            set
            {
                int top = LuaDLL.lua_gettop(L);
                pushGlue(L, "setpath");
                LuaDLL.lua_pushstring(L, path);
                LuaObject.pushVar(L, value);
                protectedCall(L, 2, 0, top);
            }
        }

        public object doString(string str)
        {
            return doString(str, "temp buffer");
        }

        /// <summary>Runs a chunk and returns its result; a Lua error is logged and thrown.</summary>
        public object doString(string str, string chunkname)
        {
            object ret;
            string err;
            if (run(Encoding.UTF8.GetBytes(str), chunkname, out ret, out err)) return ret;
            throw new Exception(err);
        }

        /// <summary>Runs a chunk; false when it failed to load or raised (the error is logged).</summary>
        public bool doBuffer(byte[] bytes, string fn, out object ret)
        {
            string err;
            return run(bytes, fn, out ret, out err);
        }

        bool run(byte[] bytes, string fn, out object ret, out string err)
        {
            ret = null;
            int top = LuaDLL.lua_gettop(L);
            int errFunc = LuaObject.pushTry(L);
            if (LuaDLL.luaL_loadbufferx(L, bytes, (UIntPtr)bytes.Length, "@" + fn, null) != 0)
            {
                err = LuaDLL.lua_tostring(L, -1);
                LuaDLL.lua_settop(L, top);
                Logger.LogError(err);
                return false;
            }
            if (LuaDLL.lua_pcall(L, 0, LuaDLL.LUA_MULTRET, errFunc) != 0)
            {
                err = LuaDLL.lua_tostring(L, -1);
                LuaDLL.lua_settop(L, top);
                return false;
            }
            err = null;
            ret = collect(L, errFunc + 1);
            LuaDLL.lua_settop(L, top);
            return true;
        }

        public void Dispose()
        {
            if (L == IntPtr.Zero) return;
            var l = L;
            LuaDLL.lua_close(l);
            states.Remove(l);
            L = IntPtr.Zero;
            objects.Clear();
            slotOf.Clear();
            delegates.Clear();
        }

        internal static byte[] loadFile(string fn)
        {
            if (loaderDelegate != null) return loaderDelegate(fn);
            var asset = Resources.Load<TextAsset>(fn.Replace('.', '/'));
            return asset != null ? asset.bytes : null;
        }

        // ---- calls into Lua ----------------------------------------------------------------
        internal void pushGlue(IntPtr l, string name)
        {
            LuaDLL.lua_rawgeti(l, LuaDLL.LUA_REGISTRYINDEX, glueRef);
            LuaDLL.lua_pushstring(l, name);
            LuaDLL.lua_rawget(l, -2);
            LuaDLL.lua_rotate(l, -2, 1);
            LuaDLL.lua_pop(l, 1);
        }

        /// <summary>pcall without a handler; on error the stack goes back to top and it throws.</summary>
        internal static void protectedCall(IntPtr l, int nargs, int nresults, int top)
        {
            if (LuaDLL.lua_pcall(l, nargs, nresults, 0) == 0) return;
            string msg = LuaDLL.lua_tostring(l, -1);
            LuaDLL.lua_settop(l, top);
            throw new Exception(msg);
        }

        /// <summary>The values from index from to the top: null, one value, or an array.</summary>
        internal static object collect(IntPtr l, int from)
        {
            int n = LuaDLL.lua_gettop(l) - from + 1;
            if (n <= 0) return null;
            if (n == 1) return LuaObject.checkVar(l, from, null);
            var ret = new object[n];
            for (int i = 0; i < n; i++) ret[i] = LuaObject.checkVar(l, from + i, null);
            return ret;
        }

        internal int newRef(IntPtr l)
        {
            int r;
            while (pendingUnrefs.TryDequeue(out r)) LuaDLL.luaL_unref(L, LuaDLL.LUA_REGISTRYINDEX, r);
            return LuaDLL.luaL_ref(l, LuaDLL.LUA_REGISTRYINDEX);
        }

        internal void releaseRef(int r)
        {
            if (L != IntPtr.Zero) pendingUnrefs.Enqueue(r);
        }

        internal void pushFunction(IntPtr l, LuaCSFunction f)
        {
            keepAlive.Add(f);
            LuaDLL.lua_pushcclosure(l, Marshal.GetFunctionPointerForDelegate(f), 0);
        }

        // ---- objects -------------------------------------------------------------------------
        internal void pushObject(IntPtr l, object o)
        {
            int slot;
            LuaDLL.lua_rawgeti(l, LuaDLL.LUA_REGISTRYINDEX, glueRef);
            LuaDLL.lua_pushstring(l, "cache");
            LuaDLL.lua_rawget(l, -2);
            if (slotOf.TryGetValue(o, out slot))
            {
                if (LuaDLL.lua_rawgeti(l, -1, slot) == (int)LuaTypes.LUA_TUSERDATA)
                {
                    LuaDLL.lua_rotate(l, -3, 1);
                    LuaDLL.lua_pop(l, 2);
                    return;
                }
                LuaDLL.lua_pop(l, 1);
            }
            // A collected userdata whose __gc has not run yet keeps its slot; this one gets a new one.
            slot = freeSlots.Count > 0 ? freeSlots.Pop() : objects.Count;
            if (slot == objects.Count) objects.Add(o); else objects[slot] = o;
            slotOf[o] = slot;
            IntPtr ud = LuaDLL.lua_newuserdatauv(l, (UIntPtr)4, 0);
            Marshal.WriteInt32(ud, slot);
            pushMetatable(l, o.GetType());
            LuaDLL.lua_setmetatable(l, -2);
            LuaDLL.lua_pushvalue(l, -1);
            LuaDLL.lua_rawseti(l, -3, slot);
            LuaDLL.lua_rotate(l, -3, 1);
            LuaDLL.lua_pop(l, 2);
        }

        internal object objectAt(int slot)
        {
            return slot >= 0 && slot < objects.Count ? objects[slot] : null;
        }

        void collectSlot(int slot)
        {
            object o = objectAt(slot);
            if (o == null) return;
            int current;
            if (slotOf.TryGetValue(o, out current) && current == slot) slotOf.Remove(o);
            objects[slot] = null;
            freeSlots.Push(slot);
        }

        /// <summary>The metatable of the nearest registered class of t, or the plain object one.</summary>
        void pushMetatable(IntPtr l, Type t)
        {
            string key;
            if (!classKeys.TryGetValue(t, out key))
            {
                for (Type c = t; c != null && key == null; c = c.BaseType)
                    if (hasClass(l, LuaObject.classKey(c))) key = LuaObject.classKey(c);
                classKeys[t] = key;
            }
            LuaDLL.lua_rawgeti(l, LuaDLL.LUA_REGISTRYINDEX, glueRef);
            if (key == null)
            {
                LuaDLL.lua_pushstring(l, "objectmt");
                LuaDLL.lua_rawget(l, -2);
            }
            else
            {
                LuaDLL.lua_pushstring(l, "classes");
                LuaDLL.lua_rawget(l, -2);
                LuaDLL.lua_pushstring(l, key);
                LuaDLL.lua_rawget(l, -2);
                LuaDLL.lua_pushstring(l, "mt");
                LuaDLL.lua_rawget(l, -2);
                LuaDLL.lua_rotate(l, -3, 1);
                LuaDLL.lua_pop(l, 2);
            }
            LuaDLL.lua_rotate(l, -2, 1);
            LuaDLL.lua_pop(l, 1);
        }

        internal bool hasClass(IntPtr l, string key)
        {
            pushGlue(l, "classes");
            LuaDLL.lua_pushstring(l, key);
            bool has = LuaDLL.lua_rawget(l, -2) == (int)LuaTypes.LUA_TTABLE;
            LuaDLL.lua_pop(l, 2);
            return has;
        }

        internal void classesChanged()
        {
            classKeys.Clear();
        }

        // ---- glue ----------------------------------------------------------------------------
        static readonly LuaCSFunction gcFunction = gc;
        static readonly LuaCSFunction toStringFunction = toString;
        static readonly LuaCSFunction logFunction = log;
        static readonly LuaCSFunction logErrorFunction = logError;
        static readonly LuaCSFunction loadFunction = load;

        void installGlue()
        {
            LuaDLL.lua_newtable(L);
            setFunction("gc", gcFunction);
            setFunction("tostring", toStringFunction);
            setFunction("log", logFunction);
            setFunction("logerror", logErrorFunction);
            setFunction("load", loadFunction);
            var chunk = Encoding.UTF8.GetBytes(Glue);
            if (LuaDLL.luaL_loadbufferx(L, chunk, (UIntPtr)chunk.Length, "=slua", null) != 0)
                throw new Exception(LuaDLL.lua_tostring(L, -1));
            LuaDLL.lua_rotate(L, -2, 1);
            protectedCall(L, 1, 1, 0);
            glueRef = LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
        }

        void setFunction(string name, LuaCSFunction f)
        {
            LuaDLL.lua_pushstring(L, name);
            LuaDLL.lua_pushcclosure(L, Marshal.GetFunctionPointerForDelegate(f), 0);
            LuaDLL.lua_rawset(L, -3);
        }

        static int gc(IntPtr l)
        {
            try
            {
                var s = get(l);
                if (s != null) s.collectSlot(Marshal.ReadInt32(LuaDLL.lua_touserdata(l, 1)));
            }
            catch (Exception e) { Logger.LogError(e.ToString()); }
            return 0;
        }

        static int toString(IntPtr l)
        {
            try
            {
                object o = LuaObject.checkVar(l, 1, null);
                LuaDLL.lua_pushstring(l, o == null ? "null" : o.ToString());
            }
            catch (Exception e) { LuaDLL.lua_pushstring(l, e.Message); }
            return 1;
        }

        static int log(IntPtr l)
        {
            try { Logger.Log(LuaDLL.lua_tostring(l, 1)); }
            catch (Exception e) { Debug.LogException(e); }
            return 0;
        }

        static int logError(IntPtr l)
        {
            try { Logger.LogError(LuaDLL.lua_tostring(l, 1)); }
            catch (Exception e) { Debug.LogException(e); }
            return 0;
        }

        /// <summary>require's searcher: the chunk of a module, or nil and why not.</summary>
        static int load(IntPtr l)
        {
            try
            {
                string name = LuaDLL.lua_tostring(l, 1);
                byte[] bytes = loadFile(name);
                if (bytes == null)
                {
                    LuaDLL.lua_pushnil(l);
                    LuaDLL.lua_pushstring(l, "no script '" + name + "' from the loader");
                    return 2;
                }
                if (LuaDLL.luaL_loadbufferx(l, bytes, (UIntPtr)bytes.Length, "@" + name, null) == 0) return 1;
                LuaDLL.lua_pushnil(l);
                LuaDLL.lua_rotate(l, -2, 1);
                return 2;
            }
            catch (Exception e)
            {
                LuaDLL.lua_pushnil(l);
                LuaDLL.lua_pushstring(l, e.Message);
                return 2;
            }
        }

        // The Lua half of the bridge. A C# function answers true and its results, or false and a
        // message; wrap turns the false into a Lua error raised at the script's call.
        const string Glue = @"
local cs = ...
local error, pairs, rawget, rawset, select, tostring = error, pairs, rawget, rawset, select, tostring

local function ck(ok, ...)
    if ok then return ... end
    error((...), 2)
end

local function wrap(f)
    return function(...) return ck(f(...)) end
end

local function setpath(name, v)
    local t, last = _G, nil
    for part in string.gmatch(name, '[^%.]+') do
        if last then
            local n = rawget(t, last)
            if n == nil then n = {}; rawset(t, last, n) end
            t = n
        end
        last = part
    end
    rawset(t, last, v)
end

local function getpath(name)
    local v = _G
    for part in string.gmatch(name, '[^%.]+') do
        if v == nil then return nil end
        v = v[part]
    end
    return v
end

local classes = {}

local function find(c, field, k)
    while c do
        local v = c[field][k]
        if v ~= nil then return v end
        c = c.parent
    end
end

local function newclass(name)
    return { name = name, methods = {}, statics = {}, getters = {}, setters = {}, sgetters = {}, ssetters = {} }
end

local function add(rec, field, k, f)
    rec[field][k] = f
end

-- The parent is looked up now: a base class registered later is not seen.
local function defclass(rec, ctor, key, parentkey)
    for _, field in pairs({ 'methods', 'statics', 'getters', 'setters', 'sgetters', 'ssetters' }) do
        local t = rec[field]
        for k, f in pairs(t) do t[k] = wrap(f) end
    end
    rec.parent = parentkey and classes[parentkey]
    local mt = { __name = rec.name, __gc = cs.gc, __tostring = cs.tostring, __slua = true }
    mt.__index = function(o, k)
        local c = rec
        repeat
            local m = c.methods[k]
            if m ~= nil then return m end
            local g = c.getters[k]
            if g then return g(o) end
            c = c.parent
        until not c
    end
    mt.__newindex = function(o, k, v)
        local s = find(rec, 'setters', k)
        if not s then error('field ' .. tostring(k) .. ' of ' .. rec.name .. ' can not be set', 2) end
        return s(o, v)
    end
    rec.mt = mt
    local static = {}
    for k, f in pairs(rec.statics) do static[k] = f end
    setmetatable(static, {
        __index = function(t, k)
            local c = rec
            repeat
                local m = c.statics[k] or c.methods[k]
                if m ~= nil then return m end
                local g = c.sgetters[k]
                if g then return g(t) end
                c = c.parent
            until not c
        end,
        __newindex = function(t, k, v)
            local s = find(rec, 'ssetters', k)
            if not s then error('field ' .. tostring(k) .. ' of ' .. rec.name .. ' can not be set', 2) end
            return s(t, v)
        end,
        __call = ctor and wrap(ctor) or nil,
    })
    classes[key] = rec
    setpath(rec.name, static)
end

local function defenum(name)
    local t = {}
    setpath(name, t)
    return t
end

local function traceback(msg)
    local m = debug.traceback(tostring(msg), 2)
    cs.logerror(m)
    return m
end

print = function(...)
    local t = {}
    for i = 1, select('#', ...) do t[i] = tostring((select(i, ...))) end
    cs.log(table.concat(t, '\t'))
end

table.insert(package.searchers, 2, function(name)
    local f, err = cs.load(name)
    if f then return f, name end
    return '\n\t' .. err
end)

return {
    wrap = wrap, newclass = newclass, add = add, defclass = defclass, defenum = defenum,
    traceback = traceback, getpath = getpath, setpath = setpath, classes = classes,
    get = function(t, k) return t[k] end,
    set = function(t, k, v) t[k] = v end,
    cache = setmetatable({}, { __mode = 'v' }),
    delegates = {},
    objectmt = { __gc = cs.gc, __tostring = cs.tostring, __slua = true },
}
";

        class IdentityComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }

    /// <summary>A Lua value held from C# through a registry reference.</summary>
    public class LuaVar : IDisposable
    {
        protected LuaState state;
        protected int valueref;

        public LuaVar(LuaState state, int valueref)
        {
            this.state = state;
            this.valueref = valueref;
        }

        public int Ref { get { return valueref; } }

        /// <summary>The main thread of the state; a closed state would crash the native side.</summary>
        protected IntPtr L
        {
            get
            {
                if (state == null || state.L == IntPtr.Zero) throw new ObjectDisposedException("LuaState");
                return state.L;
            }
        }

        internal void push(IntPtr l)
        {
            LuaDLL.lua_rawgeti(l, LuaDLL.LUA_REGISTRYINDEX, valueref);
        }

        public void Dispose()
        {
            if (state != null) state.releaseRef(valueref);
            state = null;
            GC.SuppressFinalize(this);
        }

        ~LuaVar()
        {
            if (state != null) state.releaseRef(valueref);
        }

        /// <summary>Two references are equal when they hold the same Lua value.</summary>
        public static bool operator ==(LuaVar a, LuaVar b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            if (a.state != b.state) return false;
            IntPtr l = a.L;
            a.push(l);
            b.push(l);
            bool eq = LuaDLL.lua_rawequal(l, -1, -2) != 0;
            LuaDLL.lua_pop(l, 2);
            return eq;
        }

        public static bool operator !=(LuaVar a, LuaVar b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj as LuaVar; }

        public override int GetHashCode()
        {
            if (state == null || state.L == IntPtr.Zero) return valueref;
            IntPtr l = state.L;
            push(l);
            int h = LuaDLL.lua_topointer(l, -1).GetHashCode();
            LuaDLL.lua_pop(l, 1);
            return h;
        }
    }

    public class LuaTable : LuaVar
    {
        public LuaTable(LuaState state, int valueref) : base(state, valueref) { }

        public object this[string key]
        {
            get { return getField(key); }
            set { setField(key, value); }
        }

        public object this[int index]
        {
            get { return getField(index); }
            set { setField(index, value); }
        }

        object getField(object key)
        {
            IntPtr l = L;
            int top = LuaDLL.lua_gettop(l);
            state.pushGlue(l, "get");
            push(l);
            LuaObject.pushVar(l, key);
            LuaState.protectedCall(l, 2, 1, top);
            object o = LuaObject.checkVar(l, -1, null);
            LuaDLL.lua_settop(l, top);
            return o;
        }

        void setField(object key, object value)
        {
            IntPtr l = L;
            int top = LuaDLL.lua_gettop(l);
            state.pushGlue(l, "set");
            push(l);
            LuaObject.pushVar(l, key);
            LuaObject.pushVar(l, value);
            LuaState.protectedCall(l, 3, 0, top);
        }

        /// <summary>Calls the table's function func with args (no self is passed).</summary>
        public object invoke(string func, params object[] args)
        {
            var f = this[func] as LuaFunction;
            if (f == null) throw new Exception("no function " + func + " in the table");
            return f.call(args);
        }
    }

    public class LuaFunction : LuaVar
    {
        public LuaFunction(LuaState state, int valueref) : base(state, valueref) { }

        public object call()
        {
            return call(new object[0]);
        }

        public object call(params object[] args)
        {
            return call(null, false, args);
        }

        public object call(LuaTable self, params object[] args)
        {
            return call(self, true, args);
        }

        /// <summary>A Lua error is logged through Logger and thrown.</summary>
        object call(LuaTable self, bool withSelf, object[] args)
        {
            IntPtr l = L;
            int top = LuaDLL.lua_gettop(l);
            int errFunc = LuaObject.pushTry(l);
            push(l);
            int n = 0;
            if (withSelf) { LuaObject.pushVar(l, self); n++; }
            if (args != null) foreach (var a in args) { LuaObject.pushVar(l, a); n++; }
            if (LuaDLL.lua_pcall(l, n, LuaDLL.LUA_MULTRET, errFunc) != 0)
            {
                string msg = LuaDLL.lua_tostring(l, -1);
                LuaDLL.lua_settop(l, top);
                throw new Exception(msg);
            }
            object ret = LuaState.collect(l, errFunc + 1);
            LuaDLL.lua_settop(l, top);
            return ret;
        }

        /// <summary>
        /// Calls the function with the nArgs values on top of the stack, errors going to the
        /// handler at errfunc (see LuaObject.pushTry); the results stay on the stack.
        /// </summary>
        public bool pcall(int nArgs, int errfunc)
        {
            IntPtr l = L;
            push(l);
            LuaDLL.lua_insert(l, -nArgs - 1);
            return LuaDLL.lua_pcall(l, nArgs, LuaDLL.LUA_MULTRET, errfunc) == 0;
        }
    }

    /// <summary>A Lua function used as a C# delegate; d keeps the delegate made for it.</summary>
    public class LuaDelegate : LuaFunction
    {
        public Delegate d;

        public LuaDelegate(LuaState state, int valueref) : base(state, valueref) { }

        internal object invoke(Type returnType, object[] args)
        {
            object ret = call(args);
            if (ret is object[] many) ret = many[0];
            return returnType == typeof(void) ? null : LuaObject.convert(ret, returnType);
        }
    }
}
