/*
 * Makes BTLuaRepeat usable from Lua through SLua, with BTRepeat registered as its parent type. The
 * functions cover named construction, LitJson round-tripping and access to funcName. Each one
 * follows the same stack protocol: read self and arguments, call into BTLuaRepeat, push true and
 * then any result, and return how many values were pushed. Exceptions become Lua errors.
 */
using System;

using SLua;
using LitJson;

[UnityEngine.Scripting.Preserve]
public class Lua_BTLuaRepeat : LuaObject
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
			// Skips index 1, the type table the call came through, and reads the node name from
			// index 2.
			checkType(l, 2, out name);
			var node = new BTLuaRepeat(name);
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
			var node = (BTLuaRepeat)checkSelf(l);
			// ToJsonData is called on the checked node, and its result goes back to Lua as a
			// userdata object.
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
			var node = (BTLuaRepeat)checkSelf(l);
			JsonData jsonObject;
			checkType<JsonData>(l, 2, out jsonObject);
			node.ParseFrom(jsonObject);
			pushValue(l, true);
			// One result, the success flag, because the node itself is updated by ParseFrom.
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
			var node = (BTLuaRepeat)checkSelf(l);
			pushValue(l, true);
			// A two-value return: the success flag followed by funcName.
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
			var node = (BTLuaRepeat)checkSelf(l);
			string funcName;
			checkType(l, 2, out funcName);
			// Assigns whatever string index 2 held, after checkType has accepted it.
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
		getTypeTable(l, "BTLuaRepeat");
		addMember(l, (LuaCSFunction)ToJsonData);
		addMember(l, (LuaCSFunction)ParseFrom);
		// The getter and setter pair registers funcName as a read-write instance property.
		addMember(l, "funcName", get_funcName, set_funcName, true);
		// Gives BTRepeat as the parent type and attaches the constructor, after every member is in
		// the table.
		createTypeMetatable(l, constructor, typeof(BTLuaRepeat), typeof(BTRepeat));
	}
}
