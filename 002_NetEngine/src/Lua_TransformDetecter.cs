/*
 * Lets Lua scripts attach handlers to a TransformDetecter's onMove and onRotate actions through
 * SLua. Both properties are write-only from Lua. Each setter uses the operation code returned by
 * checkDelegate to replace, add or remove a handler, then reports success.
 */
using SLua;
using System;
using UnityEngine;
[UnityEngine.Scripting.Preserve]
public class Lua_TransformDetecter : LuaObject {
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int set_onMove(System.IntPtr l)
    {
        try
        {
            TransformDetecter self = (TransformDetecter)checkSelf(l);
            System.Action v;
            // An op of 0 replaces the whole delegate with v, 1 appends v and 2 removes v. Only
            // these three values change onMove.
            int op = checkDelegate(l,2,out v);
            if(op==0) self.onMove=v;
            else if(op==1) self.onMove+=v;
            else if(op==2) self.onMove-=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e)
        {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int set_onRotate(System.IntPtr l)
    {
        try
        {
            TransformDetecter self = (TransformDetecter)checkSelf(l);
            System.Action v;
            int op = checkDelegate(l,2,out v);
            if(op==0) self.onRotate=v;
            else if(op==1) self.onRotate+=v;
            else if(op==2) self.onRotate-=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e)
        {
            return error(l,e);
        }
    }

	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
        getTypeTable(l,"TransformDetecter");
        // With a null getter, Lua can assign or combine handlers for these events but cannot read
        // the current delegate back.
        addMember(l,"onMove",null,set_onMove,true);
        addMember(l,"onRotate",null,set_onRotate,true);
		createTypeMetatable(l,null, typeof(TransformDetecter),typeof(UnityEngine.MonoBehaviour));
	}
}
