/*
 * Drives the challenges window. Awake registers it as ChallengesMain.UI. Start then maps each card
 * in Elements to its type, loads the data, fills the cards and shuffles their order.
 * LoadChallengesElements copies each saved challenge's level, progress and goal into its card, and
 * it runs again when the window is shown or a key is spent. LoadAdTimer is shared with
 * ChallengesMain and the cards: it is positive while a video is awaited and negative for one frame
 * to end the wait.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Challenges.Classes;

namespace Challenges.UI
{
    public class ChallengesUI : MonoBehaviour
    {
        public Animator Anim;
        public Text KeysCounter;
        public Transform Content;
        public float LoadAdTimer;

        private Dictionary<DataClass.ChellengesTypes, ChallengesUIElement> ElementsPrefabsDic = new Dictionary<DataClass.ChellengesTypes, ChallengesUIElement>();
        public List<ChallengesUIElement> Elements = new List<ChallengesUIElement>();

        private void Awake()
        {
            ChallengesMain.UI = this;
        }

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < Elements.Count; ++i)
            {
                // Each card needs a distinct Type; a duplicate makes Add throw.
                ElementsPrefabsDic.Add(Elements[i].Type, Elements[i]);
            }

            ChallengesMain.LoadData();

            LoadChallengesElements();

            for (int i = 0; i < Content.childCount; ++i)
            {
                // Moves each child to a random index so the card order varies each time the window
                // is built.
                Content.GetChild(i).SetSiblingIndex(UnityEngine.Random.Range(0, Content.childCount));
            }

            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params.Add("Open", "Start");
            AppMetrica.Instance.ReportEvent("Challenges", Params);
        }

        // Update is called once per frame
        void Update()
        {
            // A negative timer is consumed in one frame and reset to 0. Any value above -1000
            // shows the unavailable message, while -1000 only resets.
            if (LoadAdTimer < 0)
            {
                if (LoadAdTimer > -1000)
                {
                    StartSceneUIMain.Instance.MessageText.text = "VIDEO IS NOT AVAILABLE. TRY AGAIN LATER";
                    StartSceneUIMain.Instance.MessageText.color = Color.red;
                }
                LoadAdTimer = 0;
            }
            else if (LoadAdTimer > 0)
            {
                // Below 1 the timer drops by a whole unit, so it goes negative and times out on
                // the next frame. Starting from 10, it runs about 9 seconds on deltaTime, reaches
                // for example 0.98, then becomes -0.02.
                if (LoadAdTimer < 1f)
                {
                    --LoadAdTimer;
                }
                else
                {
                    LoadAdTimer -= UnityEngine.Time.deltaTime;
                }
            }
        }

        public void Show()
        {
            Anim.SetBool("End", false);
            LoadChallengesElements();

            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params.Add("Open", "Show");
            AppMetrica.Instance.ReportEvent("Challenges", Params);
        }

        public void Hide()
        {
            Anim.SetBool("End", true);

            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params.Add("Hide", "Hide");
            AppMetrica.Instance.ReportEvent("Challenges", Params);
        }

        public void OpenPrizeSpin()
        {            
            StartSceneUIMain.Instance.OpenPrizeSpin();

            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params.Add("PrizeSpin", "Open");
            AppMetrica.Instance.ReportEvent("Challenges", Params);

            Hide();
        }

        /// <summary>
        /// Challenges with no saved entry or no matching card are skipped, so those cards keep a
        /// null Challenge and show as closed.
        /// </summary>
        public void LoadChallengesElements()
        {
            KeysCounter.text = ChallengesMain.Data.Keys.ToString();
            for (int i = 0; i < ChallengesMain.Data.ChallengesList.Count; ++i)
            {
                if (ElementsPrefabsDic.ContainsKey(ChallengesMain.Data.ChallengesList[i].Type))
                {
                    ElementsPrefabsDic[ChallengesMain.Data.ChallengesList[i].Type].Challenge = ChallengesMain.Data.ChallengesList[i];

                    //Generate description params
                    string description = ElementsPrefabsDic[ChallengesMain.Data.ChallengesList[i].Type].Description.text;
                    int Goal = ChallengesMain.GenerateChallengeGoal(ChallengesMain.Data.ChallengesList[i].Type);
                    // A % in the card text is the goal placeholder.
                    description = description.Replace("%", Goal.ToString());
                    ElementsPrefabsDic[ChallengesMain.Data.ChallengesList[i].Type].Description.text = description;

                    ElementsPrefabsDic[ChallengesMain.Data.ChallengesList[i].Type].Level.text = "LEVEL " + ChallengesMain.Data.ChallengesList[i].Level;
                    // Progress runs from 0 to 100 in steps of 10, so 30 fills the bar to 0.3.
                    ElementsPrefabsDic[ChallengesMain.Data.ChallengesList[i].Type].Progress.fillAmount = ChallengesMain.Data.ChallengesList[i].Progress / 100f;

                    // Calling Start again re-randomizes the card animation and zeroes its check
                    // timer, so the card refreshes on its next Update.
                    ElementsPrefabsDic[ChallengesMain.Data.ChallengesList[i].Type].Start();
                }
            }
        }

        public void SoundPlay(string sound)
        {
            Audio.AudioMain.Instance.PlaySound(sound, false);
        }
    }
}
