/*
 * Exposes a Unity Reporter component to Lua scripts through SLua, with one static wrapper per
 * method or field and a reg routine that installs them on the Lua type table. Each wrapper reads
 * the Reporter instance from stack slot 1 and works on it. On success it pushes true as a status
 * flag, followed by any value read, and returns how many values it pushed. Any exception is caught
 * and handed to SLua's error helper, whose return value becomes the result. reg must run while a
 * Lua state is being set up, before scripts touch Reporter, or none of these members will resolve.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using SLua;

/// <summary>
/// Preserve attributes on the class and on each wrapper keep Unity's code stripping from removing
/// members that are reached only through the delegates passed in reg.
/// </summary>
[UnityEngine.Scripting.PreserveAttribute()]
public class Lua_Reporter : LuaObject {

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int Initialize(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            self.Initialize();
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int OnGUIDraw(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            self.OnGUIDraw();
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_show(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.show);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_show(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            bool v;
            // A slot-2 value that checkType cannot convert to bool ends up in the catch block, and
            // the assignment below is skipped.
            checkType(l,2,out v);
            self.show=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_UserData(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.UserData);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_UserData(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            string v;
            // UserData is read as a string from slot 2. For a Lua nil this leaves whatever
            // checkType yields for string, with no extra check here.
            checkType(l,2,out v);
            self.UserData=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_ignoreLog(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.ignoreLog);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_ignoreLog(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            bool v;
            checkType(l,2,out v);
            self.ignoreLog=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_ignoreWarning(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.ignoreWarning);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_ignoreWarning(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            bool v;
            checkType(l,2,out v);
            self.ignoreWarning=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_fps(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.fps);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_fps(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            float v;
            checkType(l,2,out v);
            // fps is writable from Lua like any other float field, so a script can overwrite the
            // value Reporter holds here.
            self.fps=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_fpsText(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.fpsText);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_fpsText(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            string v;
            checkType(l,2,out v);
            self.fpsText=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_images(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.images);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_images(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            // The value in slot 2 must convert to the Images type for this assignment to happen.
            // On failure the catch returns through error and images keeps its old value.
            Images v;
            checkType(l,2,out v);
            self.images=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_size(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.size);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_size(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            // size is a Vector2 struct, so the value read from slot 2 is copied into the field by
            // assignment.
            UnityEngine.Vector2 v;
            checkType(l,2,out v);
            self.size=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_maxSize(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.maxSize);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_maxSize(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            float v;
            checkType(l,2,out v);
            self.maxSize=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_numOfCircleToShow(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.numOfCircleToShow);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_numOfCircleToShow(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            // numOfCircleToShow is read as an int from slot 2 before being stored.
            int v;
            checkType(l,2,out v);
            self.numOfCircleToShow=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_Initialized(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.Initialized);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int set_Initialized(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            bool v;
            checkType(l,2,out v);
            // Lua can set Initialized directly, without calling Initialize, so the flag and the
            // work done by Initialize can disagree if a script writes it.
            self.Initialized=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute()]
    static public int get_TotalMemUsage(IntPtr l) {
        try {
            Reporter self=(Reporter)checkSelf(l);
            pushValue(l,true);
            pushValue(l,self.TotalMemUsage);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [UnityEngine.Scripting.PreserveAttribute()]
    static public void reg(IntPtr l) {
        getTypeTable(l,"Reporter");
        // Methods are registered by delegate alone, and SLua takes the Lua-visible name from the
        // delegate's method name, so renaming Initialize or OnGUIDraw here changes what scripts
        // must call.
        addMember(l,Initialize);
        addMember(l,OnGUIDraw);
        // Each property entry gives the Lua name, the getter and the setter. The final true marks
        // the property as instance-level, so it is read through an object rather than the type
        // table.
        addMember(l,"show",get_show,set_show,true);
        addMember(l,"UserData",get_UserData,set_UserData,true);
        addMember(l,"ignoreLog",get_ignoreLog,set_ignoreLog,true);
        addMember(l,"ignoreWarning",get_ignoreWarning,set_ignoreWarning,true);
        addMember(l,"fps",get_fps,set_fps,true);
        addMember(l,"fpsText",get_fpsText,set_fpsText,true);
        addMember(l,"images",get_images,set_images,true);
        addMember(l,"size",get_size,set_size,true);
        addMember(l,"maxSize",get_maxSize,set_maxSize,true);
        addMember(l,"numOfCircleToShow",get_numOfCircleToShow,set_numOfCircleToShow,true);
        addMember(l,"Initialized",get_Initialized,set_Initialized,true);
        // A null setter leaves TotalMemUsage with only a getter on the Lua side.
        addMember(l,"TotalMemUsage",get_TotalMemUsage,null,true);
        // Declaring MonoBehaviour as the parent type lets Lua code reach inherited MonoBehaviour
        // members on a Reporter through the parent's bindings. The null first argument means no
        // constructor function is registered for creating a Reporter from Lua.
        createTypeMetatable(l,null, typeof(Reporter),typeof(UnityEngine.MonoBehaviour));
    }
}
