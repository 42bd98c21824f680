/*
 * Binds the BTTree component to Lua. Each wrapper pushes a true flag, then any result, and
 * converts exceptions with error(l,e). Loop and Load choose between C# overloads: Loop by how many
 * stack slots are filled, Load by the type in slot 2. Fields are exposed as getter and setter
 * pairs, with layer read-only. reg registers the type under MonoBehaviour with no constructor, so
 * Lua works only with existing BTTree instances.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using SLua;
using LitJson;
[Preserve]
public class Lua_BTTree : LuaObject {

[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int ToJsonData(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			// ToJsonData returns its LitJson result after the status flag, so Lua receives two
			// values.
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
			BTTree self=(BTTree)checkSelf(l);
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
static public int Loop(System.IntPtr l) {
	try {
		// The overload is picked by stack depth, and the count includes self. For example,
		// tree:Loop(ctx) fills 2 slots and calls Loop(object), while tree:Loop(0.5, ctx) fills 3
		// and calls Loop(float, object).
		int argc=LuaDLL.lua_gettop(l);
		if(argc==2){
			BTTree self=(BTTree)checkSelf(l);
			System.Object a1;
			checkType<System.Object>(l,2,out a1);
			self.Loop(a1);
			pushValue(l,true);
			return 1;
		}
		else if(argc==3){
			BTTree self=(BTTree)checkSelf(l);
			System.Single a1;
			checkType(l,2,out a1);
			System.Object a2;
			checkType<System.Object>(l,3,out a2);
			self.Loop(a1,a2);
			pushValue(l,true);
			return 1;
		}
		// Any other argument count does not throw. It returns false plus a message, which gives
		// the caller a failure result instead of raising an error.
		pushValue(l,false);
		LuaDLL.lua_pushstring(l,"No matched override function Loop to call");
		return 2;
	}
	catch(Exception e) {
		return error(l,e);
	}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int Setup(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			System.Object a1;
			checkType<System.Object>(l,2,out a1);
			System.Boolean a2;
			checkType(l,3,out a2);
			// Setup gets an arbitrary object from slot 2 and a boolean from slot 3.
			self.Setup(a1,a2);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int Load(System.IntPtr l) {
	try {
		int argc=LuaDLL.lua_gettop(l);
		// The string overload is tried before TextAsset, so a Lua string always reaches
		// Load(string). Any other type in slot 2 falls through to the false-and-message result.
		if(matchType(l,argc,2,typeof(string))){
			BTTree self=(BTTree)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			self.Load(a1);
			pushValue(l,true);
			return 1;
		}
		else if(matchType(l,argc,2,typeof(UnityEngine.TextAsset))){
			BTTree self=(BTTree)checkSelf(l);
			UnityEngine.TextAsset a1;
			checkType<UnityEngine.TextAsset>(l,2,out a1);
			self.Load(a1);
			pushValue(l,true);
			return 1;
		}
		pushValue(l,false);
		LuaDLL.lua_pushstring(l,"No matched override function Load to call");
		return 2;
	}
	catch(Exception e) {
		return error(l,e);
	}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int TryReload(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			self.TryReload();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int get__serialization(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self._serialization);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int set__serialization(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			UnityEngine.TextAsset v;
			checkType<UnityEngine.TextAsset>(l,2,out v);
			self._serialization=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int get_isRuning(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isRuning);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int set_isRuning(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			self.isRuning=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int get_root(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.root);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int set_root(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			BTBranch v;
			checkType<BTBranch>(l,2,out v);
			self.root=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int get_isValid(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isValid);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int set_isValid(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			self.isValid=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int get_layer(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.layer);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int get_status(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			pushValue(l,true);
			// The status enum crosses to Lua as its integer value, and set_status reads it back
			// with checkEnum.
			pushEnum(l,(int)self.status);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int set_status(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			BTNodeStatus v;
			checkEnum(l,2,out v);
			self.status=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int get_autoUpdate(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.autoUpdate);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
}
[MonoPInvokeCallback(typeof(LuaCSFunction))]
[Preserve]
static public int set_autoUpdate(System.IntPtr l) {
		try {
			BTTree self=(BTTree)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			self.autoUpdate=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
}

[Preserve]
static public void reg(IntPtr l) {
	getTypeTable(l,"BTTree");
	addMember(l,ToJsonData);
	addMember(l,ParseFrom);
	addMember(l,Loop);
	addMember(l,Setup);
	addMember(l,Load);
	addMember(l,TryReload);
	addMember(l,"_serialization",get__serialization,set__serialization,true);
	addMember(l,"isRuning",get_isRuning,set_isRuning,true);
	addMember(l,"root",get_root,set_root,true);
	addMember(l,"isValid",get_isValid,set_isValid,true);
	// layer has no setter, so Lua can read it but not assign it.
	addMember(l,"layer",get_layer,null,true);
	addMember(l,"status",get_status,set_status,true);
	addMember(l,"autoUpdate",get_autoUpdate,set_autoUpdate,true);
	// With a null constructor there is no Lua-side way to create a BTTree. MonoBehaviour as the
	// parent exposes the Unity component members through that binding.
	createTypeMetatable(l,null, typeof(BTTree),typeof(UnityEngine.MonoBehaviour));
}
}
