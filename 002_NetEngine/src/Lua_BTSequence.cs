/*
 * Gives Lua a BTSequence constructor and Loop wrapper, with BTBranch registered as the parent so
 * inherited members resolve there.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using SLua;
using LitJson;
[Preserve]
public class Lua_BTSequence : LuaObject {

[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int constructor(System.IntPtr l) {
		try {
			BTSequence o;
			string a1;
			checkType(l, 2, out a1);
			// The name string comes from slot 2, and the result count of 2 covers the status flag
			// plus the new BTSequence.
			o=new BTSequence(a1);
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
static public int Loop(System.IntPtr l) {
		try {
			BTSequence self=(BTSequence)checkSelf(l);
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

[Preserve]
static public void reg(IntPtr l) {
	getTypeTable(l,"BTSequence");
	addMember(l,Loop);
	createTypeMetatable(l,constructor, typeof(BTSequence),typeof(BTBranch));
}
}
