// Stand-in for SLua's LuaObject: the push/check helpers and type tables the generated wrappers call.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

namespace SLua
{
    /// <summary>
    /// Base of the generated wrappers. A wrapper pushes true and its results, or false and a
    /// message through error; the Lua side raises on false. C# objects go to Lua as userdata whose
    /// metatable is the type table of their nearest registered class.
    /// </summary>
    public class LuaObject
    {
        // ---- type tables -----------------------------------------------------------------------
        /// <summary>Starts the type table of a class; addMember fills it, createTypeMetatable ends it.</summary>
        public static void getTypeTable(IntPtr l, string t)
        {
            int top = LuaDLL.lua_gettop(l);
            LuaState.get(l).pushGlue(l, "newclass");
            LuaDLL.lua_pushstring(l, t);
            LuaState.protectedCall(l, 1, 1, top);
        }

        /// <summary>Pushes the table of an enum's values under its full name; the caller pops it.</summary>
        public static void getEnumTable(IntPtr l, string t)
        {
            int top = LuaDLL.lua_gettop(l);
            LuaState.get(l).pushGlue(l, "defenum");
            LuaDLL.lua_pushstring(l, t);
            LuaState.protectedCall(l, 1, 1, top);
        }

        /// <summary>A method; a name ending in _s is a static one, called without self.</summary>
        public static void addMember(IntPtr l, LuaCSFunction func)
        {
            string name = func.Method.Name;
            bool isStatic = name.EndsWith("_s");
            addToClass(l, isStatic ? "statics" : "methods", isStatic ? name.Substring(0, name.Length - 2) : name, func);
        }

        public static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool instance)
        {
            if (get != null) addToClass(l, instance ? "getters" : "sgetters", name, get);
            if (set != null) addToClass(l, instance ? "setters" : "ssetters", name, set);
        }

        /// <summary>An enum value, into the table getEnumTable pushed.</summary>
        public static void addMember(IntPtr l, int v, string name)
        {
            LuaDLL.lua_pushstring(l, name);
            LuaDLL.lua_pushinteger(l, v);
            LuaDLL.lua_rawset(l, -3);
        }

