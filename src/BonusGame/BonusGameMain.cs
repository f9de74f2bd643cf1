/*
 * Static store for the bonus game, kept as JSON under the PlayerPrefs key "BonusGame". LoadData
 * reports whether enough time has passed since the last bonus game, SaveData stamps and writes the
 * data, and ExtraBonus adds a random number of apples or beer to PlayerPrefs and refreshes UI.
 * ApplesBonusCheck and ApplesRewardedVideo limit apple reward videos to three within a cooldown
 * that grows with each video watched.
 */
using System;
using BonusGame.Classes;
using UnityEngine;

namespace BonusGame
{
    public class BonusGameMain
    {
        public static BonusGame.Classes.DataClass Data = new BonusGame.Classes.DataClass();
        public static BonusGameUI UI;

        public static bool LoadData()
        {
            if (PlayerPrefs.HasKey("BonusGame"))
            {
                Data = JsonUtility.FromJson<DataClass>(PlayerPrefs.GetString("BonusGame"));
            }

            DateTime currTime = System.DateTime.UtcNow;
            // 28800 seconds is eight hours. Parse reads the UtcNow.ToString value written by
            // SaveData, so both use the same culture format.
            DateTime lastGameTime = System.DateTime.Parse(Data.LastGameTime).AddSeconds(28800);
            if (currTime > lastGameTime)
            {
                return true;
            }
            return false;
        }

        public static void SaveData(bool time = true)
        {
            if (time)
            {
                // With time false the last game time is kept, which ApplesRewardedVideo relies on.
                Data.LastGameTime = System.DateTime.UtcNow.ToString();
            }
            PlayerPrefs.SetString("BonusGame", JsonUtility.ToJson(Data));
        }

        public static int ExtraBonus(int type)
        {
            // The integer Range gives 1 to 3, so type 0 adds 10, 20 or 30 apples and type 1 adds
            // 3, 6 or 9 beer. Any other type adds nothing but still returns 1 to 3. UI must be set
            // before calling.
            int count = UnityEngine.Random.Range(1, 4);
            
            int currentCount = 0;
            if (type == 0)
            {
                count *= 10;
                if(PlayerPrefs.HasKey("Apples"))
                {
                    currentCount = PlayerPrefs.GetInt("Apples");
                }
                currentCount += count;
                PlayerPrefs.SetInt("Apples", currentCount);
            }
            if (type == 1)
            {
                count *= 3;
                if (PlayerPrefs.HasKey("Beer"))
                {
                    currentCount = PlayerPrefs.GetInt("Beer");
                }
                currentCount += count;
                PlayerPrefs.SetInt("Beer", currentCount);
            }
            UI.UpdateCounters();
            return count;
        }

        public static bool ApplesBonusCheck()
        {
            if (PlayerPrefs.HasKey("BonusGame"))
            {
                Data = JsonUtility.FromJson<DataClass>(PlayerPrefs.GetString("BonusGame"));
            }
            DateTime currTime = System.DateTime.UtcNow;
            // The cooldown is 300 seconds plus 300 per video watched: after two videos, 900 s must
            // pass since the last one before the count resets.
            DateTime lastApplesVideo = System.DateTime.Parse(Data.LastApplesVideo).AddSeconds(300 + Data.ApplesBonus * 300);
            if (currTime > lastApplesVideo)
            {
                Data.ApplesBonus = 0;
            }
            // Three videos block further ones until the 1200-second window after the last video
            // has passed.
            if (Data.ApplesBonus >= 3)
            {
                return false;
            }
            return true;
        }

        public static void ApplesRewardedVideo(int state)
        {
            // Only a completed reward counts, capped at three, and the last game time is left
            // unchanged.
            if(state == (int)ADS.ADSMain.RewardedState.Rewarded && Data.ApplesBonus < 3)
            {
                Data.ApplesBonus += 1;
                Data.LastApplesVideo = System.DateTime.UtcNow.ToString();
                SaveData(false);
            }
        }
    }
}
