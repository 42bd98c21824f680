// Stand-in for SLua's LuaDLL: the native Lua 5.4 API of KeraLua's lua54 library, with the macros as C#.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SLua
{
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8,
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int LuaCSFunction(IntPtr luaState);

    public class LuaDLL
    {
        public const string LUADLL = "lua54";

        internal const int LUA_REGISTRYINDEX = -1000000 - 1000;
        internal const int LUA_RIDX_MAINTHREAD = 1;
        internal const int LUA_MULTRET = -1;

        static bool preloaded;

        /// <summary>
        /// A test runner may run a shadow copy of the assemblies, away from the lua54 library the
        /// build put beside them; the library is copied next to the copy, where the runtime looks.
        /// </summary>
        internal static void preload()
        {
            if (preloaded) return;
            preloaded = true;
            var assembly = typeof(LuaDLL).Assembly;
            string here = Path.GetDirectoryName(assembly.Location);
            string home = Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
            if (string.Equals(here, home, StringComparison.Ordinal)) return;
            foreach (var file in new[] { "liblua54.so", "liblua54.dylib", "lua54.dll" })
            {
                string from = Path.Combine(home, file), to = Path.Combine(here, file);
                if (File.Exists(from) && !File.Exists(to)) File.Copy(from, to);
            }
        }

        // ---- the calls the scripts make ----------------------------------------------------
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_gettop(IntPtr luaState);

        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_settop(IntPtr luaState, int index);

        public static void lua_pop(IntPtr luaState, int amount)
        {
            lua_settop(luaState, -amount - 1);
        }

        public static void lua_pushstring(IntPtr luaState, string str)
        {
            if (str == null) { lua_pushnil(luaState); return; }
            var bytes = Encoding.UTF8.GetBytes(str);
            lua_pushlstring(luaState, bytes, (UIntPtr)bytes.Length);
        }

        /// <summary>
        /// Throws instead of raising a Lua error: a Lua error would unwind through the managed
        /// frames of the calling wrapper, whose catch turns the exception into a Lua error anyway.
        /// </summary>
        public static void luaL_checktype(IntPtr luaState, int p, LuaTypes t)
        {
            var got = (LuaTypes)lua_type(luaState, p);
            if (got != t)
                throw new Exception(string.Format("bad argument #{0} ({1} expected, got {2})", p, typeName(t), typeName(got)));
        }

        internal static string typeName(LuaTypes t)
        {
            // Light userdata reads as "lightuserdata" here, where Lua's type names call it
            // "userdata".
            return t == LuaTypes.LUA_TNONE ? "no value" : t.ToString().Substring(5).ToLowerInvariant();
        }

        // ---- what the bridge itself uses ---------------------------------------------------
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr luaL_newstate();
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void luaL_openlibs(IntPtr l);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_close(IntPtr l);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_absindex(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_pushvalue(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_rotate(IntPtr l, int idx, int n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_type(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_isinteger(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern double lua_tonumberx(IntPtr l, int idx, IntPtr isnum);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern long lua_tointegerx(IntPtr l, int idx, IntPtr isnum);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_toboolean(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr lua_tolstring(IntPtr l, int idx, out UIntPtr len);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr lua_touserdata(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr lua_tothread(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr lua_topointer(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_pushnil(IntPtr l);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_pushnumber(IntPtr l, double n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_pushinteger(IntPtr l, long n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr lua_pushlstring(IntPtr l, byte[] s, UIntPtr len);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_pushboolean(IntPtr l, int b);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_pushcclosure(IntPtr l, IntPtr fn, int n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_pushlightuserdata(IntPtr l, IntPtr p);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_rawget(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_rawset(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_rawgeti(IntPtr l, int idx, long n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_rawseti(IntPtr l, int idx, long n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern ulong lua_rawlen(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_rawequal(IntPtr l, int a, int b);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void lua_createtable(IntPtr l, int narr, int nrec);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr lua_newuserdatauv(IntPtr l, UIntPtr size, int nuvalue);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_getmetatable(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_setmetatable(IntPtr l, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int lua_pcallk(IntPtr l, int nargs, int nresults, int errfunc, IntPtr ctx, IntPtr k);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int luaL_loadbufferx(IntPtr l, byte[] buff, UIntPtr size, string name, string mode);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int luaL_ref(IntPtr l, int t);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void luaL_unref(IntPtr l, int t, int r);

        internal static void lua_newtable(IntPtr l) { lua_createtable(l, 0, 0); }
        internal static void lua_insert(IntPtr l, int idx) { lua_rotate(l, idx, 1); }
        internal static int lua_pcall(IntPtr l, int nargs, int nresults, int errfunc)
        {
            return lua_pcallk(l, nargs, nresults, errfunc, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>Strings, and numbers as Lua converts them; null for anything else.</summary>
        internal static string lua_tostring(IntPtr l, int idx)
        {
            var t = (LuaTypes)lua_type(l, idx);
            if (t != LuaTypes.LUA_TSTRING && t != LuaTypes.LUA_TNUMBER) return null;
            // Lua's lua_tolstring turns a number in its slot into a string; converting a pushed
            // copy leaves the value at idx a number.
            if (t == LuaTypes.LUA_TNUMBER) { lua_pushvalue(l, idx); idx = -1; }
            UIntPtr len;
            IntPtr p = lua_tolstring(l, idx, out len);
            var bytes = new byte[(int)len];
            Marshal.Copy(p, bytes, 0, bytes.Length);
            if (t == LuaTypes.LUA_TNUMBER) lua_pop(l, 1);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
