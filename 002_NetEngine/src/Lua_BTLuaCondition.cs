/*
 * Binds BTLuaCondition for Lua scripts through SLua, with BTCondition as its parent type. Lua can
 * construct a condition by name, convert it to and from LitJson JsonData, and read or write
 * funcName. Every callback pulls its object from stack index 1 with checkSelf and pushes true
 * before any result. Any exception is caught and handed back to Lua through error.
 */
using System;

using SLua;
using LitJson;

[UnityEngine.Scripting.Preserve]
public class Lua_BTLuaCondition : LuaObject
{
	//====================================================================================
	//[.ctor]
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int constructor(IntPtr l)
	{
		try
		{
			string name;
			// Argument 1 is the type table used for the call, so the name comes second; a value of
			// the wrong type makes checkType throw into the catch.
			checkType(l, 2, out name);
			var node = new BTLuaCondition(name);
			pushValue(l, true);
			pushValue(l, (object)node);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	//====================================================================================
	//[Functions]
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int ToJsonData(IntPtr l)
	{
		try
		{
			var node = (BTLuaCondition)checkSelf(l);
			// The JsonData comes from the node itself; the wrapper only pushes it back as an
			// object after the success flag.
			JsonData jsonObject = node.ToJsonData();
			pushValue(l, true);
			pushValue(l, (object)jsonObject);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int ParseFrom(IntPtr l)
	{
		try
		{
			var node = (BTLuaCondition)checkSelf(l);
			JsonData jsonObject;
			checkType<JsonData>(l, 2, out jsonObject);
			// A parse failure thrown here skips the success push, and the catch reports it as a
			// Lua error.
			node.ParseFrom(jsonObject);
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int get_funcName(IntPtr l)
	{
		try
		{
			var node = (BTLuaCondition)checkSelf(l);
			pushValue(l, true);
			// Pushes the flag first, then the current name, giving the caller two results.
			pushValue(l, node.funcName);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int set_funcName(IntPtr l)
	{
		try
		{
			var node = (BTLuaCondition)checkSelf(l);
			string funcName;
			checkType(l, 2, out funcName);
			node.funcName = funcName;
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	//====================================================================================
	//[Register]
	[UnityEngine.Scripting.Preserve]
	public static void reg(IntPtr l)
	{
		getTypeTable(l, "BTLuaCondition");
		addMember(l, (LuaCSFunction)ToJsonData);
		addMember(l, (LuaCSFunction)ParseFrom);
		// With the instance flag set, funcName is read and written on each condition object, not
		// on the type.
		addMember(l, "funcName", get_funcName, set_funcName, true);
		// Closes the registration that getTypeTable began, so every addMember call has to come
		// before it.
		createTypeMetatable(l, constructor, typeof(BTLuaCondition), typeof(BTCondition));
	}
}
