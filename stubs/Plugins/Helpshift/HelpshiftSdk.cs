// Stand-in for the Helpshift help-desk SDK (Helpshift.HelpshiftSdk, HelpshiftUser) with the members
// the Lua wrapper binds: a plain stand-in that keeps every call it was sent, in order.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftUser
    {
        public readonly string identifier;
        public readonly string email;

        public HelpshiftUser(string identifier, string email)
        {
            this.identifier = identifier;
            this.email = email;
        }
    }

    public class HelpshiftSdk
    {
        static HelpshiftSdk _instance;

        /// <summary>Every call, in order, as (method name, arguments) (the stand-in's record).</summary>
        public readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();

        static HelpshiftSdk()
        {
            PlayerLoop.onReset += () => _instance = null;
        }

        public static HelpshiftSdk getInstance() { return _instance ?? (_instance = new HelpshiftSdk()); }

        /// <summary>
        /// Each method below only records its call, unlike the SDK: nothing is installed, shown or
        /// sent, and no callback, such as the unread count, ever arrives.
        /// </summary>
        void Keep(string method, params object[] args) { calls.Add(new KeyValuePair<string, object[]>(method, args)); }

        public void install() { Keep("install"); }
        public void install(string apiKey, string domainName, string appId) { Keep("install", apiKey, domainName, appId); }
        public void install(string apiKey, string domainName, string appId, Dictionary<string, object> config) { Keep("install", apiKey, domainName, appId, config); }
        public void requestUnreadMessagesCount(bool isAsync) { Keep("requestUnreadMessagesCount", isAsync); }
        public void login(HelpshiftUser helpshiftUser) { Keep("login", helpshiftUser); }
        public void clearAnonymousUser() { Keep("clearAnonymousUser"); }
        public void logout() { Keep("logout"); }
        public void registerDeviceToken(string deviceToken) { Keep("registerDeviceToken", deviceToken); }
        public void leaveBreadCrumb(string breadCrumb) { Keep("leaveBreadCrumb", breadCrumb); }
        public void clearBreadCrumbs() { Keep("clearBreadCrumbs"); }
        public void showConversation() { Keep("showConversation"); }
        public void showConversation(Dictionary<string, object> configMap) { Keep("showConversation", configMap); }
        public void showConversationWithMeta(Dictionary<string, object> configMap) { Keep("showConversationWithMeta", configMap); }
        public void showFAQSection(string sectionPublishId) { Keep("showFAQSection", sectionPublishId); }
        public void showFAQSection(string sectionPublishId, Dictionary<string, object> configMap) { Keep("showFAQSection", sectionPublishId, configMap); }
        public void showFAQSectionWithMeta(string sectionPublishId, Dictionary<string, object> configMap) { Keep("showFAQSectionWithMeta", sectionPublishId, configMap); }
        public void showSingleFAQ(string questionPublishId) { Keep("showSingleFAQ", questionPublishId); }
        public void showSingleFAQ(string questionPublishId, Dictionary<string, object> configMap) { Keep("showSingleFAQ", questionPublishId, configMap); }
        public void showSingleFAQWithMeta(string questionPublishId, Dictionary<string, object> configMap) { Keep("showSingleFAQWithMeta", questionPublishId, configMap); }
        public void showFAQs() { Keep("showFAQs"); }
        public void showFAQs(Dictionary<string, object> configMap) { Keep("showFAQs", configMap); }
        public void showFAQsWithMeta(Dictionary<string, object> configMap) { Keep("showFAQsWithMeta", configMap); }
        public void updateMetaData(Dictionary<string, object> metaData) { Keep("updateMetaData", metaData); }
        public void handlePushNotification(Dictionary<string, object> pushNotificationData) { Keep("handlePushNotification", pushNotificationData); }
        public void showAlertToRateAppWithURL(string url) { Keep("showAlertToRateAppWithURL", url); }
        public void setSDKLanguage(string locale) { Keep("setSDKLanguage", locale); }
        public void registerForPush(string gcmId) { Keep("registerForPush", gcmId); }
        public void showDynamicForm(string title, Dictionary<string, object>[] flows) { Keep("showDynamicForm", title, flows); }
        public void onApplicationQuit() { Keep("onApplicationQuit"); }
        public void checkIfConversationActive() { Keep("checkIfConversationActive"); }
    }
}
