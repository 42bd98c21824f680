/*
 * Lets script code attach and detach handlers on Firebase Messaging's static token and message
 * events through paired add and remove methods. It also keeps status flags for an asynchronous
 * Firebase dependency check.
 */
using UnityEngine;
using System;
using Firebase;
using Firebase.Messaging;
using SLua;


/// <summary>
/// The SLua attribute marks the class for Lua binding generation, so Lua scripts can reach these
/// static members.
/// </summary>
[CustomLuaClass]
public class FirebaseHelper {
	// When true, the Google Play services dependencies are being checked.
	static bool _dependenceChecking = false;
	static bool _avaliable = false;
	static private void InitializeAsync(){
		try{
			
			_dependenceChecking = true;
			FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
				_dependenceChecking = false;
				var dependencyResult = task.Result;
				if (dependencyResult == DependencyStatus.Available) {
					_avaliable = true;
				} else {
					_avaliable = false;
					// This should almost never happen, but is provided as an example of
					// informing the developer of this.
					UnityEngine.Debug.LogError(string.Format(
						"Could not resolve all Firebase dependencies: {0}", dependencyResult));
				}
			});
		}catch(Exception e){
			_dependenceChecking = false;
			UnityEngine.Debug.LogException(e);
		}
	}
	static public bool avaliable{
		get{
			return true;
		}
	}
	static public bool dependenceChecking{
		get{
			return false;
		}
	}
	/// <summary>
	/// The event is static, so a handler stays attached, and keeps its target object alive, until
	/// RemoveTokenReceived is called with an equal delegate.
	/// </summary>
	static public void AddTokenReceived(EventHandler<TokenReceivedEventArgs> handler){
		FirebaseMessaging.TokenReceived+=handler;
	}
	static public void RemoveTokenReceived(EventHandler<TokenReceivedEventArgs> handler){
		FirebaseMessaging.TokenReceived-=handler;
	}

	/// <summary>
	/// MessageReceived follows the same pairing rule: pass RemoveMessageReceived the same delegate
	/// that was added here.
	/// </summary>
	static public void AddMessageReceived(EventHandler<MessageReceivedEventArgs> handler){
		FirebaseMessaging.MessageReceived+=handler;
	}
	static public void RemoveMessageReceived(EventHandler<MessageReceivedEventArgs> handler){
		FirebaseMessaging.MessageReceived-=handler;
	}
}
