/*
 * Exposes UnityEvent<Vector2> to Lua through SLua. reg fills a type table with AddListener,
 * RemoveListener and Invoke, and links its metatable to UnityEventBase. Each method reads self
 * from stack slot 1 and its argument from slot 2, pushes true as its only result, and turns an
 * exception into a Lua error. The private checkType overload turns a Lua function into the
 * UnityAction<Vector2> that the listener methods need.
 */
using System;
using SLua;
using UnityEngine;
using UnityEngine.Events;
namespace SLua {
public class LuaUnityEvent_UnityEngine_Vector2 : LuaObject {
	static LuaCSFunction s_AddListener = null;
	static LuaCSFunction s_RemoveListener = null;
	static LuaCSFunction s_Invoke = null;

	public LuaUnityEvent_UnityEngine_Vector2():base() {}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int AddListener(IntPtr l) {
		try {
			UnityEvent<Vector2> self=checkSelf<UnityEvent<Vector2>>(l); 
			UnityAction<Vector2> a1; 
			checkType(l,2,out a1);
			self.AddListener(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int RemoveListener(IntPtr l) {
		try {
			UnityEvent<Vector2> self=checkSelf<UnityEvent<Vector2>>(l); 
			UnityAction<Vector2> a1; 
			checkType(l,2,out a1);
			self.RemoveListener(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int Invoke(IntPtr l) {
		UnityEvent<Vector2> self=null;
		Vector2 a2;
		try {
			self=checkSelf<UnityEvent<Vector2>>(l); 
			checkType(l,2,out a2);
			self.Invoke(a2);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	static public void reg(IntPtr l) {
		getTypeTable(l,typeof(LuaUnityEvent_UnityEngine_Vector2).FullName);
		addMember(l,AddListener);
		addMember(l,RemoveListener);
		addMember(l,Invoke);
		createTypeMetatable(l,null, typeof(LuaUnityEvent_UnityEngine_Vector2),typeof(UnityEventBase));
	}

	/// <summary>
	/// Caches the wrapper in ld.d, so a later call that gets the same LuaDelegate returns the
	/// identical delegate. RemoveListener needs that identical delegate to match an earlier
	/// AddListener.
	/// </summary>
	static bool checkType(IntPtr l,int p,out UnityAction<Vector2> ua) {
		LuaDLL.luaL_checktype(l, p, LuaTypes.LUA_TFUNCTION);
		LuaDelegate ld;
		checkType(l,p,out ld);
		if(ld.d!=null) {
			ua=(UnityAction<Vector2>)ld.d;
			return true;
		}
		// The wrapper captures LuaState.get(l).L instead of l and runs on that state when the
		// event fires.
		IntPtr l2=LuaState.get(l).L;
		ua=(Vector2 v0)=>{
			// pushTry pushes an error handler and returns its stack index. pcall then runs with
			// the one Vector2 argument, and settop(error-1) drops the handler and results to
			// restore the stack height.
			int error =pushTry(l2);
			pushValue(l2,v0);
			ld.pcall(1,error);
			LuaDLL.lua_settop(l2,error-1);
		};
		ld.d=ua;
		return true;
	}
}
}
