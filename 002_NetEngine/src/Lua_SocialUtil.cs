/*
 * Exposes the static SocialUtil social-platform calls to Lua scripts through SLua. Each callback
 * reads its arguments by stack position, calls the matching SocialUtil member and pushes a leading
 * true as a success flag before any result. Exceptions are caught and passed to error. reg must
 * run to build the Lua "SocialUtil" table: it registers the methods and two read-only properties,
 * then attaches the constructor through createTypeMetatable.
 */
using System;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_SocialUtil : SLua.LuaObject
{
	
	/// <summary>
	/// Creates a SocialUtil with no arguments and never reads the Lua stack, so anything the caller
	/// passes is ignored.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int constructor(IntPtr l)
	{
		try
		{
			SocialUtil o;
			o=new SocialUtil();
			// The true pushed first is the success flag, and the returned count includes it: flag
			// plus new object gives 2.
			pushValue(l,true);
			pushValue(l,o);
			return 2;
		}
		catch(Exception e)
		{
			// Any exception is turned into a Lua-side failure by error, and its return value
			// becomes the result count.
			return error(l,e);
		}

	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Authenticate_s(IntPtr l)
	{
		try
		{
#region argument check
			System.Action<bool> a1;
			// Slot 1 must hold something checkDelegate can turn into an Action<bool>, which goes
			// straight to SocialUtil.Authenticate.
			checkDelegate(l,1,out a1);


#endregion

			SocialUtil.Authenticate(a1);

			pushValue(l, true);
			// Only the flag goes back to Lua, because nothing from the call is pushed.
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int ShowLeaderboard_s(IntPtr l)
	{
		try
		{
#region argument check
			string a1;
			checkType(l,1,out a1);


#endregion

			SocialUtil.ShowLeaderboard(a1);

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
	static public int ShowAchievements_s(IntPtr l)
	{
		try
		{
			SocialUtil.ShowAchievements();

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
	static public int ReportScore_s(IntPtr l)
	{
		try
		{
#region argument check
			long a1;
			// Arguments are fixed by position: a long in slot 1, a string in slot 2 and the
			// Action<bool> in slot 3.
			checkType(l,1,out a1);
			string a2;
			checkType(l,2,out a2);
			System.Action<bool> a3;
			checkDelegate(l,3,out a3);


#endregion

			SocialUtil.ReportScore(a1,a2,a3);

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
	static public int ReportProgress_s(IntPtr l)
	{
		try
		{
#region argument check
			string a1;
			checkType(l,1,out a1);
			float a2;
			// Here the float is in slot 2, between the string in slot 1 and the callback in slot
			// 3.
			checkType(l,2,out a2);
			System.Action<bool> a3;
			checkDelegate(l,3,out a3);


#endregion

			SocialUtil.ReportProgress(a1,a2,a3);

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
	static public int UnlockAchievement_s(IntPtr l)
	{
		try
		{
#region argument check
			string a1;
			checkType(l,1,out a1);
			System.Action<bool> a2;
			checkDelegate(l,2,out a2);


#endregion

			SocialUtil.UnlockAchievement(a1,a2);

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
	static public int get_authenticated(IntPtr l)
	{
		try
		{
			pushValue(l,true);
		    // Both getters read static SocialUtil members, so unlike instance bindings they never
		    // call checkSelf.
		    pushValue(l,SocialUtil.authenticated);
            return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_localUser(IntPtr l)
	{
		try
		{
			pushValue(l,true);
		    pushValue(l,SocialUtil.localUser);
            return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l)
	{
		getTypeTable(l,"SocialUtil");
		addMember(l,Authenticate_s);
		addMember(l,ShowLeaderboard_s);
		addMember(l,ShowAchievements_s);
		addMember(l,ReportScore_s);
		addMember(l,ReportProgress_s);
		addMember(l,UnlockAchievement_s);
		// With null as the setter, Lua can read authenticated and localUser but cannot assign
		// them.
		addMember(l,"authenticated",get_authenticated,null,false);
		addMember(l,"localUser",get_localUser,null,false);
		// This call completes the type and hooks up constructor, so calling SocialUtil from Lua
		// runs the constructor above.
		createTypeMetatable(l,constructor, typeof(SocialUtil));
	}
}
