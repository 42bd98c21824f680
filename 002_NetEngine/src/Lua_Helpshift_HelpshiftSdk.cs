/*
 * Exposes the Helpshift.HelpshiftSdk class to Lua scripts through SLua. Each static method is a
 * Lua-callable C function: it reads its arguments from the Lua stack, calls the matching SDK
 * method, and pushes results back. Every wrapper leads its results with a boolean true on success
 * and returns the count of values it pushed. Overloaded wrappers that match no argument count push
 * false and a message instead, and exceptions are handed to error. Instance wrappers read their
 * target from stack slot 1 through checkSelf, while getInstance_s and the get_ constant readers
 * need no instance. reg builds the Lua type table that makes all of these reachable.
 */
using System;
using SLua;
using System.Collections.Generic;
/// <summary>
/// The Preserve attribute keeps Unity's managed code stripping from removing this class and its
/// members, since no C# code calls them directly; they are reached only through the Lua
/// registration in reg.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_Helpshift_HelpshiftSdk : LuaObject {

	/// <summary>
	/// MonoPInvokeCallback marks the method as a callback that native code can invoke through a
	/// function pointer, which ahead-of-time compiled builds need because the Lua runtime calls
	/// these wrappers from native code.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int install(IntPtr l) {
		try {
			// lua_gettop gives the stack height at entry, which is the instance plus every
			// explicit argument.
			int argc = LuaDLL.lua_gettop(l);
			// Only the instance is present, so the parameterless install is called.
			if(argc == 1){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				obj.install();
				pushValue(l,true);
				return 1;
			}
			else if(argc == 4){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				System.String a2;
				checkType(l,3,out a2);
				System.String a3;
				checkType(l,4,out a3);
				obj.install(a1,a2,a3);
				pushValue(l,true);
				return 1;
			}
			else if(argc == 5){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				System.String a2;
				checkType(l,3,out a2);
				System.String a3;
				checkType(l,4,out a3);
				System.Collections.Generic.Dictionary<System.String,System.Object> a4;
				checkType(l,5,out a4);
				obj.install(a1,a2,a3,a4);
				pushValue(l,true);
				return 1;
			}
			// Reached for argc 0, 2, 3 or 6 and above. Lua gets false and a message as two values
			// rather than an error being raised.
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function install to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int requestUnreadMessagesCount(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.Boolean a1;
				checkType(l,2,out a1);
				obj.requestUnreadMessagesCount(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int login(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				Helpshift.HelpshiftUser a1;
				checkType(l,2,out a1);
				obj.login(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int clearAnonymousUser(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				obj.clearAnonymousUser();
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int logout(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				obj.logout();
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int registerDeviceToken(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				obj.registerDeviceToken(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int leaveBreadCrumb(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				obj.leaveBreadCrumb(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int clearBreadCrumbs(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				obj.clearBreadCrumbs();
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showConversation(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if(argc == 1){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				obj.showConversation();
				pushValue(l,true);
				return 1;
			}
			else if(argc == 2){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.Collections.Generic.Dictionary<System.String,System.Object> a1;
				checkType(l,2,out a1);
				obj.showConversation(a1);
				pushValue(l,true);
				return 1;
			}
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function showConversation to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showConversationWithMeta(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.Collections.Generic.Dictionary<System.String,System.Object> a1;
				checkType(l,2,out a1);
				obj.showConversationWithMeta(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showFAQSection(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if(argc == 2){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				obj.showFAQSection(a1);
				pushValue(l,true);
				return 1;
			}
			else if(argc == 3){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				System.Collections.Generic.Dictionary<System.String,System.Object> a2;
				checkType(l,3,out a2);
				obj.showFAQSection(a1,a2);
				pushValue(l,true);
				return 1;
			}
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function showFAQSection to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showFAQSectionWithMeta(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				System.Collections.Generic.Dictionary<System.String,System.Object> a2;
				checkType(l,3,out a2);
				obj.showFAQSectionWithMeta(a1,a2);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showSingleFAQ(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if(argc == 2){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				obj.showSingleFAQ(a1);
				pushValue(l,true);
				return 1;
			}
			else if(argc == 3){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				System.Collections.Generic.Dictionary<System.String,System.Object> a2;
				checkType(l,3,out a2);
				obj.showSingleFAQ(a1,a2);
				pushValue(l,true);
				return 1;
			}
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function showSingleFAQ to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showSingleFAQWithMeta(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				System.Collections.Generic.Dictionary<System.String,System.Object> a2;
				checkType(l,3,out a2);
				obj.showSingleFAQWithMeta(a1,a2);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showFAQs(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if(argc == 1){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				obj.showFAQs();
				pushValue(l,true);
				return 1;
			}
			else if(argc == 2){
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.Collections.Generic.Dictionary<System.String,System.Object> a1;
				checkType(l,2,out a1);
				obj.showFAQs(a1);
				pushValue(l,true);
				return 1;
			}
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function showFAQs to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showFAQsWithMeta(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.Collections.Generic.Dictionary<System.String,System.Object> a1;
				checkType(l,2,out a1);
				obj.showFAQsWithMeta(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int updateMetaData(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.Collections.Generic.Dictionary<System.String,System.Object> a1;
				checkType(l,2,out a1);
				obj.updateMetaData(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int handlePushNotification(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.Collections.Generic.Dictionary<System.String,System.Object> a1;
				checkType(l,2,out a1);
				obj.handlePushNotification(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showAlertToRateAppWithURL(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				obj.showAlertToRateAppWithURL(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int setSDKLanguage(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				obj.setSDKLanguage(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int registerForPush(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				obj.registerForPush(a1);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int showDynamicForm(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				System.Collections.Generic.Dictionary<System.String,System.Object>[] a2;
				checkArray(l,3,out a2);
				obj.showDynamicForm(a1,a2);
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int onApplicationQuit(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				obj.onApplicationQuit();
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int checkIfConversationActive(IntPtr l) {
		try {
				Helpshift.HelpshiftSdk obj = (Helpshift.HelpshiftSdk)checkSelf(l);
				obj.checkIfConversationActive();
				pushValue(l,true);
				return 1;
			}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int getInstance_s(IntPtr l) {
		try {
			
			var ret=Helpshift.HelpshiftSdk.getInstance();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HS_RATE_ALERT_CLOSE(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"HS_RATE_ALERT_CLOSE");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HS_RATE_ALERT_FEEDBACK(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"HS_RATE_ALERT_FEEDBACK");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HS_RATE_ALERT_SUCCESS(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"HS_RATE_ALERT_SUCCESS");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HS_RATE_ALERT_FAIL(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"HS_RATE_ALERT_FAIL");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HSTAGSKEY(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"hs-tags");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HSCUSTOMMETADATAKEY(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"hs-custom-metadata");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HSCUSTOMISSUEFIELDKEY(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"hs-custom-issue-field");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HSTAGSMATCHINGKEY(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"withTagsMatching");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_CONTACT_US_ALWAYS(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"always");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_CONTACT_US_NEVER(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"never");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_CONTACT_US_AFTER_VIEWING_FAQS(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"after_viewing_faqs");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_CONTACT_US_AFTER_MARKING_ANSWER_UNHELPFUL(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"after_marking_answer_unhelpful");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HSUserAcceptedTheSolution(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"User accepted the solution");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HSUserRejectedTheSolution(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"User rejected the solution");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HSUserSentScreenShot(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"User sent a screenshot");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HSUserReviewedTheApp(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"User reviewed the app");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowTypeDefault(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"defaultFlow");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowTypeConversation(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"conversationFlow");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowTypeFaqs(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"faqsFlow");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowTypeFaqSection(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"faqSectionFlow");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowTypeSingleFaq(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"singleFaqFlow");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowTypeNested(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"dynamicFormFlow");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsCustomContactUsFlows(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"customContactUsFlows");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowType(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"type");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowConfig(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"config");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowData(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"data");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_HsFlowTitle(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,"title");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	/// <summary>
	/// Builds the Lua-side type for Helpshift.HelpshiftSdk. The order matters: the type table is
	/// opened first, every member is added to it, and the metatable is created last from what has
	/// been added.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		// Must come before any addMember call, because those calls add to the table this opens.
		getTypeTable(l,"Helpshift.HelpshiftSdk");
		// This overload registers a wrapper by its delegate alone, without an explicit name.
		// Instance wrappers and getInstance_s are listed the same way, and a wrapper left out of
		// this list cannot be called from Lua.
		addMember(l,install);
		addMember(l,requestUnreadMessagesCount);
		addMember(l,login);
		addMember(l,clearAnonymousUser);
		addMember(l,logout);
		addMember(l,registerDeviceToken);
		addMember(l,leaveBreadCrumb);
		addMember(l,clearBreadCrumbs);
		addMember(l,showConversation);
		addMember(l,showConversationWithMeta);
		addMember(l,showFAQSection);
		addMember(l,showFAQSectionWithMeta);
		addMember(l,showSingleFAQ);
		addMember(l,showSingleFAQWithMeta);
		addMember(l,showFAQs);
		addMember(l,showFAQsWithMeta);
		addMember(l,updateMetaData);
		addMember(l,handlePushNotification);
		addMember(l,showAlertToRateAppWithURL);
		addMember(l,setSDKLanguage);
		addMember(l,registerForPush);
		addMember(l,showDynamicForm);
		addMember(l,onApplicationQuit);
		addMember(l,checkIfConversationActive);
		addMember(l,getInstance_s);
		// Named registrations pass a getter and null for the setter, so each constant is readable
		// under its Lua name and has no C# setter to accept assignment.
		addMember(l,"HS_RATE_ALERT_CLOSE",get_HS_RATE_ALERT_CLOSE,null,false);
		addMember(l,"HS_RATE_ALERT_FEEDBACK",get_HS_RATE_ALERT_FEEDBACK,null,false);
		addMember(l,"HS_RATE_ALERT_SUCCESS",get_HS_RATE_ALERT_SUCCESS,null,false);
		addMember(l,"HS_RATE_ALERT_FAIL",get_HS_RATE_ALERT_FAIL,null,false);
		addMember(l,"HSTAGSKEY",get_HSTAGSKEY,null,false);
		addMember(l,"HSCUSTOMMETADATAKEY",get_HSCUSTOMMETADATAKEY,null,false);
		addMember(l,"HSCUSTOMISSUEFIELDKEY",get_HSCUSTOMISSUEFIELDKEY,null,false);
		addMember(l,"HSTAGSMATCHINGKEY",get_HSTAGSMATCHINGKEY,null,false);
		addMember(l,"CONTACT_US_ALWAYS",get_CONTACT_US_ALWAYS,null,false);
		addMember(l,"CONTACT_US_NEVER",get_CONTACT_US_NEVER,null,false);
		addMember(l,"CONTACT_US_AFTER_VIEWING_FAQS",get_CONTACT_US_AFTER_VIEWING_FAQS,null,false);
		addMember(l,"CONTACT_US_AFTER_MARKING_ANSWER_UNHELPFUL",get_CONTACT_US_AFTER_MARKING_ANSWER_UNHELPFUL,null,false);
		addMember(l,"HSUserAcceptedTheSolution",get_HSUserAcceptedTheSolution,null,false);
		addMember(l,"HSUserRejectedTheSolution",get_HSUserRejectedTheSolution,null,false);
		addMember(l,"HSUserSentScreenShot",get_HSUserSentScreenShot,null,false);
		addMember(l,"HSUserReviewedTheApp",get_HSUserReviewedTheApp,null,false);
		addMember(l,"HsFlowTypeDefault",get_HsFlowTypeDefault,null,false);
		addMember(l,"HsFlowTypeConversation",get_HsFlowTypeConversation,null,false);
		addMember(l,"HsFlowTypeFaqs",get_HsFlowTypeFaqs,null,false);
		addMember(l,"HsFlowTypeFaqSection",get_HsFlowTypeFaqSection,null,false);
		addMember(l,"HsFlowTypeSingleFaq",get_HsFlowTypeSingleFaq,null,false);
		addMember(l,"HsFlowTypeNested",get_HsFlowTypeNested,null,false);
		addMember(l,"HsCustomContactUsFlows",get_HsCustomContactUsFlows,null,false);
		addMember(l,"HsFlowType",get_HsFlowType,null,false);
		addMember(l,"HsFlowConfig",get_HsFlowConfig,null,false);
		addMember(l,"HsFlowData",get_HsFlowData,null,false);
		addMember(l,"HsFlowTitle",get_HsFlowTitle,null,false);
		// Closes registration by creating the metatable for the type, with null where a
		// constructor function would go, so no constructor is registered here.
		createTypeMetatable(l,null, typeof(Helpshift.HelpshiftSdk));
	}
}
