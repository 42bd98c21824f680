/*
 * Gives Lua scripts access to BTNode through SLua. Lua can construct a node, step it with Loop,
 * get its OnRun enumerator, convert it to and from JSON, and build a node from JSON with the
 * static Parse_s. Lua can also get or set tag, isRuning, status and isValid, and read typeName.
 * Instance callbacks take the node from stack index 1, and Parse_s reads its JSON argument from
 * index 1 because it has no self. Every success path pushes true before any result, and exceptions
 * are returned to Lua as errors. reg links BTNode to TreeDesign.TreeNode as its parent type.
 */
using System;
using System.Collections;

using SLua;
using LitJson;

[UnityEngine.Scripting.Preserve]
public class Lua_BTNode : LuaObject
{
	//====================================================================================
	//[.ctor]
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int constructor(IntPtr l)
	{
		try
		{
			// The argument count selects the constructor, and it includes the type table at index
			// 1. A call with no arguments gives argc 1, and a call with one name gives argc 2.
			int argc = LuaDLL.lua_gettop(l);
			BTNode node;
			if (argc == 1)
			{
				// With no name given, the parameterless BTNode constructor is used.
				node = new BTNode();
				pushValue(l, true);
				pushValue(l, (object)node);
				return 2;
			}
			if (argc == 2)
			{
				string name;
				checkType(l, 2, out name);
				node = new BTNode(name);
				pushValue(l, true);
				pushValue(l, (object)node);
				return 2;
			}
			// Any other argument count, such as two extra values giving argc 3, matches no
			// overload and is reported to Lua as an error.
			return error(l, "New object failed.");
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
	public static int Loop(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			float dt;
			// The frame delta is read from index 2 and the extra argument from index 3. That
			// argument is accepted as a plain object, so any Lua value is passed through to Loop.
			checkType(l, 2, out dt);
			object arg;
			checkType<object>(l, 3, out arg);
			node.Loop(dt, arg);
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
	public static int OnRun(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			object arg;
			checkType<object>(l, 2, out arg);
			// The enumerator is only created and returned to Lua; nothing here advances it.
			IEnumerator routine = node.OnRun(arg);
			pushValue(l, true);
			pushValue(l, (object)routine);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	//====================================================================================
	//[ToJsonData]
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int ToJsonData(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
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
			var node = (BTNode)checkSelf(l);
			JsonData jsonObject;
			checkType<JsonData>(l, 2, out jsonObject);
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
	public static int Parse_s(IntPtr l)
	{
		try
		{
			JsonData jsonObject;
			// Static function: there is no self, so the JSON object is the first stack argument.
			checkType<JsonData>(l, 1, out jsonObject);
			// Builds a new node from the JSON and returns it, instead of filling an existing node
			// as ParseFrom does.
			BTNode node = BTNode.Parse(jsonObject);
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
	//[Properties]
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int get_tag(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			pushValue(l, true);
			pushValue(l, node.tag);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int set_tag(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			string value;
			checkType(l, 2, out value);
			node.tag = value;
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
	public static int get_isRuning(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			pushValue(l, true);
			pushValue(l, node.isRuning);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int set_isRuning(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			bool value;
			checkType(l, 2, out value);
			// Sets the running flag straight from Lua, with no check against the node's current
			// status.
			node.isRuning = value;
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
	public static int get_status(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			pushValue(l, true);
			// status is pushed as its integer value, so Lua sees a number and not the enum name.
			pushEnum(l, (int)node.status);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int set_status(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			BTNodeStatus value;
			// checkEnum turns the Lua value at index 2 back into a BTNodeStatus before it is
			// assigned.
			checkEnum<BTNodeStatus>(l, 2, out value);
			node.status = value;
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
	public static int get_isValid(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			pushValue(l, true);
			pushValue(l, node.isValid);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int set_isValid(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			bool value;
			checkType(l, 2, out value);
			node.isValid = value;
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
	public static int get_typeName(IntPtr l)
	{
		try
		{
			var node = (BTNode)checkSelf(l);
			pushValue(l, true);
			pushValue(l, node.typeName);
			return 2;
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
		getTypeTable(l, "BTNode");
		addMember(l, (LuaCSFunction)Loop);
		addMember(l, (LuaCSFunction)OnRun);
		addMember(l, (LuaCSFunction)ToJsonData);
		addMember(l, (LuaCSFunction)ParseFrom);
		addMember(l, (LuaCSFunction)Parse_s);
		addMember(l, "tag", get_tag, set_tag, true);
		addMember(l, "isRuning", get_isRuning, set_isRuning, true);
		addMember(l, "status", get_status, set_status, true);
		addMember(l, "isValid", get_isValid, set_isValid, true);
		// A null setter makes typeName read-only from Lua.
		addMember(l, "typeName", get_typeName, (LuaCSFunction)null, true);
		// Runs last, after every member is registered, and makes TreeDesign.TreeNode the parent
		// type.
		createTypeMetatable(l, constructor, typeof(BTNode), typeof(TreeDesign.TreeNode));
	}
}
