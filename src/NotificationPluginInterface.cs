/*
 * Wraps a lazily created Java local-notification object. It schedules a notification with a delay
 * in seconds, a title and a message, or clears it. Every call carries the same fixed key.
 */
using UnityEngine;

public class NotificationPluginInterface
{
    /// <summary>
    /// The same key is passed to both sendNotification and clearNotification, so clearing targets
    /// the notification that was scheduled through this class.
    /// </summary>
    private const int PRIMARY_KEY = 1;
    private static AndroidJavaObject notificationPluginInstance;

    public static AndroidJavaObject NotificationPluginInstance
    {
        get
        {
            if (notificationPluginInstance == null)
            {
                notificationPluginInstance = new AndroidJavaObject("jp.co.melvobex.notification.LocalNotification");
            }

            return notificationPluginInstance;
        }
    }

    private static void _showNotification(int intervalSecond,string title,string message)
    {
        NotificationPluginInstance.Call("sendNotification", intervalSecond,PRIMARY_KEY,title,message);
    }

    private static void _clearNotification()
    {
        NotificationPluginInstance.Call("clearNotification", PRIMARY_KEY);
    }

    public static void showNotification(int intervalSecond, string title ,string message)
    {
        _showNotification(intervalSecond, title, message);
    }

    public static void clearNotification()
    {
        _clearNotification();
    }
}
