/*
 * Binds UIStatusControl for Lua with the same calling shape: object from slot 1, argument from
 * slot 2, a leading true on success and error on any exception. It forwards a string-keyed status
 * lookup, the list of all status names, the two serialization callbacks and read/write access to
 * status. reg installs these under the UIStatusControl table with MonoBehaviour as base.
 */
using System;
using SLua;
[UnityEngine.Scripting.Preserve]
public class Lua_UIStatusControl : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetStatus(System.IntPtr l) {
		try {
			UIStatusControl self=(UIStatusControl)checkSelf(l);
			string a1;
			checkType(l,2,out a1);
			// Whatever GetStatus returns is pushed as-is after the success flag, giving Lua two
			// values.
			var ret=self.GetStatus(a1);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetAllStatusNames(System.IntPtr l) {
		try {
			UIStatusControl self=(UIStatusControl)checkSelf(l);
			var ret=self.GetAllStatusNames();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OnAfterDeserialize(System.IntPtr l) {
		try {
			UIStatusControl self=(UIStatusControl)checkSelf(l);
			// Lua can invoke the serialization callbacks directly; this binding imposes no order
			// between OnAfterDeserialize and OnBeforeSerialize.
			self.OnAfterDeserialize();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OnBeforeSerialize(System.IntPtr l) {
		try {
			UIStatusControl self=(UIStatusControl)checkSelf(l);
			self.OnBeforeSerialize();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_status(System.IntPtr l) {
		try {
			UIStatusControl self=(UIStatusControl)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.status);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_status(System.IntPtr l) {
		try {
			UIStatusControl self=(UIStatusControl)checkSelf(l);
			string v;
			checkType(l,2,out v);
			// Writing status only assigns the field; no serialization callback is triggered by
			// this setter.
			self.status=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		getTypeTable(l,"UIStatusControl");
		addMember(l,GetStatus);
		addMember(l,GetAllStatusNames);
		addMember(l,OnAfterDeserialize);
		addMember(l,OnBeforeSerialize);
		addMember(l,"status",get_status,set_status,true);
		createTypeMetatable(l,null, typeof(UIStatusControl),typeof(UnityEngine.MonoBehaviour));
	}
}
