/*
 * Exposes a Unity event that carries HyperClickEventData to Lua scripts through SLua. reg
 * registers three static C# functions (AddListener, RemoveListener and Invoke) in a type table,
 * with UnityEventBase as its parent. Each function reads the event from stack slot 1 and its
 * argument from slot 2. Listener arguments pass through the private checkType, which wraps a Lua
 * function in one cached C# delegate.
 */
using HyperClickEventData = NorbeMex.TagLinkSupport.HyperClickEventData;
using System;
using UnityEngine.Events;

namespace SLua
{
    public class LuaUnityEvent_NorbeMex_TagLinkSupport_HyperClickEventData : LuaObject
    {
        public LuaUnityEvent_NorbeMex_TagLinkSupport_HyperClickEventData()
        {
        }

        /// <summary>
        /// Lua calls this as event:AddListener(fn). On success it pushes true and returns 1, the
        /// count of values left for Lua. Any exception is passed to error instead.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        public static int AddListener(IntPtr l)
        {
            int result;
            try
            {
                UnityEvent<HyperClickEventData> unityEvent = checkSelf<UnityEvent<HyperClickEventData>>(l);
                UnityAction<HyperClickEventData> call;
                checkType(l, 2, out call);
                unityEvent.AddListener(call);
                pushValue(l, true);
                result = 1;
            }
            catch (Exception e)
            {
                result = error(l, e);
            }
            return result;
        }

        /// <summary>
        /// Removal matches by delegate identity. It works because checkType returns the delegate
        /// already cached for the same Lua function.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        public static int RemoveListener(IntPtr l)
        {
            int result;
            try
            {
                UnityEvent<HyperClickEventData> unityEvent = checkSelf<UnityEvent<HyperClickEventData>>(l);
                UnityAction<HyperClickEventData> call;
                checkType(l, 2, out call);
                unityEvent.RemoveListener(call);
                pushValue(l, true);
                result = 1;
            }
            catch (Exception e)
            {
                result = error(l, e);
            }
            return result;
        }

        /// <summary>
        /// Fires every listener synchronously with the argument read from slot 2.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        public static int Invoke(IntPtr l)
        {
            int result;
            try
            {
                UnityEvent<HyperClickEventData> unityEvent = checkSelf<UnityEvent<HyperClickEventData>>(l);
                HyperClickEventData arg;
                checkType<HyperClickEventData>(l, 2, out arg);
                unityEvent.Invoke(arg);
                pushValue(l, true);
                result = 1;
            }
            catch (Exception e)
            {
                result = error(l, e);
            }
            return result;
        }

        public static void reg(IntPtr l)
        {
            getTypeTable(l, typeof(LuaUnityEvent_NorbeMex_TagLinkSupport_HyperClickEventData).FullName);
            addMember(l, AddListener);
            addMember(l, RemoveListener);
            addMember(l, Invoke);
            createTypeMetatable(l, null, typeof(LuaUnityEvent_NorbeMex_TagLinkSupport_HyperClickEventData), typeof(UnityEventBase));
        }

        /// <summary>
        /// Raises a Lua error unless slot p holds a function. It always returns true.
        /// </summary>
        private static bool checkType(IntPtr l, int p, out UnityAction<HyperClickEventData> ua)
        {
            LuaDLL.luaL_checktype(l, p, LuaTypes.LUA_TFUNCTION);
            LuaDelegate luaDelegate;
            checkType(l, p, out luaDelegate);
            if (luaDelegate.d != null)
            {
                ua = (luaDelegate.d as UnityAction<HyperClickEventData>);
                return true;
            }
            // The closure keeps the main state pointer so later callbacks do not use the caller's
            // stack.
            l = LuaState.get(l).L;
            ua = delegate(HyperClickEventData v0)
            {
                // pushTry returns the stack index of the error handler, and pcall uses that index.
                int num = LuaObject.pushTry(l);
                LuaObject.pushValue(l, v0);
                ((LuaFunction)luaDelegate).pcall(1, num);
                // Truncates the stack to just below the handler, dropping the handler and any
                // results.
                LuaDLL.lua_settop(l, num - 1);
            };
            // Caching the delegate means a later lookup of the same Lua function reuses it.
            luaDelegate.d = ua;
            return true;
        }
    }
}
