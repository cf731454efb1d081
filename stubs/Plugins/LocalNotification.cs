// Stand-in for the local notifications plug-in (LocalNotification): scheduling, cancelling and
// clearing print "[notify] ...".
using System;
using UnityEngine;

public static class LocalNotification
{
    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound,
        bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        // Only prints. Nothing is scheduled or shown.
        Console.WriteLine("[notify] schedule " + id + " in " + TimeSpan.FromMilliseconds(delayMs).TotalHours + " h: \"" + title + "\" \"" + message + "\"");
    }

    public static void CancelNotification(int id)
    {
        Console.WriteLine("[notify] cancel " + id);
    }

    public static void ClearNotifications()
    {
        Console.WriteLine("[notify] clear shown notifications");
    }
}