        static void addToClass(IntPtr l, string field, string name, LuaCSFunction f)
        {
            var state = LuaState.get(l);
            int top = LuaDLL.lua_gettop(l);
            state.pushGlue(l, "add");
            LuaDLL.lua_pushvalue(l, top);
            LuaDLL.lua_pushstring(l, field);
            LuaDLL.lua_pushstring(l, name);
            state.pushFunction(l, f);
            LuaState.protectedCall(l, 4, 0, top);
        }

        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self)
        {
            createTypeMetatable(l, con, self, null);
        }

        /// <summary>
        /// Ends the type table on top of the stack: the class is reachable under its name, with
        /// con as its constructor (called as Name(...)), and its instances look up missing members
        /// in parent's class when parent was registered before. A parent without a wrapper gives way
        /// to its nearest registered base (BindCustom registers BTNode ahead of the BT nodes whose
        /// BTAction, BTCondition and BTBranch bases have none).
        /// </summary>
        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self, Type parent)
        {
            var state = LuaState.get(l);
            while (parent != null && !state.hasClass(l, classKey(parent))) parent = parent.BaseType;
            int top = LuaDLL.lua_gettop(l);
            state.pushGlue(l, "defclass");
            LuaDLL.lua_pushvalue(l, top);
            if (con != null) state.pushFunction(l, con); else LuaDLL.lua_pushnil(l);
            LuaDLL.lua_pushstring(l, classKey(self));
            LuaDLL.lua_pushstring(l, parent != null ? classKey(parent) : null);
            LuaState.protectedCall(l, 4, 0, top);
            LuaDLL.lua_settop(l, top - 1);
            state.classesChanged();
        }

        /// <summary>
        /// The name a class is registered under. A closed UnityEvent goes by its wrapper's name,
        /// LuaUnityEvent_ and the argument types with '_' for '.' and '+'.
        /// </summary>
        internal static string classKey(Type t)
        {
            if (t.IsGenericType && t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent`"))
                return "SLua.LuaUnityEvent_" + string.Join("_", t.GetGenericArguments().Select(a => a.FullName.Replace('.', '_').Replace('+', '_')).ToArray());
            return t.FullName;
        }

        // ---- errors ----------------------------------------------------------------------------
        public static int error(IntPtr l, Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return error(l, e.Message);
        }

        public static int error(IntPtr l, string err)
        {
            LuaDLL.lua_pushboolean(l, 0);
            LuaDLL.lua_pushstring(l, err);
            return 2;
        }

        /// <summary>
        /// Pushes the error handler for a pcall and returns its index: it logs the error with a
        /// traceback through Logger.LogError.
        /// </summary>
        public static int pushTry(IntPtr l)
        {
            LuaState.get(l).pushGlue(l, "traceback");
            return LuaDLL.lua_gettop(l);
        }

        // ---- push ------------------------------------------------------------------------------
        public static void pushValue(IntPtr l, bool b) { LuaDLL.lua_pushboolean(l, b ? 1 : 0); }
        public static void pushValue(IntPtr l, int i) { LuaDLL.lua_pushinteger(l, i); }
        public static void pushValue(IntPtr l, long i) { LuaDLL.lua_pushinteger(l, i); }
        public static void pushValue(IntPtr l, float f) { LuaDLL.lua_pushnumber(l, f); }
        public static void pushValue(IntPtr l, double d) { LuaDLL.lua_pushnumber(l, d); }
        public static void pushValue(IntPtr l, string s) { LuaDLL.lua_pushstring(l, s); }
        public static void pushEnum(IntPtr l, int e) { LuaDLL.lua_pushinteger(l, e); }

        /// <summary>Vectors go to Lua as tables with x, y (and z) fields.</summary>
        public static void pushValue(IntPtr l, Vector2 v)
        {
            LuaDLL.lua_createtable(l, 0, 2);
            setNumber(l, "x", v.x);
            setNumber(l, "y", v.y);
        }

        public static void pushValue(IntPtr l, Vector3 v)
        {
            LuaDLL.lua_createtable(l, 0, 3);
            setNumber(l, "x", v.x);
            setNumber(l, "y", v.y);
            setNumber(l, "z", v.z);
        }

        static void setNumber(IntPtr l, string k, double v)
        {
            LuaDLL.lua_pushstring(l, k);
            LuaDLL.lua_pushnumber(l, v);
            LuaDLL.lua_rawset(l, -3);
        }

        /// <summary>A destroyed object goes as nil, as it compares equal to null.</summary>
        public static void pushValue(IntPtr l, UnityEngine.Object o)
        {
            if (o == null) LuaDLL.lua_pushnil(l);
            else LuaState.get(l).pushObject(l, o);
        }

        /// <summary>An array goes as a table of its elements from index 1.</summary>
        public static void pushValue(IntPtr l, Array a)
        {
            if (a == null) { LuaDLL.lua_pushnil(l); return; }
            LuaDLL.lua_createtable(l, a.Length, 0);
            for (int i = 0; i < a.Length; i++)
            {
                pushVar(l, a.GetValue(i));
                LuaDLL.lua_rawseti(l, -2, i + 1);
            }
        }

        public static void pushValue(IntPtr l, object o) { pushVar(l, o); }

        internal static void pushVar(IntPtr l, object o)
        {
            switch (o)
            {
                case null: LuaDLL.lua_pushnil(l); return;
                case bool b: pushValue(l, b); return;
                case string s: pushValue(l, s); return;
                case LuaVar v: v.push(l); return;
                case LuaCSFunction f: LuaState.get(l).pushFunction(l, f); return;
                case IntPtr ptr: LuaDLL.lua_pushlightuserdata(l, ptr); return;
                case Vector2 v2: pushValue(l, v2); return;
                case Vector3 v3: pushValue(l, v3); return;
                case Enum e: LuaDLL.lua_pushinteger(l, Convert.ToInt64(e)); return;
                case UnityEngine.Object uo: pushValue(l, uo); return;
                case Array a: pushValue(l, a); return;
                case float f: pushValue(l, f); return;
                case double d: pushValue(l, d); return;
                case decimal m: pushValue(l, (double)m); return;
                case ulong u: pushValue(l, (double)u); return;
            }
            if (o.GetType().IsPrimitive) LuaDLL.lua_pushinteger(l, Convert.ToInt64(o));
            else LuaState.get(l).pushObject(l, o);
        }

        // ---- check -----------------------------------------------------------------------------
        static LuaTypes type(IntPtr l, int p) { return (LuaTypes)LuaDLL.lua_type(l, p); }

        static Exception argError(IntPtr l, int p, string expected)
        {
            return new Exception(string.Format("bad argument #{0} ({1} expected, got {2})", p, expected, LuaDLL.typeName(type(l, p))));
        }

        /// <summary>The C# object of a userdata the bridge made; false for any other value.</summary>
        static bool isObject(IntPtr l, int p, out object o)
        {
            o = null;
            if (type(l, p) != LuaTypes.LUA_TUSERDATA || LuaDLL.lua_getmetatable(l, p) == 0) return false;
            LuaDLL.lua_pushstring(l, "__slua");
            LuaDLL.lua_rawget(l, -2);
            bool ours = LuaDLL.lua_toboolean(l, -1) != 0;
            LuaDLL.lua_pop(l, 2);
            if (ours) o = LuaState.get(l).objectAt(Marshal.ReadInt32(LuaDLL.lua_touserdata(l, p)));
            return ours;
        }

        public static object checkSelf(IntPtr l)
        {
            object o;
            if (!isObject(l, 1, out o) || o == null) throw argError(l, 1, "self");
            if (o is UnityEngine.Object uo && uo == null) throw new NullReferenceException("self is a destroyed " + o.GetType().Name);
            return o;
        }

        public static T checkSelf<T>(IntPtr l)
        {
            return (T)checkSelf(l);
        }

        public static void checkSelf<T>(IntPtr l, out T o)
        {
            o = (T)checkSelf(l);
        }

        static double checkNumber(IntPtr l, int p)
        {
            if (type(l, p) != LuaTypes.LUA_TNUMBER) throw argError(l, p, "number");
            return LuaDLL.lua_tonumberx(l, p, IntPtr.Zero);
        }

        static long checkInteger(IntPtr l, int p)
        {
            if (type(l, p) != LuaTypes.LUA_TNUMBER) throw argError(l, p, "number");
            return LuaDLL.lua_isinteger(l, p) != 0 ? LuaDLL.lua_tointegerx(l, p, IntPtr.Zero) : (long)LuaDLL.lua_tonumberx(l, p, IntPtr.Zero);
        }

        public static bool checkType(IntPtr l, int p, out bool v)
        {
            var t = type(l, p);
            if (t != LuaTypes.LUA_TBOOLEAN && t != LuaTypes.LUA_TNIL) throw argError(l, p, "boolean");
            v = LuaDLL.lua_toboolean(l, p) != 0;
            return true;
        }

        public static bool checkType(IntPtr l, int p, out int v) { v = checked((int)checkInteger(l, p)); return true; }
        public static bool checkType(IntPtr l, int p, out long v) { v = checkInteger(l, p); return true; }
        public static bool checkType(IntPtr l, int p, out float v) { v = (float)checkNumber(l, p); return true; }
        public static bool checkType(IntPtr l, int p, out double v) { v = checkNumber(l, p); return true; }

        public static bool checkType(IntPtr l, int p, out string v)
        {
            var t = type(l, p);
            if (t != LuaTypes.LUA_TSTRING && t != LuaTypes.LUA_TNUMBER && t != LuaTypes.LUA_TNIL) throw argError(l, p, "string");
            v = LuaDLL.lua_tostring(l, p);
            return true;
        }

        public static bool checkType(IntPtr l, int p, out Vector2 v)
        {
            v = (Vector2)checkVar(l, p, typeof(Vector2));
            return true;
        }

        public static bool checkType(IntPtr l, int p, out Vector3 v)
        {
            v = (Vector3)checkVar(l, p, typeof(Vector3));
            return true;
        }

        /// <summary>The same LuaDelegate for the same Lua function, so its d can be reused.</summary>
        public static bool checkType(IntPtr l, int p, out LuaDelegate f)
        {
            LuaDLL.luaL_checktype(l, p, LuaTypes.LUA_TFUNCTION);
            var state = LuaState.get(l);
            p = LuaDLL.lua_absindex(l, p);
            state.pushGlue(l, "delegates");
            LuaDLL.lua_pushvalue(l, p);
            if (LuaDLL.lua_rawget(l, -2) == (int)LuaTypes.LUA_TNUMBER)
            {
                f = state.delegates[(int)LuaDLL.lua_tointegerx(l, -1, IntPtr.Zero)];
                LuaDLL.lua_pop(l, 2);
                return true;
            }
            LuaDLL.lua_pop(l, 1);
            LuaDLL.lua_pushvalue(l, p);
            int r = state.newRef(l);
            f = new LuaDelegate(state, r);
            state.delegates[r] = f;
            LuaDLL.lua_pushvalue(l, p);
            LuaDLL.lua_pushinteger(l, r);
            LuaDLL.lua_rawset(l, -3);
            LuaDLL.lua_pop(l, 1);
            return true;
        }

        /// <summary>The class form: any value converted to T (tables, functions, objects).</summary>
        public static bool checkType<T>(IntPtr l, int p, out T o)
        {
            o = (T)checkVar(l, p, typeof(T));
            return true;
        }

        public static bool checkEnum<T>(IntPtr l, int p, out T o) where T : struct
        {
            object v;
            if (isObject(l, p, out v) && v is T) { o = (T)v; return true; }
            object e = Enum.ToObject(typeof(T), checkInteger(l, p));
            if (!typeof(T).IsDefined(typeof(FlagsAttribute), false) && !Enum.IsDefined(typeof(T), e))
                throw new Exception(string.Format("bad argument #{0} ({1} is not a {2})", p, Convert.ToInt64(e), typeof(T).Name));
            o = (T)e;
            return true;
        }

        /// <summary>A struct from its userdata, a number (through an int conversion) or a table of fields.</summary>
        public static bool checkValueType<T>(IntPtr l, int p, out T v) where T : struct
        {
            v = (T)checkVar(l, p, typeof(T));
            return true;
        }

        public static bool checkArray<T>(IntPtr l, int p, out T[] ta)
        {
            ta = (T[])checkVar(l, p, typeof(T[]));
            return true;
        }

        /// <summary>The arguments from p to the last one as an array.</summary>
        public static bool checkParams<T>(IntPtr l, int p, out T[] pars)
        {
            int top = LuaDLL.lua_gettop(l);
            pars = new T[Math.Max(0, top - p + 1)];
            for (int i = 0; i < pars.Length; i++) pars[i] = (T)checkVar(l, p + i, typeof(T));
            return true;
        }

        /// <summary>
        /// A delegate from a Lua function; returns 0 for an assignment (a function or nil), 1 for
        /// {"+=", f} and 2 for {"-=", f}. One Lua function gives the same delegate each time.
        /// </summary>
        public static int checkDelegate<T>(IntPtr l, int p, out T ua) where T : class
        {
            int op = 0;
            p = LuaDLL.lua_absindex(l, p);
            var t = type(l, p);
            if (t == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.lua_rawgeti(l, p, 1);
                string s = LuaDLL.lua_tostring(l, -1);
                LuaDLL.lua_pop(l, 1);
                op = s == "+=" ? 1 : s == "-=" ? 2 : throw new Exception("bad argument #" + p + " (expect {\"+=\", f} or {\"-=\", f})");
                LuaDLL.lua_rawgeti(l, p, 2);
                ua = (T)checkVar(l, -1, typeof(T));
                LuaDLL.lua_pop(l, 1);
                return op;
            }
            ua = (T)checkVar(l, p, typeof(T));
            return op;
        }

        /// <summary>Whether the values from index from to argc can be taken as the given types.</summary>
        public static bool matchType(IntPtr l, int argc, int from, params Type[] t)
        {
            if (argc - from + 1 != t.Length) return false;
            for (int i = 0; i < t.Length; i++)
                if (!matchType(l, from + i, t[i])) return false;
            return true;
        }

        static bool matchType(IntPtr l, int p, Type t)
        {
            if (t == typeof(object)) return true;
            switch (type(l, p))
            {
                case LuaTypes.LUA_TNIL:
                case LuaTypes.LUA_TNONE:
                    return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
                case LuaTypes.LUA_TBOOLEAN:
                    return t == typeof(bool);
                case LuaTypes.LUA_TNUMBER:
                    if (t == typeof(float) || t == typeof(double)) return true;
                    if (!t.IsPrimitive && !t.IsEnum || t == typeof(bool)) return false;
                    // An integral float (4 / 2) is taken as an integer too.
                    double d = LuaDLL.lua_tonumberx(l, p, IntPtr.Zero);
                    if (LuaDLL.lua_isinteger(l, p) == 0 && d != Math.Floor(d)) return false;
                    if (t.IsEnum) return true;
                    try { Convert.ChangeType(checkInteger(l, p), t); return true; }
                    catch (OverflowException) { return false; }
                case LuaTypes.LUA_TSTRING:
                    return t == typeof(string);
                case LuaTypes.LUA_TTABLE:
                    return t.IsArray || t == typeof(LuaTable) || t == typeof(Vector2) || t == typeof(Vector3);
                case LuaTypes.LUA_TFUNCTION:
                    return typeof(LuaFunction).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t);
                case LuaTypes.LUA_TUSERDATA:
                    object o;
                    return isObject(l, p, out o) && (o == null || t.IsInstanceOfType(o));
            }
            return false;
        }

        // ---- conversion --------------------------------------------------------------------------
        /// <summary>
        /// The value at p as target (null: its natural C# form). Numbers come as double, tables as
        /// LuaTable, functions as LuaFunction; a Lua function becomes a delegate and a table an
        /// array or a struct when the target asks for one.
        /// </summary>
        internal static object checkVar(IntPtr l, int p, Type target)
        {
            if (target == typeof(object)) target = null;
            object o;
            switch (type(l, p))
            {
                case LuaTypes.LUA_TNONE:
                case LuaTypes.LUA_TNIL:
                    return target != null && target.IsValueType && Nullable.GetUnderlyingType(target) == null ? Activator.CreateInstance(target) : null;
                case LuaTypes.LUA_TBOOLEAN:
                    o = LuaDLL.lua_toboolean(l, p) != 0;
                    break;
                case LuaTypes.LUA_TNUMBER:
                    o = LuaDLL.lua_tonumberx(l, p, IntPtr.Zero);
                    if (target != null && LuaDLL.lua_isinteger(l, p) != 0 && target != typeof(double) && target != typeof(float))
                        o = LuaDLL.lua_tointegerx(l, p, IntPtr.Zero);
                    break;
                case LuaTypes.LUA_TSTRING:
                    o = LuaDLL.lua_tostring(l, p);
                    break;
                case LuaTypes.LUA_TTABLE:
                    if (target != null && target.IsArray) return tableToArray(l, p, target.GetElementType());
                    if (target != null && target.IsValueType && !target.IsPrimitive && !target.IsEnum) return tableToStruct(l, p, target);
                    LuaDLL.lua_pushvalue(l, p);
                    o = new LuaTable(LuaState.get(l), LuaState.get(l).newRef(l));
                    break;
                case LuaTypes.LUA_TFUNCTION:
                    if (target != null && typeof(Delegate).IsAssignableFrom(target) && target != typeof(Delegate))
                    {
                        LuaDelegate ld;
                        checkType(l, p, out ld);
                        if (ld.d == null || ld.d.GetType() != target) ld.d = makeDelegate(target, ld);
                        return ld.d;
                    }
                    LuaDLL.lua_pushvalue(l, p);
                    o = new LuaFunction(LuaState.get(l), LuaState.get(l).newRef(l));
                    break;
                case LuaTypes.LUA_TUSERDATA:
                    if (!isObject(l, p, out o)) throw argError(l, p, target != null ? target.Name : "object");
                    break;
                case LuaTypes.LUA_TLIGHTUSERDATA:
                    o = LuaDLL.lua_touserdata(l, p);
                    break;
                default:
                    throw argError(l, p, target != null ? target.Name : "value");
            }
            if (target == null) return o;
            try { return convert(o, target); }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                throw argError(l, p, target.Name);
            }
        }

        internal static object convert(object o, Type target)
        {
            if (o == null || target == typeof(void)) return target.IsValueType && target != typeof(void) ? Activator.CreateInstance(target) : null;
            if (target.IsInstanceOfType(o)) return o;
            var under = Nullable.GetUnderlyingType(target) ?? target;
            if (under.IsEnum && (o is long || o is double)) return Enum.ToObject(under, Convert.ToInt64(o));
            if (under.IsPrimitive && !(o is bool) || under == typeof(decimal)) return Convert.ChangeType(o, under);
            if (o is long || o is double)
            {
                var op = under.GetMethod("op_Implicit", new[] { typeof(int) });
                if (op != null && op.ReturnType == under) return op.Invoke(null, new object[] { Convert.ToInt32(o) });
            }
            throw new InvalidCastException();
        }

        static Array tableToArray(IntPtr l, int p, Type element)
        {
            p = LuaDLL.lua_absindex(l, p);
            int n = (int)LuaDLL.lua_rawlen(l, p);
            var a = Array.CreateInstance(element, n);
            for (int i = 0; i < n; i++)
            {
                LuaDLL.lua_rawgeti(l, p, i + 1);
                try { a.SetValue(checkVar(l, -1, element), i); }
                finally { LuaDLL.lua_pop(l, 1); }
            }
            return a;
        }

        /// <summary>A struct whose public fields are read from the table's fields of the same name.</summary>
        static object tableToStruct(IntPtr l, int p, Type t)
        {
            p = LuaDLL.lua_absindex(l, p);
            object v = Activator.CreateInstance(t);
            foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                LuaDLL.lua_pushstring(l, f.Name);
                LuaDLL.lua_rawget(l, p);
                try { if (type(l, -1) != LuaTypes.LUA_TNIL) f.SetValue(v, checkVar(l, -1, f.FieldType)); }
                finally { LuaDLL.lua_pop(l, 1); }
            }
            return v;
        }

        /// <summary>A delegate of type t whose call runs the Lua function and converts its result.</summary>
        static Delegate makeDelegate(Type t, LuaDelegate ld)
        {
            var invoke = t.GetMethod("Invoke");
            var ps = invoke.GetParameters().Select(x => Expression.Parameter(x.ParameterType, x.Name)).ToArray();
            var args = Expression.NewArrayInit(typeof(object), ps.Select(x => (Expression)Expression.Convert(x, typeof(object))));
            var call = Expression.Call(Expression.Constant(ld), typeof(LuaDelegate).GetMethod("invoke", BindingFlags.NonPublic | BindingFlags.Instance),
                Expression.Constant(invoke.ReturnType, typeof(Type)), args);
            Expression body = invoke.ReturnType == typeof(void) ? (Expression)call : Expression.Convert(call, invoke.ReturnType);
            return Expression.Lambda(t, body, ps).Compile();
        }
    }
}
