// Stand-in for the Adjust attribution SDK (com.adjust.sdk) as AdjustHelper calls it: a plain
// stand-in that keeps what it was sent (the started config, the device token, the tracked events).
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress
    }

    public class AdjustConfig
    {
        public readonly string appToken;
        public readonly AdjustEnvironment environment;
        public readonly bool allowSuppressLogLevel;
        public AdjustLogLevel? logLevel;
        public long? secretId;
        public long info1, info2, info3, info4;

        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            this.appToken = appToken;
            this.environment = environment;
            this.allowSuppressLogLevel = allowSuppressLogLevel;
        }

        public void setLogLevel(AdjustLogLevel logLevel) { this.logLevel = logLevel; }

        public void setAppSecret(long secretId, long info1, long info2, long info3, long info4)
        {
            this.secretId = secretId;
            this.info1 = info1;
            this.info2 = info2;
            this.info3 = info3;
            this.info4 = info4;
        }
    }

    public class AdjustEvent
    {
        public readonly string eventToken;
        public double? revenue;
        public string currency;
        public string transactionId;

        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }

        public void setTransactionId(string transactionId) { this.transactionId = transactionId; }
    }

    public class Adjust
    {
        /// <summary>The config the SDK was started with (null before start).</summary>
        public static AdjustConfig startedConfig;
        public static string deviceToken;
        public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

        static Adjust()
        {
            PlayerLoop.onReset += () => { startedConfig = null; deviceToken = null; trackedEvents.Clear(); };
        }

        /// <summary>
        /// This stub only stores the config; the real Adjust SDK starts its session tracking here
        /// and sends data to Adjust.
        /// </summary>
        public static void start(AdjustConfig adjustConfig) { startedConfig = adjustConfig; }
        public static void setDeviceToken(string deviceToken) { Adjust.deviceToken = deviceToken; }
        public static void trackEvent(AdjustEvent adjustEvent) { trackedEvents.Add(adjustEvent); }
    }
}
