/*
 * Binds GameBuildSetting's static build fields to Lua. reg adds Instance plus eight fields to the
 * "GameBuildSetting" table. mode, development, connectProfiler, appVersion, channel and
 * forceUpdate get both a getter and a setter, while Instance, versionCode and appShortVersion are
 * read-only because their setter is null. Getters push true and then the value and return 2, while
 * setters push only true and return 1.
 */
using System;
using SLua;
using UnityEngine.Scripting;

[PreserveAttribute]
public class Lua_GameBuildSetting : LuaObject
{
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int constructor(IntPtr l)
	{
		try
		{
			GameBuildSetting o;
			o=new GameBuildSetting();
			pushValue(l,true);
			// The instance is pushed as UnityEngine.Object, matching the ScriptableObject base
			// that reg hands to createTypeMetatable.
			pushValue(l,(UnityEngine.Object)o);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_Instance(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			// Instance is read from GameBuildSetting on each access and pushed with the same
			// UnityEngine.Object cast as the constructor uses.
			pushValue(l,(UnityEngine.Object)GameBuildSetting.Instance);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_mode(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			pushValue(l,GameBuildSetting.mode);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int set_mode(IntPtr l)
	{
		try
		{
			string v;
			// Setters read the new value from slot 2 and leave slot 1 unread, since the fields
			// they assign are static.
			checkType(l,2,out v);
			GameBuildSetting.mode=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_development(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			pushValue(l,GameBuildSetting.development);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int set_development(IntPtr l)
	{
		try
		{
			bool v;
			// The Lua value must convert to bool, and if that conversion throws, the assignment
			// below is skipped and the exception goes to error.
			checkType(l,2,out v);
			GameBuildSetting.development=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_connectProfiler(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			pushValue(l,GameBuildSetting.connectProfiler);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int set_connectProfiler(IntPtr l)
	{
		try
		{
			bool v;
			checkType(l,2,out v);
			GameBuildSetting.connectProfiler=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_appVersion(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			pushValue(l,GameBuildSetting.appVersion);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int set_appVersion(IntPtr l)
	{
		try
		{
			string v;
			checkType(l,2,out v);
			// Lua can replace appVersion, while versionCode and appShortVersion below expose
			// getters only.
			GameBuildSetting.appVersion=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_versionCode(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			pushValue(l,GameBuildSetting.versionCode);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_appShortVersion(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			pushValue(l,GameBuildSetting.appShortVersion);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_channel(IntPtr l)
	{
		try
		{
			// channel is a string field that Lua can both read and write, and set_channel below
			// follows the same pattern as set_mode.
			pushValue(l,true);
			pushValue(l,GameBuildSetting.channel);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int set_channel(IntPtr l)
	{
		try
		{
			string v;
			checkType(l,2,out v);
			GameBuildSetting.channel=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_forceUpdate(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			pushValue(l,GameBuildSetting.forceUpdate);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int set_forceUpdate(IntPtr l)
	{
		try
		{
			bool v;
			checkType(l,2,out v);
			// Like every setter here, it returns only the flag, so Lua sees one value and not the
			// assigned one.
			GameBuildSetting.forceUpdate=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[PreserveAttribute]
	public static void reg(IntPtr l)
	{
		getTypeTable(l,"GameBuildSetting");
		addMember(l,"Instance",get_Instance,null,false);
		addMember(l,"mode",get_mode,set_mode,false);
		addMember(l,"development",get_development,set_development,false);
		addMember(l,"connectProfiler",get_connectProfiler,set_connectProfiler,false);
		addMember(l,"appVersion",get_appVersion,set_appVersion,false);
		addMember(l,"versionCode",get_versionCode,null,false);
		addMember(l,"appShortVersion",get_appShortVersion,null,false);
		addMember(l,"channel",get_channel,set_channel,false);
		addMember(l,"forceUpdate",get_forceUpdate,set_forceUpdate,false);
		// The last argument passes UnityEngine.ScriptableObject as the parent type of the
		// metatable.
		createTypeMetatable(l,constructor, typeof(GameBuildSetting),typeof(UnityEngine.ScriptableObject));
	}
}
