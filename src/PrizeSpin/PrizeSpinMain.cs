/*
 * Runs the prize wheel screen. A spin costs ApplesForSpin saved apples and applies torque to the
 * wheel's Rigidbody2D; once the wheel stops, the player gets the prize in the sector under its
 * final angle. UpdateCounters reads the balances from PlayerPrefs and swaps the spin and video
 * buttons by affordability, and Update eases the displayed numbers toward those values each frame.
 * A rewarded video can be requested instead: LoadingTimer links ShowRewardedVideo, the ad callback
 * RewardedVideoResponse and Update, which hides or restores the video button and shows an error
 * message. Other screens' counters are refreshed after each balance change, and OpenWindow either
 * builds the screen from a resource prefab or shows the existing instance.
 */
using Audio;
using ContentShop;
using Customization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PrizeSpin
{
    public class PrizeSpinMain : MonoBehaviour
    {
        /// <summary>
        /// Each new instance sets this in Awake; OpenWindow uses it to decide whether to build the
        /// screen.
        /// </summary>
        public static PrizeSpinMain Instance { get; set; }
        public Animator Anim;
        public Rigidbody2D SpinRigid;
        public Transform SpinTrans;

        public GameObject SpinButton;
        public GameObject VideoButton;

        public Text BeerCounter;
        /// <summary>
        /// Displayed and target values form pairs: UpdateCounters sets the target, and Update moves
        /// the displayed value toward it.
        /// </summary>
        float BeerValueLocal;
        float BeerValue;

        public Text ApplesCounter;
        float ApplesValueLocal;
        float ApplesValue;

        /// <summary>
        /// The number of apples taken per spin, and also the threshold below which UpdateCounters
        /// shows the video button instead of the spin button.
        /// </summary>
        public int ApplesForSpin = 50;

        /// <summary>
        /// True from Spin until CheckPrize runs; it blocks further spins and drives the stop check
        /// in Update.
        /// </summary>
        bool Launched;
        int LastSpinForce;

        [System.Serializable]
        public class PrizeClass
        {
            /// <summary>
            /// Index into Particles of the effect played for this prize.
            /// </summary>
            public int ParticleIndex;
            public PrizeType Type = PrizeType.Beer;
            public int PrizeCount = 1;
        }
        /// <summary>
        /// Holds one entry per 45-degree wheel sector, in order of increasing angle; CheckPrize
        /// clamps the sector index to this list's range.
        /// </summary>
        public List<PrizeClass> Prizes = new List<PrizeClass>();
        public List<ParticleSystem> Particles = new List<ParticleSystem>();

        /// <summary>
        /// Seconds that must pass after a spin before the stop check can succeed, so the zero
        /// angular velocity seen before the torque takes effect is not read as a stop.
        /// </summary>
        float CheckDelay = 1;

        [System.Serializable]
        public class MiniAd
        {
            public Sprite Icon;
            public string Link;
        }
        /// <summary>
        /// Start and Show pick a random element without checking the count, so this list needs at
        /// least one entry.
        /// </summary>
        public List<MiniAd> MiniADList = new List<MiniAd>();
        public Image MiniADIcon;
        MiniAd CurrentMiniAd;

        public enum PrizeType
        {
            None,
            Apples,
            Beer,
            Key
        }

        private void Awake()
        {
            Instance = this;
        }
        void Start()
        {
            UpdateCounters();
            // The integer overload of Random.Range excludes the maximum, so the index stays inside
            // the list.
            CurrentMiniAd = MiniADList[Random.Range(0, MiniADList.Count)];
            MiniADIcon.sprite = CurrentMiniAd.Icon;

            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("Open", "Start");
            AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
        }
        void Update()
        {
            if (Launched)
            {
                CheckDelay -= Time.deltaTime;
                // The prize is read only after the delay has run out and the wheel has fully
                // stopped; the delay is then reset for the next spin.
                if (CheckDelay <= 0 && SpinRigid.angularVelocity == 0)
                {
                    CheckPrize();
                    Launched = false;
                    CheckDelay = 1;
                }
            }

            if (BeerValue != BeerValueLocal)
            {
                // Lerp by deltaTime*5 closes about a twelfth of the gap per frame at 60 fps; for
                // example, easing from 0 toward 100 shows 8 on the first frame. Lerp alone only
                // approaches the target, so snapping when within 1 ends the easing.
                BeerValueLocal = Mathf.Lerp(BeerValueLocal, BeerValue, Time.deltaTime * 5);
                if (System.Math.Abs(BeerValue - BeerValueLocal) < 1)
                {
                    BeerValueLocal = BeerValue;
                }
                // The cast truncates, so the label never shows a fraction.
                BeerCounter.text = ((int)BeerValueLocal).ToString();
            }

            if (ApplesValue != ApplesValueLocal)
            {
                ApplesValueLocal = Mathf.Lerp(ApplesValueLocal, ApplesValue, Time.deltaTime * 5);
                if (System.Math.Abs(ApplesValue - ApplesValueLocal) < 1)
                {
                    ApplesValueLocal = ApplesValue;
                }
                ApplesCounter.text = ((int)ApplesValueLocal).ToString();
            }

            // LoadingTimer states: positive means a video request is pending and the button is
            // hidden. Zero means idle. Negative means the request ended and the button comes back
            // while a spin is unaffordable. Only values above -1000 also show the "not available"
            // message.
            if (LoadingTimer < 0)
            {
                if (LoadingTimer > -1000)
                {
                    StartSceneUIMain.Instance.MessageText.text = "VIDEO IS NOT AVAILABLE. TRY AGAIN LATER";
                    StartSceneUIMain.Instance.MessageText.color = Color.red;
                }
                LoadingTimer = 0;
                // The video button comes back only while a spin is still unaffordable; otherwise
                // the button choice from UpdateCounters stays.
                if (VideoButton.activeSelf == false && ApplesValue < ApplesForSpin)
                {
                    VideoButton.SetActive(true);
                }
            }
            else
            if (LoadingTimer > 0)
            {
                // Below 1 the timer drops by a whole 1, so it turns negative on the next frame and
                // the branch above shows the message; a 10-second request with no callback ends
                // this way.
                if (LoadingTimer < 1)
                {
                    LoadingTimer--;
                }
                else
                {
                    LoadingTimer -= Time.deltaTime;
                }


                // Keeps the button hidden while a request is pending.
                if (VideoButton.activeSelf == true)
                {
                    VideoButton.SetActive(false);
                }
            }
        }

        public void Show()
        {
            Anim.SetBool("End", false);
            CurrentMiniAd = MiniADList[Random.Range(0, MiniADList.Count)];
            MiniADIcon.sprite = CurrentMiniAd.Icon;

            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("Open", "Show");
            AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
        }
        public void Hide()
        {
            Anim.SetBool("End", true);

            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("Hide", "Hide");
            AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
        }
        public void Spin()
        {
            if (Launched)
            {
                return;
            }

            // The stored value is re-read first, so the check and the deduction apply to the
            // latest saved total.
            if (PlayerPrefs.HasKey("Apples"))
            {
                ApplesValue = PlayerPrefs.GetInt("Apples");
            }

            // For example, 40 apples with ApplesForSpin at 50 only refreshes the buttons and
            // returns without spinning.
            if (ApplesValue < ApplesForSpin)
            {
                UpdateCounters();
                return;
            }

            ApplesValue -= ApplesForSpin;
            // The cost is saved before the spin, so it is kept even if the screen closes before
            // the prize is read.
            PlayerPrefs.SetInt("Apples", (int)ApplesValue);
            if (CustomizationMain.UI)
            {
                CustomizationMain.UI.UpdateCounters();
            }
            if (StartSceneUIMain.Instance)
            {
                StartSceneUIMain.Instance.UpdateCounters();
            }
            Instance.UpdateCounters();

            LastSpinForce = Random.Range(-800, -1200);
            // The torque is negative, which turns the wheel clockwise in Unity 2D.
            SpinRigid.AddTorque(LastSpinForce);
            Launched = true;

            // Particles needs at least three entries; the third one plays on every spin.
            Particles[2].Emit(50);

            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("Turn", "Turn");
            AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
        }
        void CheckPrize()
        {
            // eulerAngles.z lies in [0, 360), so the sector index runs from 0 to 7; for example,
            // 100 degrees gives 100 / 45 = 2.2, truncated to sector 2. The clamps keep the index
            // valid when Prizes has fewer than eight entries.
            float Angle = SpinRigid.transform.rotation.eulerAngles.z;
            int Index = (int)(Angle / 45);
            if (Index < 0)
            {
                Index = 0;
            }
            if (Index >= Prizes.Count)
            {
                Index = Prizes.Count - 1;
            }

            PrizeClass Prize = Prizes[Index];
            // Any real prize plays the fanfare, and an empty sector plays Bang1.
            if (Prize.Type != PrizeType.None)
            {
                SoundPlay("Fanfare1");
            }
            else
            {
                SoundPlay("Bang1");
            }

            if (Prize.Type == PrizeType.Apples)
            {
                // When the key is missing, the prize count is stored directly, the same as adding
                // to 0.
                if (PlayerPrefs.HasKey("Apples"))
                {
                    int AppleCur = PlayerPrefs.GetInt("Apples");
                    AppleCur += Prize.PrizeCount;

                    PlayerPrefs.SetInt("Apples", AppleCur);
                }
                else
                {
                    PlayerPrefs.SetInt("Apples", Prize.PrizeCount);
                }


                // The prize count, cast to short, sets the burst size, so the number of particles
                // matches the amount won; the parent object is then activated to show the effect.
                Particles[Prize.ParticleIndex].emission.SetBurst(
                    0,
                    new ParticleSystem.Burst(0, (short)Prize.PrizeCount, (short)Prize.PrizeCount));
                Particles[Prize.ParticleIndex].transform.parent.gameObject.SetActive(true);

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("AddPrize", "Apples_" + Prize.PrizeCount);
                AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
            }
            else
            if (Prize.Type == PrizeType.Beer)
            {
                if (PlayerPrefs.HasKey("Beer"))
                {
                    int BeerCur = PlayerPrefs.GetInt("Beer");
                    BeerCur += Prize.PrizeCount;

                    PlayerPrefs.SetInt("Beer", BeerCur);
                }
                else
                {
                    PlayerPrefs.SetInt("Beer", Prize.PrizeCount);
                }

                Particles[Prize.ParticleIndex].emission.SetBurst(
                    0,
                    new ParticleSystem.Burst(0, (short)Prize.PrizeCount, (short)Prize.PrizeCount));
                Particles[Prize.ParticleIndex].transform.parent.gameObject.SetActive(true);

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("AddPrize", "Beer_" + Prize.PrizeCount);
                AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
            }
            else
            if (Prize.Type == PrizeType.Key)
            {
                // Keys go to Challenges.ChallengesMain rather than to PlayerPrefs here.
                Challenges.ChallengesMain.AddKeys(Prize.PrizeCount);

                Particles[Prize.ParticleIndex].emission.SetBurst(
                    0,
                    new ParticleSystem.Burst(0, (short)Prize.PrizeCount, (short)Prize.PrizeCount));
                Particles[Prize.ParticleIndex].transform.parent.gameObject.SetActive(true);

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("AddPrize", "Key_" + Prize.PrizeCount);
                AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
            }
            else
            {
                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("AddPrize", "Empty");
                AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
            }

            // Refreshing the other screens and this one after the award lets every open counter
            // ease to the new total.
            if (StartSceneUIMain.Instance)
            {
                StartSceneUIMain.Instance.UpdateCounters();
            }
            if (CustomizationMain.UI)
            {
                CustomizationMain.UI.UpdateCounters();
            }
            UpdateCounters();
        }

        /// <summary>
        /// A missing key counts as 0. Only the target values change here; Update carries the labels
        /// to them over the next frames.
        /// </summary>
        public void UpdateCounters()
        {
            if (PlayerPrefs.HasKey("Beer"))
            {
                BeerValue = PlayerPrefs.GetInt("Beer");
            }
            else
            {
                BeerValue = 0;
            }

            if (PlayerPrefs.HasKey("Apples"))
            {
                ApplesValue = PlayerPrefs.GetInt("Apples");
            }
            else
            {
                ApplesValue = 0;
            }

            // Exactly one of the two buttons stays active: spin when affordable, video otherwise.
            if (ApplesValue < ApplesForSpin)
            {
                SpinButton.SetActive(false);
                VideoButton.SetActive(true);
            }
            else
            {
                SpinButton.SetActive(true);
                VideoButton.SetActive(false);
            }
        }

        public void ShowRewardedVideo()
        {
            // Starts a 10-second pending state; Update keeps the video button hidden until the
            // callback sets a negative value or the timer runs out.
            LoadingTimer = 10;
            // RewardedVideoResponse is passed as the callback and receives the ad state as an int.
            ADS.ADSMain.ShowRewarded(RewardedVideoResponse);

            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("RewardedVideo", "Request");
            AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
        }
        public void RewardedVideoResponse(int state)
        {
            // Rewarded and Closed both set -1000, which brings the button back without the error
            // message; any other state sets -1, so Update shows the message.
            if (state == (int)ADS.ADSMain.RewardedState.Rewarded)
            {
                LoadingTimer = -1000;
                int Val = PlayerPrefs.GetInt("Apples");
                // Each rewarded video adds 25 apples; a missing key reads as 0.
                Val += 25;
                PlayerPrefs.SetInt("Apples", Val);

                UpdateCounters();
                StartSceneUIMain.Instance.UpdateCounters();

                if (Instance)
                {
                    Instance.UpdateCounters();
                }

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("RewardedVideo", "Rewarded");
                AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
            }
            else
            if (state == (int)ADS.ADSMain.RewardedState.Closed)
            {
                LoadingTimer = -1000;

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("RewardedVideo", "Closed");
                AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
            }
            else
            {
                LoadingTimer = -1;

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("RewardedVideo", "LoadFailed");
                AppMetrica.Instance.ReportEvent("PrizeSpin", Param);
            }
        }

        public void SoundPlay(string sound)
        {
            AudioMain.Instance.PlaySound(sound, false);
        }
        public void SoundPlay(string sound, bool force = false)
        {
            AudioMain.Instance.PlaySound(sound, force);
        }

        public void MiniADClick()
        {
            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("MiniADClick", "PrizeSpin");
            AppMetrica.Instance.ReportEvent("ADS", Param);

            // Opens the link of the entry picked in Start or in the latest Show.
            Application.OpenURL(CurrentMiniAd.Link);
        }

        /// <summary>
        /// Shared by Update, ShowRewardedVideo and RewardedVideoResponse, with the states described
        /// in Update.
        /// </summary>
        float LoadingTimer;
        public static void OpenWindow(Transform parent)
        {
            if (!PrizeSpinMain.Instance)
            {
                // The new instance's Awake sets Instance, so later calls take the else branch and
                // reuse it.
                GameObject Prefab = ResourcesLoader.Loader.Load("UI/PrizeSpin", typeof(GameObject)) as GameObject;
                GameObject Obj = Instantiate(Prefab);
                Obj.transform.SetParent(parent);
                // SetParent keeps world scale by default, so the local scale is reset to one.
                Obj.transform.localScale = Vector3.one;
                Obj.transform.SetAsLastSibling();
                Obj.transform.position = new Vector3(1200, 0, 0);
            }
            else
            {
                PrizeSpinMain.Instance.Show();
            }
        }
    }

}
