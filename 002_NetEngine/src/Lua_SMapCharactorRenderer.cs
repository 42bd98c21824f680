/*
 * Exposes SMapCharactorRenderer to Lua through SLua, so scripts can call RealPosition,
 * UpdateHeightOffset and clear, and can read or write six of its members. Every wrapper follows
 * the same path: it takes the receiver from Lua stack slot 1, reads any argument from slot 2, then
 * calls or accesses the member. It then pushes true, followed by any result, and returns how many
 * values it pushed. Each wrapper catches exceptions and passes them to error. reg must run against
 * a Lua state to build the type table, attach these wrappers and link the metatable to
 * MonoBehaviour's.
 */
using System;
using SLua;

[UnityEngine.Scripting.PreserveAttribute()]
public class Lua_SMapCharactorRenderer : LuaObject
{
    /// <summary>
    /// MonoPInvokeCallback lets AOT runtimes such as IL2CPP call this static method back from
    /// native Lua code. PreserveAttribute stops Unity's code stripping from removing a method that
    /// is reached only through reg.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int RealPosition(IntPtr l)
    {
        try
        {
            // checkSelf fetches the object at stack slot 1. The cast throws if Lua passed
            // something other than an SMapCharactorRenderer, and the catch below turns that into a
            // Lua error.
            var self = (SMapCharactorRenderer)checkSelf(l);
            var v = self.RealPosition();
            // The leading true is the success flag, and the result is pushed after it, so Lua
            // receives the flag first and the position second.
            pushValue(l, true);
            pushValue(l, v);
            // The count covers both pushed values: the flag and the position.
            return 2;
        }
        catch (Exception e)
        {
            // error reports the exception to Lua in place of a result, so it does not propagate
            // out of this native callback.
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int UpdateHeightOffset(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            System.Single a1;
            // Slot 2 holds the first real argument because slot 1 is the receiver. checkType
            // converts it to a float and throws if it cannot, so UpdateHeightOffset never runs
            // with a bad argument.
            checkType(l, 2, out a1);
            self.UpdateHeightOffset(a1);
            pushValue(l, true);
            // A void call pushes only the flag, so the count is 1.
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int clear(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            self.clear();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get__mapTop(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            pushValue(l, true);
            // The value is read at call time, so Lua sees what _mapTop holds at that moment.
            pushValue(l, self._mapTop);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set__mapTop(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            System.Single v;
            // As in every setter here, the new value comes from slot 2. The member changes only if
            // checkType succeeds; a wrong type throws first and leaves _mapTop as it was.
            checkType(l,2,out v);
            self._mapTop=v;
            pushValue(l,true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get__mapBottom(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self._mapBottom);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set__mapBottom(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            System.Single v;
            checkType(l,2,out v);
            self._mapBottom=v;
            pushValue(l,true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_height(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.height);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_height(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            System.Single v;
            checkType(l,2,out v);
            self.height=v;
            pushValue(l,true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_heightOffset(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.heightOffset);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_heightOffset(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            System.Single v;
            checkType(l,2,out v);
            self.heightOffset=v;
            pushValue(l,true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_baseLine(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.baseLine);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_baseLine(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            System.Single v;
            checkType(l,2,out v);
            self.baseLine=v;
            pushValue(l,true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_layer(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.layer);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_layer(IntPtr l)
    {
        try
        {
            var self = (SMapCharactorRenderer)checkSelf(l);
            // layer is the one integer member in this binding, so its setter reads an Int32 rather
            // than a Single.
            System.Int32 v;
            checkType(l,2,out v);
            self.layer=v;
            pushValue(l,true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [UnityEngine.Scripting.PreserveAttribute()]
    static public void reg(IntPtr l)
    {
        // getTypeTable opens the table that the addMember calls fill and createTypeMetatable
        // finishes, so these calls must stay in this order.
        getTypeTable(l,"SMapCharactorRenderer");
        addMember(l,RealPosition);
        addMember(l,UpdateHeightOffset);
        addMember(l,clear);
        // Each of these entries gets both a getter and a setter, so Lua can read and assign it.
        // The final true registers it as an instance member.
        addMember(l,"_mapTop",get__mapTop,set__mapTop,true);
        addMember(l,"_mapBottom",get__mapBottom,set__mapBottom,true);
        addMember(l,"height",get_height,set_height,true);
        addMember(l,"heightOffset",get_heightOffset,set_heightOffset,true);
        addMember(l,"baseLine",get_baseLine,set_baseLine,true);
        addMember(l,"layer",get_layer,set_layer,true);
        // Passing MonoBehaviour as the base type lets Lua reach inherited members through that
        // type's own binding.
        createTypeMetatable(l,null, typeof(SMapCharactorRenderer),typeof(UnityEngine.MonoBehaviour));
    }
}
