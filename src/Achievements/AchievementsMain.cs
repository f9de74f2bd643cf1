/*
 * Stores a sign-in record (Auth flag and user id) as JSON in PlayerPrefs under "SocialData" and
 * signs in to Google Play Games through Unity's Social API. LoadSocialData restores the record and
 * re-runs Authenticator when a past session had signed in but the current user is not
 * authenticated; a successful sign-in saves the updated record before the optional callback runs.
 * PostingScore reports a score only for an authenticated user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;

namespace Achievements
{
    public class AchievementsMain
    {
        public static SaveData SocialData = new SaveData();

        public delegate void VoidDelegate();
        /// <summary>
        /// With no saved record, SocialData keeps its defaults of Auth false and UserId null.
        /// </summary>
        public static void LoadSocialData()
        {
            if (PlayerPrefs.HasKey("SocialData"))
            {
                SocialData = JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("SocialData"));
                if (SocialData.Auth && !Social.localUser.authenticated)
                {
                    Authenticator();
                }
            }
        }
        public static void SaveSocialData()
        {
            PlayerPrefs.SetString("SocialData", JsonUtility.ToJson(SocialData));
        }

        //achivement ids;
        public static Dictionary<int, LevelAchievements> LevelDictionary = new Dictionary<int, LevelAchievements>();
        [Serializable]
        public class SaveData
        {
            public bool Auth;
            public string UserId;
        }
        [Serializable]
        public class LevelAchievements
        {
            public int Level;
            public string AchiveID;
        }

        static Action<bool> ow;
        /// <summary>
        /// Returns early when already signed in and stores nothing on failure, so del runs only
        /// after a successful sign-in started here.
        /// </summary>
        public static void Authenticator(VoidDelegate del = null)
        {
            if (Social.localUser.authenticated) return;

            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(success =>
             {
                 if (success)
                 {
                     SocialData.Auth = true;
                     SocialData.UserId = Social.localUser.id;
                     SaveSocialData();

                     if (del != null)
                         del();
                 }

             });
        }

        public static void PostingScore(int score)
        {
            if (!Social.localUser.authenticated) return;

            Social.ReportScore(score, "YOUR_LEADERBOARD_ID", success =>
            {

            });
        }
    }

}
