/*
 * Schedules local Android notifications and saves their ids by type as JSON in PlayerPrefs, so
 * they can be cancelled later. Scheduling a type again first cancels earlier entries of that type.
 * A Notifications pref of 1 means the player turned notifications off. In that case AddNotifi
 * cancels everything and schedules nothing, and NotifiToggleClick flips that pref. Data is loaded
 * lazily on the first AddNotifi call and then kept in a static field for the rest of the session.
 */
using Assets.SimpleAndroidNotifications;
using System.Collections.Generic;
using UnityEngine;

namespace Notifications
{
    public class NotificationsMain
    {
        public static void AddNotifi(string type, int seconds, int title, int message)
        {
            // The opt-out check runs before Data is loaded, so nothing is read or saved while
            // notifications are off.
            if (PlayerPrefs.HasKey("Notifications") && PlayerPrefs.GetInt("Notifications") == 1)
            { CancelAll(); return; }

            if (Data == null)
            {
                if (PlayerPrefs.HasKey("NotifiData"))
                    Data = JsonUtility.FromJson<NotifiData>(PlayerPrefs.GetString("NotifiData"));
                else
                    Data = new NotifiData();
            }

            // Entries with a matching type are cancelled on the device and removed from the list
            // before the new one is added.
            for (int i = 0; i < Data.NotifiList.Count; i++)
            {
                if (Data.NotifiList[i].Type == type)
                {
                    NotificationManager.Cancel(Data.NotifiList[i].Id);

                    Data.NotifiList.RemoveAt(i);
                }
            }


            // Title and message come from translation keys built from the numbers; for example,
            // title 2 looks up Notifi_Title#2. The random id is stored below so this notification
            // can be cancelled by type later.
            var notificationParams = new NotificationParams
            {
                Id = Random.Range(0, int.MaxValue),
                Delay = System.TimeSpan.FromSeconds(seconds),
                Title = TranslationEngine.Instance.Trans["Notifi_Title#" + title],
                Message = TranslationEngine.Instance.Trans["Notifi_Msg#" + message],
                Ticker = Application.productName,
                Sound = true,
                Vibrate = false,
                Light = true,
                SmallIcon = NotificationIcon.Bell,
                SmallIconColor = new Color(0, 0.5f, 0),
                LargeIcon = "app_icon"
            };

            NotificationManager.SendCustom(notificationParams);

            NotifiData.NotifiInfo info = new NotifiData.NotifiInfo();
            info.Type = type;
            info.Id = notificationParams.Id;

            Data.NotifiList.Add(info);

            // The whole list is re-serialized after every add, so the stored ids survive an app
            // restart.
            PlayerPrefs.SetString("NotifiData", JsonUtility.ToJson(Data));

            Debug.Log("Add Notifi id: " + notificationParams.Id + " seconds: " + seconds);
        }

        public static void CancelAll()
        {
            NotificationManager.CancelAll();
        }

        /// <summary>
        /// Returns true when notifications end up on. A missing key counts as on, so the first
        /// click stores 1, cancels pending notifications and returns false.
        /// </summary>
        public static bool NotifiToggleClick()
        {
            if (PlayerPrefs.HasKey("Notifications"))
            {
                if (PlayerPrefs.GetInt("Notifications") == 1)
                {
                    PlayerPrefs.SetInt("Notifications", 0);
                    return true;
                }
                else
                {
                    PlayerPrefs.SetInt("Notifications", 1);
                    CancelAll();
                    return false;
                }
            }
            else
            {
                PlayerPrefs.SetInt("Notifications", 1);
                CancelAll();
                return false;
            }
        }

        public static NotifiData Data = null;

        /// <summary>
        /// Serializable so JsonUtility can write and read the list of type and id pairs.
        /// </summary>
        [System.Serializable]
        public class NotifiData
        {
            public List<NotifiInfo> NotifiList = new List<NotifiInfo>();
            [System.Serializable]
            public class NotifiInfo
            {
                public string Type;
                public int Id;
            }
        }
    }
}
