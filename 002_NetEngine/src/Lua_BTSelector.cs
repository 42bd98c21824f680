/*
 * Binds BTSelector for Lua with a string-taking constructor and its own Loop, using the usual
 * true-flag-then-results stack convention. Every other member comes from the BTBranch parent named
 * in reg.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using SLua;
using LitJson;
[Preserve]
public class Lua_BTSelector : LuaObject {

[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int constructor(System.IntPtr l) {
		try {
			BTSelector o;
			string a1;
			checkType(l, 2, out a1);
			o=new BTSelector(a1);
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
			BTSelector self=(BTSelector)checkSelf(l);
			System.Single a1;
			checkType(l,2,out a1);
			System.Object a2;
			checkType<System.Object>(l,3,out a2);
			// Loop takes a float from slot 2 and any Lua value from slot 3 as object, and returns
			// only the status flag.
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
	getTypeTable(l,"BTSelector");
	addMember(l,Loop);
	createTypeMetatable(l,constructor, typeof(BTSelector),typeof(BTBranch));
}
}
