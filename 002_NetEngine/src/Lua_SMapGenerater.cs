/*
 * Exposes SMapGenerater to Lua through SLua: two static functions, a static Instance getter, and
 * instance getters for its map members, of which physicWorldSpace is the only one Lua can assign.
 * Each wrapper pushes true and then its value, returns the number of values it pushed, and turns
 * any exception into a Lua error through error. Instance wrappers fetch the receiver from stack
 * slot 1 first, while the static ones read nothing from the stack. reg registers everything under
 * the type name and links the metatable to MonoBehaviour's.
 */
using System;
using SLua;

[UnityEngine.Scripting.PreserveAttribute()]
public class Lua_SMapGenerater : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int MapSize_s(IntPtr l)
    {
        try
        {
            // No receiver is read, so this works without an SMapGenerater object. The _s suffix
            // makes SLua's addMember put the wrapper in the static table under the name without
            // the suffix, so Lua calls it as MapSize.
            var ret=SMapGenerater.MapSize();
            pushValue(l, true);
            pushValue(l, ret);
            // Two values: the success flag and the size.
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int MapSize2D_s(IntPtr l)
    {
        try
        {
            // Same static path as MapSize_s; only the called method differs.
            var ret=SMapGenerater.MapSize2D();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_Instance(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            // Instance is a static member, so there is no checkSelf, and whatever it holds at call
            // time is pushed as is.
            pushValue(l, SMapGenerater.Instance);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_physicWorldSpace(IntPtr l)
    {
        try
        {
            // checkSelf takes the receiver from slot 1, and the cast throws if it is not an
            // SMapGenerater. The catch reports that to Lua.
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.physicWorldSpace);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_physicWorldSpace(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            UnityEngine.Transform v;
            // The assigned value is read from slot 2 and must convert to a Transform. If it
            // cannot, checkType throws and physicWorldSpace is left unchanged.
            checkType(l,2,out v);
            self.physicWorldSpace=v;
            pushValue(l,true);
            // A setter pushes only the flag, so it returns 1.
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_mapRenderer(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.mapRenderer);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_backgroundRenderer(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.backgroundRenderer);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_aStar(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.aStar);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_root(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.root);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_sizeX3D(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.sizeX3D);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_sizeZ3D(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.sizeZ3D);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_tileHandler(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.tileHandler);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_items(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.items);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_pathMesh(IntPtr l)
    {
        try
        {
            var self = (SMapGenerater)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.pathMesh);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [UnityEngine.Scripting.PreserveAttribute()]
    static public void reg(IntPtr l)
    {
        // getTypeTable opens the table that the following addMember calls fill and
        // createTypeMetatable closes, so this order must hold.
        getTypeTable(l,"SMapGenerater");
        addMember(l,MapSize_s);
        addMember(l,MapSize2D_s);
        // false registers Instance as a static member, and the null setter makes it read-only from
        // Lua.
        addMember(l,"Instance",get_Instance,null,false);
        addMember(l,"physicWorldSpace",get_physicWorldSpace,set_physicWorldSpace,true);
        // From here on, each member has a getter and a null setter, so Lua can read it but not
        // assign it. The true registers it per instance.
        addMember(l,"mapRenderer",get_mapRenderer,null,true);
        addMember(l,"backgroundRenderer",get_backgroundRenderer,null,true);
        addMember(l,"aStar",get_aStar,null,true);
        addMember(l,"root",get_root,null,true);
        addMember(l,"sizeX3D",get_sizeX3D,null,true);
        addMember(l,"sizeZ3D",get_sizeZ3D,null,true);
        addMember(l,"tileHandler",get_tileHandler,null,true);
        addMember(l,"items",get_items,null,true);
        addMember(l,"pathMesh",get_pathMesh,null,true);
        // Linking to MonoBehaviour as the base type lets Lua reach inherited members through that
        // type's binding.
        createTypeMetatable(l,null, typeof(SMapGenerater),typeof(UnityEngine.MonoBehaviour));
    }
}
