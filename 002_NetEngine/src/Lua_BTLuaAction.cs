/*
 * Exposes BTLuaAction to Lua through SLua. reg builds the Lua type table with JSON conversion, a
 * funcName property and a constructor, and makes BTAction the parent type. Each callback reads its
 * object and arguments from the Lua stack, calls the matching BTLuaAction member, then pushes true
 * and any result. A thrown exception is turned into a Lua error by error instead.
 */
using System;

using SLua;
using LitJson;

[UnityEngine.Scripting.Preserve]
public class Lua_BTLuaAction : LuaObject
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
			// Index 1 holds the type table the constructor was called through, so the node name is
			// read from index 2.
			checkType(l, 2, out name);
			var node = new BTLuaAction(name);
			pushValue(l, true);
			pushValue(l, (object)node);
			// The return value is the number of Lua results pushed: the success flag and the new
			// node.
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
			var node = (BTLuaAction)checkSelf(l);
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
			var node = (BTLuaAction)checkSelf(l);
			JsonData jsonObject;
			// The JSON argument sits at index 2 because index 1 is the node that checkSelf has
			// already read.
			checkType<JsonData>(l, 2, out jsonObject);
			node.ParseFrom(jsonObject);
			pushValue(l, true);
			// Only the success flag is returned, because ParseFrom changes the node in place.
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
			var node = (BTLuaAction)checkSelf(l);
			pushValue(l, true);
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
			var node = (BTLuaAction)checkSelf(l);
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
		getTypeTable(l, "BTLuaAction");
		addMember(l, (LuaCSFunction)ToJsonData);
		addMember(l, (LuaCSFunction)ParseFrom);
		// The trailing true makes funcName an instance property, so Lua reads it through
		// get_funcName and assigns it through set_funcName.
		addMember(l, "funcName", get_funcName, set_funcName, true);
		// Runs after the members are added to the table that getTypeTable opened, and gives
		// BTAction as the parent type.
		createTypeMetatable(l, constructor, typeof(BTLuaAction), typeof(BTAction));
	}
}
