/*
 * Controls the customization screen. On Awake it registers itself as UIMain.Instance and
 * CustomizationMain.UI and loads the saved data, so tiles can read the store in their Start. It
 * eases the apples and beer counters toward the PlayerPrefs balances that UpdateCounters reads,
 * and drives the Animator's End flag for show and hide. It also runs a rewarded-video flow in
 * which LoadingTimer both times out a pending ad and records how it ended, and most actions report
 * an analytics event under the Customization name.
 */
using static Customization.Classes.DataClass;
using UnityEngine;
using UnityEngine.UI;
using ADS;

namespace Customization.UI
{
    public class UIMain : MonoBehaviour
    {
        public static UIMain Instance { get; set; }
        public Animator Anim;
        public Text ApplesCounter;
        /// <summary>
        /// Displayed counter value, eased toward ApplesValue each frame and kept as a float so the
        /// easing can move in fractions.
        /// </summary>
        float ApplesValueLocal;
        float ApplesValue;
        public Text BeerCounter;
        /// <summary>
        /// Displayed beer value, eased toward BeerValue the same way.
        /// </summary>
        float BeerValueLocal;
        float BeerValue;
        public GameObject VideoButton;

        void Awake()
        {
            Instance = this;
            CustomizationMain.UI = this;
            // Runs in Awake, which Unity calls before the Start methods of objects loaded with the
            // scene; the tiles read CustomizationMain.Data in their Start.
            CustomizationMain.LoadData();
        }

        private void Start()
        {
            UpdateCounters();
            //метрика
            var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                MetricaParams.Add("Open", "Start");
                AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
        }

        private void Update()
        {
            if(ApplesValue != ApplesValueLocal)
            {
                // Moves about 8% of the gap per frame at 60 fps; going from 100 to 350, the first
                // frame shows 120. Once within 1 of the target the value snaps to it, so the outer
                // check stops firing.
                ApplesValueLocal = Mathf.Lerp(ApplesValueLocal, ApplesValue, Time.deltaTime * 5);
                if(System.Math.Abs(ApplesValue - ApplesValueLocal) < 1)
                {
                    ApplesValueLocal = ApplesValue;
                }
                ApplesCounter.text = ((int)ApplesValueLocal).ToString();
            }
            if(BeerValue != BeerValueLocal)
            {
                BeerValueLocal = Mathf.Lerp(BeerValueLocal, BeerValue, Time.deltaTime * 5);
                if(System.Math.Abs(BeerValue - BeerValueLocal) < 1)
                {
                    BeerValueLocal = BeerValue;
                }
                BeerCounter.text = ((int)BeerValueLocal).ToString();
            }
            // LoadingTimer is positive while a request is pending and 0 when idle. It is set to
            // -1000 when an ad ends normally, and any other negative value means failure or
            // timeout, which shows the not-available message.
            if(LoadingTimer < 0)
            {
                if(LoadingTimer > -1000)
                {
                    StartSceneUIMain.Instance.MessageText.text = "VIDEO IS NOT AVAILABLE. TRY AGAIN LATER";
                    StartSceneUIMain.Instance.MessageText.color = Color.red;
                }
                LoadingTimer = 0;
                if(VideoButton.activeSelf == false)
                {
                    VideoButton.SetActive(true);
                }
            }
            else if(LoadingTimer > 0)
            {
                // Once under 1, the timer drops below zero in a single frame, so a timeout is
                // handled on the next frame; for example, 0.99 becomes -0.01 and the message
                // appears.
                if(LoadingTimer < 1)
                {
                    LoadingTimer -= 1;
                }
                else
                {
                    LoadingTimer -= Time.deltaTime;
                }
                // The video button stays hidden while a request is pending, so it can't be pressed
                // again until the timer resolves.
                if(VideoButton.activeSelf == true)
                {
                    VideoButton.SetActive(false);
                }
            }
        }
        public void Show()
        {
            Anim.SetBool("End", false);
            //метрика
            var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                MetricaParams.Add("Open", "Second");
                AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
        }
        public void Hide()
        {
            Anim.SetBool("End", true);
            // Refreshes the start scene's dagger sprite and background after closing, so
            // selections made here appear there.
            StartSceneUIMain.Instance.CheckDaggerSprite();
            BackgroundSystem.BackgroundMain.Instance.LoadBackground();
            //метрика
            var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                MetricaParams.Add("Close", "Close");
                AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
        }
        /// <summary>
        /// Only sets the targets; Update eases the visible numbers toward them. A missing key shows
        /// as 0.
        /// </summary>
        public void UpdateCounters()
        {
            //apples
            if(PlayerPrefs.HasKey("Apples"))
            {
                ApplesValue = PlayerPrefs.GetInt("Apples");
            }
            else
            {
                ApplesValue = 0;
            }
            //beer
            if(PlayerPrefs.HasKey("Beer"))
            {
                BeerValue = PlayerPrefs.GetInt("Beer");
            }
            else
            {
                BeerValue = 0;
            }
        }
        
        float LoadingTimer = 0;
        //video
        public void ShowRewardedVideo()
        {
            // Starts a 10-second wait; if no response arrives in time, Update treats the request
            // as failed.
            LoadingTimer = 10;
            //метрика
            var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                MetricaParams.Add("RewardedVideo", "Request");
                AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
            //video
            ADSMain.ShowRewarded(RewardedVideoResponse);
        }
        /// <summary>
        /// Callback from ADSMain, receiving its RewardedState as an int.
        /// </summary>
        public void RewardedVideoResponse(int state) 
        {
            if(state == (int)ADSMain.RewardedState.Rewarded)
            {
                LoadingTimer = -1000;
                //plus apples
                int apls = PlayerPrefs.GetInt("Apples");
                apls += 25;
                PlayerPrefs.SetInt("Apples", apls);
                UpdateCounters();
                StartSceneUIMain.Instance.UpdateCounters();
                if(PrizeSpin.PrizeSpinMain.Instance)
                {
                    PrizeSpin.PrizeSpinMain.Instance.UpdateCounters();
                }
                //метрика
                var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                    MetricaParams.Add("RewardedVideo", "Rewarded");
                    AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
            }
            else if(state == (int)ADSMain.RewardedState.Closed)
            {
                // An ad closed without reward also uses -1000, so the button comes back without
                // the error message.
                LoadingTimer = -1000;
                //метрика
                var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                    MetricaParams.Add("RewardedVideo", "Closed");
                    AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
            }
            else
            {
                // -1 is above -1000, so the next Update shows the not-available message and
                // restores the button.
                LoadingTimer = -1;
                //метрика
                var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                    MetricaParams.Add("RewardedVideo", "LoadFailed");
                    AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
            }
        }
        public void OpenPrizeSpin()
        {
            StartSceneUIMain.Instance.OpenPrizeSpin();
            //метрика
            var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                MetricaParams.Add("PrizeSpin", "Open");
                AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
        }
        //sounds
        public void SoundPlay(string sound)
        {
            Audio.AudioMain.Instance.PlaySound(sound);
        }
    }
}
