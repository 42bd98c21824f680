/*
 * Lua-exposed holder for the static onTokenReceived and onRegisterError callbacks; Begin does
 * nothing, and Clear destroys _instance's GameObject when one is set and drops both callbacks.
 */
using UnityEngine;
using SLua;
using Debug = UnityEngine.Debug;

[CustomLuaClass]
public class NotificationReceiver : MonoBehaviour
{
    private static NotificationReceiver _instance = null;

    public static System.Action<string> onTokenReceived;

    public static System.Action<string> onRegisterError;

    public static void Begin()
    {
    }

    public static void Clear()
    {
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
        }

        onTokenReceived = null;
        onRegisterError = null;
    }
}
