// Stand-in for the Android notifications plug-in (Assets.SimpleAndroidNotifications). No device:
// scheduled notifications are kept and printed.
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

    public static class NotificationManager
    {
        public static List<NotificationParams> Scheduled = new List<NotificationParams>();

        public static void SendCustom(NotificationParams p)
        {
            Scheduled.Add(p);
            Runtime.Log("[notification] #" + p.Id + " in " + p.Delay.TotalSeconds + " s: " + p.Title + " - " + p.Message);
        }
        public static void Cancel(int id)
        {
            // A reminder of an earlier run is kept by the device, so each cancel asked for is shown.
            Scheduled.RemoveAll(p => p.Id == id);
            Runtime.Log("[notification] #" + id + " cancelled");
        }
        public static void CancelAll()
        {
            Scheduled.Clear();
            Runtime.Log("[notification] all cancelled");
        }
    }
}
