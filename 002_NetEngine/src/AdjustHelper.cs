/*
 * Wraps the Adjust SDK as static calls for setting up and starting tracking and for sending
 * events. A caller builds a config with CreateConfig and can refine it with SetLogLevel and
 * SetAppSecret, which change and return the same object so calls can be chained. The config is
 * then passed to Start. Event and Revenue each build a fresh AdjustEvent and send it right away.
 */
using UnityEngine;
using com.adjust.sdk;

public class AdjustHelper {
    public static void Start(AdjustConfig cfg)
    {
        Adjust.start(cfg);
    }

    public static AdjustConfig CreateConfig(string token, bool sandbox, bool allowSuppress)
    {
        //“AdjustEnvironmentSandbox" 测试环境
        AdjustEnvironment environment = sandbox ? AdjustEnvironment.Sandbox : AdjustEnvironment.Production;

        return new AdjustConfig(token, environment, allowSuppress);
    }

    public static AdjustConfig SetLogLevel(AdjustConfig cfg , int level)
    {
        // The int is cast straight to AdjustLogLevel, so the caller must pass a value that matches
        // one of that enum's members.
        cfg.setLogLevel((AdjustLogLevel)level);
        return cfg;
    }

    public static AdjustConfig SetAppSecret(AdjustConfig cfg , long secretID , long info1 , long info2 , long info3 , long info4)
    {
        cfg.setAppSecret(secretID, info1, info2, info3, info4);
        return cfg;
    }
    /// <summary>
    /// Gibt der Adjust-Backend die Möglichkeit Push-Mitteilungen ein die Benutzer zu senden.
    /// </summary>
    public static void SetDeviceToken(string deviceToken)
    {
        Adjust.setDeviceToken(deviceToken);
    }
    public static void Event(string token)
    {
        AdjustEvent adjustEvent = new AdjustEvent(token);
        Adjust.trackEvent(adjustEvent);
    }

    public static void Revenue(string eventName, string currencyName, float revenue, string transactionId)
    {
        AdjustEvent adjustEvent = new AdjustEvent(eventName);
        adjustEvent.setRevenue(revenue, currencyName);
        // The transaction id is optional: with null the revenue event is sent without one.
        if (transactionId != null)
        {
            adjustEvent.setTransactionId(transactionId);
        }
        Adjust.trackEvent(adjustEvent);
    }

}
