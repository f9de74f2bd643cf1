/*
 * Loads social data when the scene starts and opens the Google Play Games leaderboard on request.
 * If the local user is not authenticated, it authenticates first and passes RepeatOpenLeaderboards
 * as the callback, which opens the leaderboard only if sign-in succeeded and, on that path, first
 * posts the best score saved in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Achievements
{
    public class AchievementsUpdater : MonoBehaviour
    {
        private void Start()
        {
            AchievementsMain.LoadSocialData();
        }

        public void OpenLeaderboards()
        {
            if (UnityEngine.Social.localUser.authenticated)
            {
                Dictionary<string, object> ValuePara = new Dictionary<string, object>();
                ValuePara.Add("StartScreen", "Leaderboard");
                AppMetrica.Instance.ReportEvent("InGame", ValuePara);
                GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
            }
            else
            {
                // The retry runs as the authentication callback and does nothing if sign-in still
                // failed.
                AchievementsMain.Authenticator(RepeatOpenLeaderboards);
            }
        }

        public void RepeatOpenLeaderboards()
        {
            if (UnityEngine.Social.localUser.authenticated)
            {
                // The stored best score is posted only on this sign-in path, so scores saved while
                // signed out reach the leaderboard.
                if (PlayerPrefs.HasKey("BestScore"))
                {
                    AchievementsMain.PostingScore(PlayerPrefs.GetInt("BestScore"));
                }
                Dictionary<string, object> ValuePara = new Dictionary<string, object>();
                ValuePara.Add("StartScreen", "Leaderboard");
                AppMetrica.Instance.ReportEvent("InGame", ValuePara);
                GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
            }
        }
    }
}
