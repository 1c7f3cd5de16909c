// Stand-in for the phone's local notifications (Assets.SimpleAndroidNotifications): keeps the one
// pending notification and prints it.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell
    }

    public static class NotificationManager
    {
        static string pending;

        public static void CancelAll()
        {
            if (pending != null)
                Console.WriteLine("notification cancelled: " + pending);
            pending = null;
        }

        /// <summary>
        /// The icon and its color are ignored here, unlike the plug-in, which uses them for the
        /// small icon.
        /// </summary>
        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            pending = string.Format("in {0:0} s \"{1}\": {2}", delay.TotalSeconds, title, message);
            Console.WriteLine("notification " + pending);
        }
    }
}
