/*
 * Keeps the challenge state in static fields shared across scenes: Data is loaded from PlayerPrefs
 * as JSON, ActiveChallenge marks the challenge being played, and UI points at the open
 * ChallengesUI window. OpenChallenge spends keys to unlock challenges. ActivateChallenge starts an
 * unlocked challenge once its 1200-second cooldown is over; otherwise it asks for a rewarded
 * video, and the callback ActiveChallengeVideo backdates the cooldown and retries. During play
 * IngameUI takes its goal from GenerateChallengeGoal and calls CompleteStage when the goal is met,
 * and each change is saved at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Challenges.Classes;
using Challenges.UI;

namespace Challenges
{
    public class ChallengesMain
    {
        /// <summary>
        /// Null until LoadData runs. Most methods here read it without a null check, so LoadData
        /// must come first; AddKeys alone loads on demand.
        /// </summary>
        public static DataClass Data = null;
        /// <summary>
        /// Set only by ActivateChallenge when a challenge starts. CompleteStage and IngameUI read
        /// it, and IngameUI hides itself while it is null.
        /// </summary>
        public static DataClass.ChallengeClass ActiveChallenge = null;

        /// <summary>
        /// Remembers which challenge asked for a video, because the ad callback receives only a
        /// state code.
        /// </summary>
        private static DataClass.ChellengesTypes SaveTypeForVideo;

        /// <summary>
        /// Assigned by ChallengesUI.Awake. OpenChallenge and the ad paths dereference it, so the
        /// window must exist for them.
        /// </summary>
        public static UI.ChallengesUI UI = null;

        public static void LoadData()
        {
            // Returning early keeps the in-memory state and avoids adding the same keys to
            // ChallengesDic twice.
            if (Data != null)
            {
                return;
            }

            if (PlayerPrefs.HasKey("ChallengesData"))
            {
                Data = JsonUtility.FromJson<Classes.DataClass>(PlayerPrefs.GetString("ChallengesData"));

                // JsonUtility does not serialize dictionaries, so the lookup is rebuilt from the
                // saved list. Two saved entries with the same Type would make Add throw.
                for (int i = 0; i < Data.ChallengesList.Count; ++i)
                {
                    Data.ChallengesDic.Add(Data.ChallengesList[i].Type, Data.ChallengesList[i]);
                }
            }
            else
            {
                NewData();
                SaveData();
            }
        }

        public static void SaveData()
        {
            PlayerPrefs.SetString("ChallengesData", JsonUtility.ToJson(Data));
        }

        static void NewData()
        {
            Data = new Classes.DataClass();
            Data.Keys = 1;
        }

        /// <summary>
        /// Spends one key per call and returns false without changes when none is left. An existing
        /// entry is reopened. A new entry goes into both the dictionary and the list, since only
        /// the list is saved.
        /// </summary>
        public static bool OpenChallenge(Classes.DataClass.ChellengesTypes Type)
        {
            if (Data.Keys <= 0)
            {
                return false;
            }

            if (Data.ChallengesDic.ContainsKey(Type))
            {
                Data.ChallengesDic[Type].isOpen = true;
            }
            else
            {
                Classes.DataClass.ChallengeClass cc = new Classes.DataClass.ChallengeClass();
                cc.Type = Type;
                cc.isOpen = true;
                Data.ChallengesDic.Add(Type, cc);
                Data.ChallengesList.Add(cc);
            }

            --Data.Keys;
            UI.LoadChallengesElements();

            SaveData();

            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params.Add("Open", Type.ToString());
            AppMetrica.Instance.ReportEvent("Challenges", Params);
            return true;
        }

        /// <summary>
        /// Starts only if 1200 seconds have passed since LastPlayed: a challenge played at 10:00:00
        /// UTC can start again after 10:20:00. Before that, a rewarded video is requested instead.
        /// A Type with no saved entry does nothing.
        /// </summary>
        public static void ActivateChallenge(Classes.DataClass.ChellengesTypes Type)
        {
            if (Data.ChallengesDic.ContainsKey(Type))
            {
                System.DateTime Last = Data.ChallengesDic[Type].LastPlayedTime();
                System.DateTime TimeAfterLastPlayed = Last.AddSeconds(1200);
                if (System.DateTime.UtcNow > TimeAfterLastPlayed)
                {
                    ActiveChallenge = Data.ChallengesDic[Type];
                    Data.ChallengesDic[Type].LastPlayed = System.DateTime.UtcNow.ToString("o");
                    SaveData();

                    Dictionary<string, object> Params = new Dictionary<string, object>();
                    Params.Add("Start", Type.ToString());
                    AppMetrica.Instance.ReportEvent("Challenges", Params);

                    StartSceneUIMain.Instance.PlayGame();
                }
                else
                {
                    SaveTypeForVideo = Type;
                    // A positive LoadAdTimer makes the cards show a loading icon.
                    // ChallengesUI.Update counts it down and reports the video as unavailable if
                    // no callback ends the wait within about 10 seconds.
                    UI.LoadAdTimer = 10;
                    Dictionary<string, object> Params = new Dictionary<string, object>();
                    Params.Add("VideoRequest", Type.ToString());
                    AppMetrica.Instance.ReportEvent("Challenges", Params);

                    ADS.ADSMain.ShowRewarded(ActiveChallengeVideo);
                }
            }
        }

        /// <summary>
        /// The LoadAdTimer values steer ChallengesUI.Update: -1000 ends the wait silently, while -1
        /// ends it and shows the unavailable message.
        /// </summary>
        public static void ActiveChallengeVideo(int state)
        {
            if (state == (int)ADS.ADSMain.RewardedState.Rewarded)
            {
                Dictionary<string, object> Params = new Dictionary<string, object>();
                Params.Add("VideoRewarded", SaveTypeForVideo.ToString());
                AppMetrica.Instance.ReportEvent("Challenges", Params);

                if (Data.ChallengesDic.ContainsKey(SaveTypeForVideo))
                {
                    // Backdating by 1201 seconds puts the cooldown end one second in the past, so
                    // the ActivateChallenge call passes its check and starts the game.
                    Data.ChallengesDic[SaveTypeForVideo].LastPlayed = System.DateTime.UtcNow.AddSeconds(-1201).ToString("o");
                    ActivateChallenge(SaveTypeForVideo);
                }
                UI.LoadAdTimer = -1000;
            }
            else if (state == (int)ADS.ADSMain.RewardedState.Closed)
            {
                Dictionary<string, object> Params = new Dictionary<string, object>();
                Params.Add("VideoClosed", SaveTypeForVideo.ToString());
                AppMetrica.Instance.ReportEvent("Challenges", Params);
                UI.LoadAdTimer = -1000;
            }
            else if (state == (int)ADS.ADSMain.RewardedState.Failed)
            {
                Dictionary<string, object> Params = new Dictionary<string, object>();
                Params.Add("VideoFailed", SaveTypeForVideo.ToString());
                AppMetrica.Instance.ReportEvent("Challenges", Params);
                UI.LoadAdTimer = -1;
            }
        }

        public static void AddKeys(int keys = 1)
        {
            if (Data == null)
            {
                LoadData();
            }
            Data.Keys += keys;
            SaveData();
        }

        /// <summary>
        /// The goal is the level times a per-type factor: 1 for Bounces, 3 for CollectApples and
        /// NiceShots, 5 for Targets. For example, CollectApples at level 3 needs 9. AllTargets and
        /// types without an entry get 2.
        /// </summary>
        public static int GenerateChallengeGoal(DataClass.ChellengesTypes Type)
        {
            int Goal = 2;

            if (Data.ChallengesDic.ContainsKey(Type))
            {
                if (Type == DataClass.ChellengesTypes.Bounces)
                {
                    Goal = Data.ChallengesDic[Type].Level * 1;
                }
                if (Type == DataClass.ChellengesTypes.CollectApples)
                {
                    Goal = Data.ChallengesDic[Type].Level * 3;
                }
                if (Type == DataClass.ChellengesTypes.NiceShots)
                {
                    Goal = Data.ChallengesDic[Type].Level * 3;
                }
                if (Type == DataClass.ChellengesTypes.Targets)
                {
                    Goal = Data.ChallengesDic[Type].Level * 5;
                }
            }

            return Goal;
        }

        /// <summary>
        /// Each stage adds 10 progress, so ten stages (0 to 100) raise the level, reset progress
        /// and close the challenge, which means another key is needed. Returns true only on that
        /// level-up. With no active challenge it returns false and saves nothing.
        /// </summary>
        public static bool CompleteStage()
        {
            bool LevelUp = false;

            if (ActiveChallenge == null)
            {
                return LevelUp;
            }

            ActiveChallenge.Progress += 10;
            if (ActiveChallenge.Progress >= 100)
            {
                ++ActiveChallenge.Level;
                ActiveChallenge.Progress = 0;
                ActiveChallenge.isOpen = false;
                LevelUp = true;
            }

            SaveData();
            return LevelUp;
        }

        /// <summary>
        /// The first call instantiates the window prefab under parent. Once a ChallengesUI has
        /// registered itself in UI, later calls only show and refresh it.
        /// </summary>
        public static void OpenWindow(Transform parent)
        {
            if (UI == null)
            {
                GameObject Prefab = ResourcesLoader.Loader.Load("UI/Challenges", typeof(GameObject)) as GameObject;

                GameObject CurrentWindow = GameObject.Instantiate(Prefab);
                CurrentWindow.transform.SetParent(parent);
                CurrentWindow.transform.localScale = Vector3.one;
                CurrentWindow.transform.SetAsLastSibling();
            }
            else
            {
                UI.Show();
            }
        }
    }
}
