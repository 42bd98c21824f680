// Stand-in for the Java platform classes the billing calls pass through the Android bridge:
// java.util.ArrayList, android.os.Bundle, android.content.Intent, android.app.PendingIntent and
// android.content.IntentSender (registered by BillingStandIn).
using System.Collections.Generic;

namespace GooglePlayBilling
{
    class JavaArrayList
    {
        internal readonly List<object> items = new List<object>();

        bool add(object item) { items.Add(item); return true; }
        int size() { return items.Count; }
        object get(int index) { return items[index]; }
    }

    class JavaBundle
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal JavaBundle Put(string key, object value) { _values[key] = value; return this; }
        internal object Value(string key) { object v; _values.TryGetValue(key, out v); return v; }

        void putStringArrayList(string key, JavaArrayList value) { Put(key, value); }
        JavaArrayList getStringArrayList(string key) { return Value(key) as JavaArrayList; }
        int getInt(string key) { return Value(key) is int i ? i : 0; }
        string getString(string key) { return Value(key) as string; }
        object getParcelable(string key) { return Value(key); }
    }

    class JavaIntent
    {
        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        internal JavaIntent PutExtra(string key, object value) { _extras[key] = value; return this; }

        int getIntExtra(string key, int defaultValue) { object v; return _extras.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        string getStringExtra(string key) { object v; _extras.TryGetValue(key, out v); return v as string; }
    }

    /// <summary>The BUY_INTENT a buy request answers with; its sender starts the purchase screen.</summary>
    class JavaPendingIntent
    {
        internal readonly JavaIntentSender sender;

        internal JavaPendingIntent(JavaIntentSender sender) { this.sender = sender; }

        JavaIntentSender getIntentSender() { return sender; }
    }

    class JavaIntentSender
    {
        internal string productId;
        internal string type;
        internal string developerPayload;
    }
}
