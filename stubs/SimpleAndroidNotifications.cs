// Stands in for Simple Android Notifications: keeps what was scheduled instead of posting it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell }

    public static class NotificationManager
    {
        /// <summary>Everything scheduled so far, oldest first (tests read it and may clear it).</summary>
        public static readonly List<(TimeSpan Delay, string Title, string Message)> Scheduled = new List<(TimeSpan, string, string)>();

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            Scheduled.Add((delay, title, message));
            return Scheduled.Count;
        }
    }
}
