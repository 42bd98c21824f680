/*
 * Exposes the static SceneJumpManager API to Lua through SLua, with one callback per method or
 * property and reg to install them. Because no instance is involved, arguments start at stack
 * index 1, and true is pushed ahead of any result. ResetStack, JumpTo and Back choose a C#
 * overload from the argument count and, where counts tie, from the Lua types. When none matches,
 * they push false and a message instead of raising an error. RegConfig links this binding to the
 * SceneConfig one by accepting a SceneConfig object under a name.
 */
using System;
using SLua;

[UnityEngine.Scripting.PreserveAttribute]
public class Lua_SceneJumpManager : LuaObject
{


    public Lua_SceneJumpManager()
    {
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int IsSceneDisable_s(System.IntPtr l)
    {
        try
        {

            string a1;
            // Static calls carry no self, so the scene name is the first stack value.
            LuaObject.checkType(l, 1, out a1);
            var ret = SceneJumpManager.IsSceneDisable(a1);
            LuaObject.pushValue(l, true);
            // The result follows the flag, making the count 2.
            LuaObject.pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int ResetStack_s(System.IntPtr l)
    {
        try
        {

            // lua_gettop gives the number of arguments, which alone selects the overload: none
            // calls ResetStack(), and exactly one calls ResetStack(string[]).
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 0)
            {
                SceneJumpManager.ResetStack();
                pushValue(l, true);
                return 1;
            }
            else if (argc == 1)
            {
                string[] a1;
                // The single argument is read with checkParams, whereas Back_s reads its one
                // argument with checkArray.
                checkParams(l, 1, out a1);
                SceneJumpManager.ResetStack(a1);
                pushValue(l, true);
                return 1;
            }
            else
            {
                // Two or more arguments match no overload; false and a message are returned as two
                // values, not thrown, so the catch is not involved.
                pushValue(l, false);
                LuaDLL.lua_pushstring(l, "No matched override function ResetStack to call");
                return 2;
            }
        }
        catch(Exception e)
        {
            return LuaObject.error(l,e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int Reset_s(System.IntPtr l)
    {
        try
        {

            SceneJumpManager.Reset();
            pushValue(l, true);
            return 1;
        }
        catch(Exception e)
        {
            return LuaObject.error(l,e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int RegConfig_s(System.IntPtr l)
    {
        try
        {

            string a1;
            checkType(l, 1, out a1);
            SceneConfig a2;
            // Both arguments are checked before RegConfig runs, so a bad second argument means
            // nothing is registered.
            checkType<SceneConfig>(l, 2, out a2);
            SceneJumpManager.RegConfig(a1, a2);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e)
        {
            return LuaObject.error(l,e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int GetConfig_s(System.IntPtr l)
    {
        try
        {

            string a1;
            checkType(l, 1, out a1);
            // The config found for the name is pushed as the second value.
            var ret = SceneJumpManager.GetConfig(a1);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int UnregConfig_s(System.IntPtr l)
    {
        try
        {

            string a1;
            checkType(l, 1, out a1);
            // UnregConfig's return value goes back to Lua behind the flag.
            var ret = SceneJumpManager.UnregConfig(a1);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int JumpTo_s(System.IntPtr l)
    {
        try
        {

            // JumpTo has four overloads, tried in this order: one argument, two with an array
            // first, two with a string and a ToSceneMode, and three.
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 1)
            {
                string a1;
                checkType(l, 1, out a1);
                SceneJumpManager.JumpTo(a1);
                pushValue(l, true);
                return 1;
            }
            else if (matchType(l, argc, 1, typeof(string[]), typeof(string)))
            {
                string[] a1;
                checkArray(l, 1, out a1);
                string a2;
                checkType(l, 2, out a2);
                SceneJumpManager.JumpTo(a1, a2);
                pushValue(l, true);
                return 1;
            }
            else if (matchType(l, argc, 1, typeof(string), typeof(ToSceneMode)))
            {
                string a1;
                checkType(l, 1, out a1);
                ToSceneMode a2;
                // checkEnum converts the second Lua value into a ToSceneMode.
                checkEnum<ToSceneMode>(l, 2, out a2);
                SceneJumpManager.JumpTo(a1, a2);
                pushValue(l, true);
                return 1;
            }
            else if (argc == 3)
            {
                string[] a1;
                checkArray(l, 1, out a1);
                string[] a2;
                checkArray(l, 2, out a2);
                string a3;
                checkType(l, 3, out a3);
                SceneJumpManager.JumpTo(a1, a2, a3);
                pushValue(l, true);
                return 1;
            }
            else
            {
                // Zero arguments, more than three, or two that fit neither typed pair reach this
                // branch.
                pushValue(l, false);
                LuaDLL.lua_pushstring(l, "No matched override function JumpTo to call");
                return 2;
            }
        }
        catch(Exception e)
        {
            return LuaObject.error(l,e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int Back_s(System.IntPtr l)
    {
        try
        {
            // No argument calls Back(), and one argument is read as a string array for
            // Back(string[]).
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 0)
            {
                SceneJumpManager.Back();
                pushValue(l, true);
                return 1;
            }
            else if (argc == 1)
            {
                string[] a1;
                checkArray(l, 1, out a1);
                SceneJumpManager.Back(a1);
                pushValue(l, true);
                return 1;
            }
            else
            {
                pushValue(l, false);
                LuaDLL.lua_pushstring(l, "No matched override function Back to call");
                return 2;
            }
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int GetPreScene_s(System.IntPtr l)
    {
        try
        {

            int a1;
            checkType(l, 1, out a1);
            // GetPreScene takes an integer at index 1, not a scene name; its result is pushed
            // after the flag.
            var ret = SceneJumpManager.GetPreScene(a1);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int EnableScene_s(System.IntPtr l)
    {
        try
        {

            string a1;
            checkType(l, 1, out a1);
            // EnableScene's result is passed back to Lua, while DisableScene_s below returns only
            // the flag.
            var ret = SceneJumpManager.EnableScene(a1);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int DisableScene_s(System.IntPtr l)
    {
        try
        {

            string a1;
            checkType(l, 1, out a1);
            SceneJumpManager.DisableScene(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int get_isJumping(System.IntPtr l)
    {
        try
        {

            pushValue(l, true);
            // Property getters read no arguments and return the flag plus the static value as it
            // stands at call time.
            pushValue(l, SceneJumpManager.isJumping);
            return 2;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int get_current(System.IntPtr l)
    {
        try
        {

            pushValue(l, true);
            pushValue(l, SceneJumpManager.current);
            return 2;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int get_Instance(System.IntPtr l)
    {
        try
        {

            pushValue(l, true);
            pushValue(l, SceneJumpManager.Instance);
            return 2;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [UnityEngine.Scripting.PreserveAttribute]
    static public void reg(IntPtr l)
    {
        getTypeTable(l, "SceneJumpManager");
        addMember(l, IsSceneDisable_s);
        addMember(l, ResetStack_s);
        addMember(l, Reset_s);
        addMember(l, RegConfig_s);
        addMember(l, GetConfig_s);
        addMember(l, UnregConfig_s);
        addMember(l, JumpTo_s);
        addMember(l, Back_s);
        addMember(l, GetPreScene_s);
        addMember(l, EnableScene_s);
        addMember(l, DisableScene_s);
        // Properties get a null setter, so Lua can read isJumping, current and Instance but cannot
        // assign them; the trailing false matches their being static.
        addMember(l, "isJumping", get_isJumping, null, false);
        addMember(l, "current", get_current, null, false);
        addMember(l, "Instance", get_Instance, null, false);
        // No constructor is bound, so Lua cannot create a SceneJumpManager, and MonoBehaviour is
        // passed as its base type.
        createTypeMetatable(l, null, typeof(SceneJumpManager), typeof(UnityEngine.MonoBehaviour));
    }
}
