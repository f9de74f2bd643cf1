/*
 * Plain data holder for one notification: id, delay, text, icon and color, and sound, vibration
 * and light flags that all default to on.
 */
namespace Assets.SimpleAndroidNotifications
{
    using System;
    using UnityEngine;

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
    }
}
