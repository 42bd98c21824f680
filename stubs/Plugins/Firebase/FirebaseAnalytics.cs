// Stand-in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics, Parameter): a plain
// stand-in that keeps what it was sent (logged events with their parameters, user id and
// properties, current screen, collection switch) for tests to read.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string name;
        public readonly object value;

        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }
    }

    /// <summary>One LogEvent call as the stand-in kept it.</summary>
    public sealed class LoggedEvent
    {
        public readonly string name;
        public readonly Parameter[] parameters;

        public LoggedEvent(string name, Parameter[] parameters) { this.name = name; this.parameters = parameters; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAddPaymentInfo = "add_payment_info";
        public const string EventAddToCart = "add_to_cart";
        public const string EventAddToWishlist = "add_to_wishlist";
        public const string EventAppOpen = "app_open";
        public const string EventBeginCheckout = "begin_checkout";
        public const string EventCampaignDetails = "campaign_details";
        public const string EventCheckoutProgress = "checkout_progress";
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string EventGenerateLead = "generate_lead";
        public const string EventJoinGroup = "join_group";
        public const string EventLevelEnd = "level_end";
        public const string EventLevelStart = "level_start";
        public const string EventLevelUp = "level_up";
        public const string EventLogin = "login";
        public const string EventPostScore = "post_score";
        public const string EventPresentOffer = "present_offer";
        public const string EventPurchaseRefund = "purchase_refund";
        public const string EventRemoveFromCart = "remove_from_cart";
        public const string EventSearch = "search";
        public const string EventSelectContent = "select_content";
        public const string EventSetCheckoutOption = "set_checkout_option";
        public const string EventShare = "share";
        public const string EventSignUp = "sign_up";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string EventUnlockAchievement = "unlock_achievement";
        public const string EventViewItem = "view_item";
        public const string EventViewItemList = "view_item_list";
        public const string EventViewSearchResults = "view_search_results";

        public const string ParameterAchievementId = "achievement_id";
        public const string ParameterAdNetworkClickID = "aclid";
        public const string ParameterAffiliation = "affiliation";
        public const string ParameterCP1 = "cp1";
        public const string ParameterCampaign = "campaign";
        public const string ParameterCharacter = "character";
        public const string ParameterCheckoutOption = "checkout_option";
        public const string ParameterCheckoutStep = "checkout_step";
        public const string ParameterContent = "content";
        public const string ParameterContentType = "content_type";
        public const string ParameterCoupon = "coupon";
        public const string ParameterCreativeName = "creative_name";
        public const string ParameterCreativeSlot = "creative_slot";
        public const string ParameterCurrency = "currency";
        public const string ParameterDestination = "destination";
        public const string ParameterEndDate = "end_date";
        public const string ParameterFlightNumber = "flight_number";
        public const string ParameterGroupId = "group_id";
        public const string ParameterIndex = "index";
        public const string ParameterItemBrand = "item_brand";
        public const string ParameterItemCategory = "item_category";
        public const string ParameterItemId = "item_id";
        public const string ParameterItemList = "item_list";
        public const string ParameterItemLocationId = "item_location_id";
        public const string ParameterItemName = "item_name";
        public const string ParameterItemVariant = "item_variant";
        public const string ParameterLevel = "level";
        public const string ParameterLevelName = "level_name";
        public const string ParameterLocation = "location";
        public const string ParameterMedium = "medium";
        public const string ParameterNumberOfNights = "number_of_nights";
        public const string ParameterNumberOfPassengers = "number_of_passengers";
        public const string ParameterNumberOfRooms = "number_of_rooms";
        public const string ParameterOrigin = "origin";
        public const string ParameterPrice = "price";
        public const string ParameterQuantity = "quantity";
        public const string ParameterScore = "score";
        public const string ParameterSearchTerm = "search_term";
        public const string ParameterShipping = "shipping";
        public const string ParameterSignUpMethod = "sign_up_method";
        public const string ParameterSource = "source";
        public const string ParameterStartDate = "start_date";
        public const string ParameterSuccess = "success";
        public const string ParameterTax = "tax";
        public const string ParameterTerm = "term";
        public const string ParameterTransactionId = "transaction_id";
        public const string ParameterTravelClass = "travel_class";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        public const string UserPropertySignUpMethod = "sign_up_method";

        /// <summary>Every LogEvent call, in order (the stand-in's record).</summary>
        public static readonly List<LoggedEvent> loggedEvents = new List<LoggedEvent>();
        public static readonly Dictionary<string, string> userProperties = new Dictionary<string, string>();
        public static bool collectionEnabled = true;
        public static string userId;
        public static string screenName;
        public static string screenClass;

        static FirebaseAnalytics()
        {
            PlayerLoop.onReset += () =>
            {
                loggedEvents.Clear();
                userProperties.Clear();
                collectionEnabled = true;
                userId = screenName = screenClass = null;
            };
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled) { collectionEnabled = enabled; }

        public static void LogEvent(string name) { LogEvent(name, new Parameter[0]); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, double parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, long parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, int parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        /// <summary>
        /// Records any name and every call, even while collectionEnabled is false. The real SDK
        /// collects nothing while collection is disabled and drops event names it does not accept.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters) { loggedEvents.Add(new LoggedEvent(name, parameters)); }

        /// <summary>
        /// A null property is stored here under its name; in the real SDK a null value removes the
        /// user property.
        /// </summary>
        public static void SetUserProperty(string name, string property) { userProperties[name] = property; }
        public static void SetUserId(string userId) { FirebaseAnalytics.userId = userId; }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            FirebaseAnalytics.screenName = screenName;
            FirebaseAnalytics.screenClass = screenClass;
        }
    }
}
