/*
 * Exposes FirebaseHelper to Lua scripts through SLua. reg builds the "FirebaseHelper" type table,
 * adds four static functions for attaching and detaching token-received and message-received
 * handlers plus two read-only properties, then creates the metatable with constructor as the
 * creator. Every wrapper pushes true before any result and returns how many values it pushed,
 * while exceptions are handed to error instead.
 */
using System;
using SLua;
using UnityEngine.Scripting;

[PreserveAttribute]
public class Lua_FirebaseHelper : LuaObject
{
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int constructor(IntPtr l)
	{
		try
		{
			FirebaseHelper o;
			o=new FirebaseHelper();
			// A true status flag goes first, then the new object, so Lua receives 2 values.
			pushValue(l,true);
			pushValue(l,(object)o);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int AddTokenReceived_s(IntPtr l)
	{
		try
		{
			EventHandler<Firebase.Messaging.TokenReceivedEventArgs> a1;
			// Slot 1 holds the Lua handler, and checkDelegate turns it into the EventHandler that
			// FirebaseHelper receives.
			checkDelegate(l,1,out a1);
			FirebaseHelper.AddTokenReceived(a1);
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
	public static int RemoveTokenReceived_s(IntPtr l)
	{
		try
		{
			EventHandler<Firebase.Messaging.TokenReceivedEventArgs> a1;
			checkDelegate(l,1,out a1);
			// Only the status flag is pushed, so Lua gets a single value back.
			FirebaseHelper.RemoveTokenReceived(a1);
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
	public static int AddMessageReceived_s(IntPtr l)
	{
		try
		{
			EventHandler<Firebase.Messaging.MessageReceivedEventArgs> a1;
			checkDelegate(l,1,out a1);
			FirebaseHelper.AddMessageReceived(a1);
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
	public static int RemoveMessageReceived_s(IntPtr l)
	{
		try
		{
			EventHandler<Firebase.Messaging.MessageReceivedEventArgs> a1;
			checkDelegate(l,1,out a1);
			FirebaseHelper.RemoveMessageReceived(a1);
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
	public static int get_avaliable(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			pushValue(l,FirebaseHelper.avaliable);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int get_dependenceChecking(IntPtr l)
	{
		try
		{
			pushValue(l,true);
			pushValue(l,FirebaseHelper.dependenceChecking);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[PreserveAttribute]
	public static void reg(IntPtr l)
	{
		getTypeTable(l,"FirebaseHelper");
		addMember(l,AddTokenReceived_s);
		addMember(l,RemoveTokenReceived_s);
		addMember(l,AddMessageReceived_s);
		addMember(l,RemoveMessageReceived_s);
		// A null setter registers no write function, so avaliable and dependenceChecking can only
		// be read from Lua.
		addMember(l,"avaliable",get_avaliable,null,false);
		addMember(l,"dependenceChecking",get_dependenceChecking,null,false);
		// This runs after the members are added to the table that getTypeTable opened, and it
		// registers constructor as the way to create instances from Lua.
		createTypeMetatable(l,constructor, typeof(FirebaseHelper));
	}
}
