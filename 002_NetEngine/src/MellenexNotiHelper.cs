using UnityEngine;

/// <summary>
/// Lua-exposed wrapper around scheduling local notifications.
/// </summary>
[SLua.CustomLuaClass]
public class MellenexNotiHelper
{
    public static void ClearAll()
    {
        LocalNotification.ClearNotifications();
    }

    /// <summary>
    /// 推送本地消息
    /// </summary>
    /// <param name="id">推送id</param>
    /// <param name="delayMs">毫秒</param>
    /// <param name="title">标题，不支持html</param>
    /// <param name="message">内容，支持html安卓目前是设置加粗，和颜色，其他都不能用</param>
    public static void PendNoti(int id, long delayMs, string title, string message)
    {
        // Every notification uses the same fixed color, the same flags and the "default" channel;
        // only id, delay, title and message vary.
        LocalNotification.SendNotification(id, delayMs, title, message, new Color32(0xff, 0x44, 0x44, 255), true, true, true, "", null, "default");
    }

    /// <summary>
    /// 停止推送某个消息
    /// </summary>
    /// <param name="id">推送id</param>
    public static void Stop(int id)
    {
        LocalNotification.CancelNotification(id);
    }
}
