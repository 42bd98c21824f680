/*
 * Lets Lua call the static FirebaseMessaging functions Send, Subscribe and Unsubscribe. Each one
 * reads its single argument from slot 1 and pushes only a true flag on success.
 */
using System;
using Firebase.Messaging;
using SLua;
using UnityEngine.Scripting;

[PreserveAttribute]
public class Lua_Firebase_Messaging_FirebaseMessaging : LuaObject
{
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int Send_s(IntPtr l)
	{
		try
		{
			FirebaseMessage message;
			// The message is read from slot 1 as a FirebaseMessage, and any exception here or in
			// Send is handed to error.
			checkType<FirebaseMessage>(l, 1, out message);
			FirebaseMessaging.Send(message);
			pushValue(l, true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int Subscribe_s(IntPtr l)
	{
		try
		{
			string topic;
			checkType(l, 1, out topic);
			FirebaseMessaging.Subscribe(topic);
			pushValue(l, true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	public static int Unsubscribe_s(IntPtr l)
	{
		try
		{
			string topic;
			checkType(l, 1, out topic);
			FirebaseMessaging.Unsubscribe(topic);
			pushValue(l, true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l, e);
		}
	}

	[PreserveAttribute]
	public static void reg(IntPtr l)
	{
		getTypeTable(l,"Firebase.Messaging.FirebaseMessaging");
		addMember(l,Send_s);
		addMember(l,Subscribe_s);
		addMember(l,Unsubscribe_s);
		// The constructor slot is null, so Lua gets no way to create a FirebaseMessaging, only the
		// three static functions.
		createTypeMetatable(l,null, typeof(FirebaseMessaging));
	}
}
