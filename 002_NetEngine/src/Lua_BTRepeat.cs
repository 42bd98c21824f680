/*
 * Exposes BTRepeat to Lua through SLua. Each wrapper reads its arguments off the Lua stack, calls
 * the matching BTRepeat member, and pushes a true status flag ahead of any results. Exceptions
 * become Lua errors through error(l,e). reg builds the type table and links it to BTBranch, so reg
 * must run before Lua can create or use a BTRepeat.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using SLua;
using LitJson;
[Preserve]
public class Lua_BTRepeat : LuaObject {

[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int constructor(System.IntPtr l) {
		try {
			BTRepeat o;
			string a1;
			checkType(l, 2, out a1);
			o=new BTRepeat(a1);
			pushValue(l, true);
			pushValue(l,o);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int Stop(System.IntPtr l) {
		try {
			// checkSelf unpacks the instance in slot 1 and the boolean comes from slot 2. Only the
			// status flag is pushed, so the call returns 1.
			BTRepeat self=(BTRepeat)checkSelf(l);
			System.Boolean a1;
			checkType(l, 2, out a1);
			self.Stop(a1);
			pushValue(l, true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int Loop(System.IntPtr l) {
		try {
			BTRepeat self=(BTRepeat)checkSelf(l);
			System.Single a1;
			checkType(l,2,out a1);
			System.Object a2;
			checkType<System.Object>(l,3,out a2);
			self.Loop(a1,a2);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int ToJsonData(System.IntPtr l) {
		try {
			BTRepeat self=(BTRepeat)checkSelf(l);
			LitJson.JsonData ret=self.ToJsonData();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int ParseFrom(System.IntPtr l) {
		try {
			BTRepeat self=(BTRepeat)checkSelf(l);
			LitJson.JsonData a1;
			checkType<LitJson.JsonData>(l,2,out a1);
			self.ParseFrom(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int set_onRepeatLoop(System.IntPtr l) {
		try {
			BTRepeat self=(BTRepeat)checkSelf(l);
			System.Action<BTRepeat, System.Object> v;
			// The op code from checkDelegate decides the change: 0 replaces the handler, 1 adds to
			// it and 2 removes from it. Any other code leaves onRepeatLoop as it is but still
			// reports success.
			int op=checkDelegate(l,2,out v);
			if(op==0) self.onRepeatLoop=v;
			else if(op==1) self.onRepeatLoop+=v;
			else if(op==2) self.onRepeatLoop-=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int get_loopTime(System.IntPtr l) {
		try {
			BTRepeat self=(BTRepeat)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.loopTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int set_loopTime(System.IntPtr l) {
		try {
			BTRepeat self=(BTRepeat)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.loopTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}

[Preserve]
static public void reg(IntPtr l) {
	getTypeTable(l,"BTRepeat");
	addMember(l,Stop);
	addMember(l,Loop);
	addMember(l,ToJsonData);
	addMember(l,ParseFrom);
	// A null getter makes onRepeatLoop write-only from Lua, so handlers can be set or combined but
	// not read back.
	addMember(l,"onRepeatLoop",null,set_onRepeatLoop,true);
	addMember(l,"loopTime",get_loopTime,set_loopTime,true);
	// BTBranch is named as the parent type, so inherited members are reached through the BTBranch
	// binding rather than being added here.
	createTypeMetatable(l,constructor, typeof(BTRepeat),typeof(BTBranch));
}
}
