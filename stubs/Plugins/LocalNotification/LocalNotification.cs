// Stand-in for the Android local-notification plugin (LocalNotification) as MellenexNotiHelper
// calls it: a plain stand-in that keeps the notifications scheduled (sending an id again replaces
// it; cancelling removes it; clearing removes all).
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    /// <summary>One scheduled notification as the stand-in kept it.</summary>
    public sealed class Scheduled
    {
        public int id;
        public long delayMs;
        public string title, message;
        public Color32 bgColor;
        public bool sound, vibrate, lights;
        public string bigIcon, soundName, channel;
    }

    /// <summary>The notifications scheduled now, in the order they were sent.</summary>
    public static readonly List<Scheduled> scheduled = new List<Scheduled>();

    static LocalNotification()
    {
        PlayerLoop.onReset += () => scheduled.Clear();
    }

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        CancelNotification(id);
        scheduled.Add(new Scheduled
        {
            id = id, delayMs = delayMs, title = title, message = message, bgColor = bgColor,
            sound = sound, vibrate = vibrate, lights = lights, bigIcon = bigIcon, soundName = soundName, channel = channel
        });
    }

    public static void CancelNotification(int id) { scheduled.RemoveAll(n => n.id == id); }

    public static void ClearNotifications() { scheduled.Clear(); }
}
