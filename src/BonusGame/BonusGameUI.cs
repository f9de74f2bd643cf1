/*
 * Runs a dagger-throwing bonus round on a UI canvas. A wheel spins at a speed that keeps changing
 * at random, the player fires a queue of daggers at it, and each dagger that sticks awards apples
 * or beer, which are saved in PlayerPrefs. Shot launches the front dagger, and DaggerScript
 * reports hits back through the static BonusGameMain.UI reference set in Awake; that calls
 * BonusPrizePerShot and, once the queue is empty, DestroyWheel. Update drives the rotation, the
 * hit bump, the queue sliding and the eased counter text every frame. Start records the apple,
 * beer and key totals so the results panel can show what this round added.
 */
using Audio;
using Challenges;
using Customization;
using Notifications;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BonusGame
{
    public class BonusGameUI : MonoBehaviour
    {
        /// <summary>
        /// Animator whose "End" bool is cleared by Show and set by Hide.
        /// </summary>
        public Animator Anim;
        public RectTransform WheelTrans;
        /// <summary>
        /// Only this image is scaled for the hit bump; WheelTrans carries the rotation and the
        /// stuck daggers.
        /// </summary>
        public RectTransform WheelImage;
        /// <summary>
        /// These bodies stay unsimulated until DestroyWheel turns on their simulation and gives
        /// each a random torque.
        /// </summary>
        public List<Rigidbody2D> WheelParts;
        /// <summary>
        /// Queue of unfired daggers; index 0 sits in the launch slot and is the next to fire.
        /// </summary>
        public List<DaggerScript> Daggers = new List<DaggerScript>();
        [HideInInspector]
        public List<DaggerScript> Launched = new List<DaggerScript>();
        /// <summary>
        /// Shared by two state machines: the scale bump uses Up, Down and Wait, while the rotation
        /// uses Up and Down to steer speed, Wait to hold it and Stop to end spinning.
        /// </summary>
        public enum WheelScale { Up, Down, Wait, Stop };
        public WheelScale WheelScaleState = WheelScale.Wait;
        public WheelScale WheelRotateState = WheelScale.Wait;
        /// <summary>
        /// Seconds until the rotation state is drawn again; it is reset to 1.5 after each draw.
        /// </summary>
        float RotationChangeTimer = 1.5f;
        public Text BeerCounter;
        /// <summary>
        /// Displayed value that eases toward BeerValue, which holds the saved total.
        /// </summary>
        float BeerValueLocal;
        float BeerValue;
        public Text ApplesCounter;
        float ApplesValueLocal;
        float ApplesValue;
        /// <summary>
        /// StartApples, StartBeer and StartKeys are the totals at the start of the round;
        /// DestroyWheel subtracts them to show the gains.
        /// </summary>
        int StartApples;
        int StartBeer;
        int StartKeys;
        /// <summary>
        /// Effect templates by index as used here: 0 apples, 1 beer, 2 the bounce-off burst, 3 the
        /// key. Copies are instantiated, and the templates stay in place.
        /// </summary>
        public List<GameObject> Particles = new List<GameObject>();
        /// <summary>
        /// Optional pickups on the wheel; only the ones Start activates take part in hit checks and
        /// in DestroyWheel.
        /// </summary>
        public List<GameObject> ExtraBonus = new List<GameObject>();
        public GameObject Results;
        public Text BeerResults;
        public Text ApplesResults;
        public Text KeysResults;
        public GameObject Tutor;
        /// <summary>
        /// StartSize and StartPos describe the launch slot, taken from the first dagger at Start;
        /// MoveDaggers eases the queue back to them.
        /// </summary>
        Vector2 StartSize;
        Vector2 StartPos;
        Vector2 TempVector;
        /// <summary>
        /// Base speed. _RotationSpeed is the current speed in degrees per second and stays between
        /// half and double the base, which is 25 to 100 at the default of 50.
        /// </summary>
        float RotationSpeed = 50f;
        float _RotationSpeed = 50f;
        /// <summary>
        /// Cooldown in seconds between shots. It starts at 0.15, so a tap in the first 0.15 s after
        /// opening is ignored.
        /// </summary>
        float ShootTimer = 0.15f;

        [System.Serializable]
        public class MiniAd
        {
            public Sprite Icon;
            public string Link;
        }
        /// <summary>
        /// One entry is picked at random in Start and again in each Show; an empty list would make
        /// the lookup at index 0 throw.
        /// </summary>
        public List<MiniAd> MiniADList = new List<MiniAd>();
        /// <summary>
        /// Fades in and takes clicks only after the wheel stops.
        /// </summary>
        public CanvasGroup MiniADCanvas;
        public Image MiniADIcon;
        MiniAd CurrentMiniAd;

        /// <summary>
        /// Runs before Start, so the static reference exists before any dagger fires or collides.
        /// </summary>
        void Awake()
        {
            BonusGameMain.UI = this;
        }
        void Start()
        {
            // The launch slot is read from the first queued dagger before any shot moves it.
            StartSize = Daggers[0].ThisTrans.sizeDelta;
            StartPos = Daggers[0].ThisTrans.anchoredPosition;
            // The initial speed is drawn between half and double the base, for example anywhere
            // from 25 to 100.
            _RotationSpeed = UnityEngine.Random.Range(RotationSpeed / 2, RotationSpeed * 2);
            // Loads the saved beer and apples so the baselines below have values.
            UpdateCounters();

            // Zero means not set yet. If the player truly has 0, the baseline stays 0, which gives
            // the same result.
            if (StartApples == 0)
            {
                StartApples = (int)ApplesValue;
            }
            if(StartBeer == 0)
            {
                StartBeer = (int)BeerValue;
            }
            // Keys come from the challenge data, so that data is loaded before the key baseline is
            // taken.
            ChallengesMain.LoadData();
            if(StartKeys == 0)
            {
                StartKeys = ChallengesMain.Data.Keys;
            }
            // The loop bound is drawn again on each pass: pass 0 always runs and pass 1 runs half
            // the time. Picks may repeat, so one or two pickups end up active.
            for (int i = 0; i < UnityEngine.Random.Range(1, 3); i++)
            {
                ExtraBonus[UnityEngine.Random.Range(0, ExtraBonus.Count)].SetActive(true);
            }

            // Applies the skin of the first selected entry to every queued dagger, loading the
            // sprite only when the current sprite's name differs; the break stops at that first
            // selected entry.
            for (int q = 0; q < CustomizationMain.Data.Daggers.Count; q++)
            {
                if (CustomizationMain.Data.Daggers[q].selected)
                {
                    if (Daggers[0].Image.sprite.name != "Type" + CustomizationMain.Data.Daggers[q].id)
                    {
                        Sprite SelectedSprite = (ResourcesLoader.Loader.Load("Textures/Pongs/Type" + CustomizationMain.Data.Daggers[q].id, typeof(Sprite))) as Sprite;
                        for (int w = 0; w < Daggers.Count; w++)
                        {
                            Daggers[w].Image.sprite = SelectedSprite;
                        }
                    }
                    break;
                }
            }

            // Picks the mini ad that appears once the wheel stops.
            CurrentMiniAd = MiniADList[UnityEngine.Random.Range(0, MiniADList.Count)];
            MiniADIcon.sprite = CurrentMiniAd.Icon;

            NotificationsMain.AddNotifi("new_bonus_game", 28800, 1, 1);
            AppMetrica.Instance.ReportEvent("BonusGame", new Dictionary<string, object> { { "Open", "Start" } });
        }

        public void Show()
        {
            Anim.SetBool("End", false);

            // A fresh ad is picked each time the window is shown again.
            CurrentMiniAd = MiniADList[UnityEngine.Random.Range(0, MiniADList.Count)];
            MiniADIcon.sprite = CurrentMiniAd.Icon;

            AppMetrica.Instance.ReportEvent("BonusGame", new Dictionary<string, object> { { "Open", "Show" } });
        }

        public void Hide()
        {
            Anim.SetBool("End", true);
            AppMetrica.Instance.ReportEvent("BonusGame", new Dictionary<string, object> { { "Open", "Hide" } });
        }

        void Update()
        {
            WheelRotation();
            WheelScaleWork();
            MoveDaggers();
            // Counters ease toward the saved totals. Each frame closes a deltaTime*5 share of the
            // gap, for example about 8 of a 100-apple gap at 60 fps, then snaps once within 1 so
            // the text settles on the exact number.
            if (BeerValue != BeerValueLocal)
            {
                BeerValueLocal = Mathf.Lerp(BeerValueLocal, BeerValue, Time.deltaTime * 5f);
                if (Math.Abs(BeerValue - BeerValueLocal) < 1)
                {
                    BeerValueLocal = BeerValue;
                }
                BeerCounter.text = ((int)BeerValueLocal).ToString();
            }
            if (ApplesValue != ApplesValueLocal)
            {
                ApplesValueLocal = Mathf.Lerp(ApplesValueLocal, ApplesValue, Time.deltaTime * 5f);
                if (Math.Abs(ApplesValue - ApplesValueLocal) < 1)
                {
                    ApplesValueLocal = ApplesValue;
                }
                ApplesCounter.text = ((int)ApplesValueLocal).ToString();
            }
            if (ShootTimer > 0)
            {
                ShootTimer -= Time.deltaTime;
            }
            // The ad fades in at 5 alpha per second (about 0.2 s for a full fade) and is clickable
            // only after DestroyWheel sets Stop; in any other state it fades out and stops
            // catching clicks.
            if (WheelRotateState == WheelScale.Stop)
            {
                if (MiniADCanvas.alpha < 1)
                {
                    MiniADCanvas.alpha = Mathf.MoveTowards(MiniADCanvas.alpha, 1, Time.deltaTime * 5f);
                }
                if (!MiniADCanvas.blocksRaycasts)
                {
                    MiniADCanvas.blocksRaycasts = true;
                }
            }else
            {
                if (MiniADCanvas.alpha > 0)
                {
                    MiniADCanvas.alpha = Mathf.MoveTowards(MiniADCanvas.alpha, 0, Time.deltaTime * 5f);
                }
                if (MiniADCanvas.blocksRaycasts)
                {
                    MiniADCanvas.blocksRaycasts = false;
                }
            }
        }

        void WheelRotation()
        {
            // Stop is final here, because no code in this class sets another rotation state
            // afterward.
            if (WheelRotateState == WheelScale.Stop)
            {
                return;
            }
            RotationChangeTimer -= Time.deltaTime;
            if (RotationChangeTimer <= 0)
            {
                RotationChangeTimer = 1.5f;
                // Range(0, 3) excludes 3, so the draw is Up, Down or Wait and never Stop.
                BonusGameMain.UI.WheelRotateState = (WheelScale)UnityEngine.Random.Range(0, 3);
            }
            // Rotates about the negative z axis by speed times frame time; stuck daggers are
            // children of WheelTrans and turn with it.
            WheelTrans.Rotate(Vector3.back * (Time.deltaTime * _RotationSpeed));
            if (WheelRotateState == WheelScale.Up)
            {
                // Speed changes by at most 50 per second, for example from 50 up to the 100
                // ceiling in one second.
                _RotationSpeed = Mathf.MoveTowards(_RotationSpeed, RotationSpeed * 2, Time.deltaTime * 50);
            }else if (WheelRotateState == WheelScale.Down)
            {
                _RotationSpeed = Mathf.MoveTowards(_RotationSpeed, RotationSpeed / 2, Time.deltaTime * 50);
            }
        }

        void WheelScaleWork()
        {
            // Bump played when a dagger sticks. The scale grows quickly to 1.05, and the exact
            // equality check works because MoveTowards lands exactly on its target.
            if (WheelScaleState == WheelScale.Up)
            {
                WheelImage.localScale = Vector3.MoveTowards(WheelImage.localScale, Vector3.one * 1.05f, Time.deltaTime * 10);
                if (WheelImage.localScale == Vector3.one * 1.05f)
                {
                    WheelScaleState = WheelScale.Down;
                }
            }else if (WheelScaleState == WheelScale.Down)
            {
                WheelImage.localScale = Vector3.Lerp(WheelImage.localScale, Vector3.one, Time.deltaTime * 10);
                // Lerp only approaches 1, so a 0.01 tolerance ends the bump.
                if (Vector3.Distance(WheelImage.localScale, Vector3.one) <= 0.01f)
                {
                    WheelScaleState = WheelScale.Wait;
                }
            }
        }

        public void Shot()
        {
            if (Daggers.Count == 0)
            {
                return;
            }
            // The cooldown keeps rapid taps from firing several daggers within 0.15 s.
            if (ShootTimer > 0)
            {
                return;
            }
            // The first shot dismisses the tutorial hint.
            if (Tutor.activeSelf)
            {
                Tutor.SetActive(false);
            }
            // Turns on physics and pushes the dagger along its own up axis; DaggerScript handles
            // the hit.
            Daggers[0].Rigid.simulated = true;
            Daggers[0].Collider.enabled = true;
            Daggers[0].CurrentState = DaggerScript.State.Launch;
            Daggers[0].Rigid.AddRelativeForce(Vector2.up * 20000f);
            // Removing it from Daggers makes MoveDaggers slide the next dagger into the slot. An
            // empty Daggers list later tells DaggerScript the round is over.
            Launched.Add(Daggers[0]);
            Daggers.RemoveAt(0);
            ShootTimer = 0.15f;
            // Range(4, 6) picks Blade4 or Blade5.
            AudioMain.Instance.PlaySound("Blade" + UnityEngine.Random.Range(4, 6), false);
        }

        void MoveDaggers()
        {
            if (Daggers.Count == 0)
            {
                return;
            }
            // Runs only while the front dagger is away from the launch slot, or the next one from
            // its place. The front one moves into that slot; the others line up 60 units apart
            // leftward, 100 units below it.
            if(Daggers[0].ThisTrans.anchoredPosition != StartPos || Daggers[0].ThisTrans.sizeDelta != StartSize
                || Daggers.Count > 1 && Daggers[1].ThisTrans.anchoredPosition != new Vector2(StartPos.x - 60, StartPos.y - 100))
            {
                for (int d = 0; d < Daggers.Count; d++)
                {
                    if (d == 0)
                    {
                        // The front dagger moves at 500 units per second and resizes at 2000 units
                        // per second.
                        Daggers[d].ThisTrans.anchoredPosition = Vector2.MoveTowards(Daggers[d].ThisTrans.anchoredPosition, StartPos, Time.deltaTime * 500f);
                        Daggers[d].ThisTrans.sizeDelta = Vector2.MoveTowards(Daggers[d].ThisTrans.sizeDelta, StartSize, Time.deltaTime * 2000f);
                    }
                    else
                    {
                        // Dagger d targets 60*d left of the slot and 100 below it; for example, d
                        // = 2 goes 120 left, moving at 200 units per second.
                        TempVector = StartPos;
                        TempVector.Set(StartPos.x - 60 * d, StartPos.y - 100);
                        Daggers[d].ThisTrans.anchoredPosition = Vector2.MoveTowards(Daggers[d].ThisTrans.anchoredPosition, TempVector, Time.deltaTime * 200);
                    }
                }
            }
        }

        /// <summary>
        /// Called once for each dagger that sticks.
        /// </summary>
        public void BonusPrizePerShot()
        {
            // Range(0, 6) gives 0 to 5. A roll of 1 (one in six) gives 1 or 2 beer; any other roll
            // gives 3 to 10 apples.
            int type = 0;
            int count = UnityEngine.Random.Range(3, 11);
            if (UnityEngine.Random.Range(0, 6) == 1)
            {
                type = 1;
                count = UnityEngine.Random.Range(1, 3);
            }
            // The burst size is written to the template before cloning, so the copy's burst emits
            // count particles.
            Particles[type].transform.GetChild(0).GetComponent<ParticleSystem>().emission.SetBurst(0, new ParticleSystem.Burst(0, (short)count, (short)count));
            GameObject m = Instantiate(BonusGameMain.UI.Particles[type], BonusGameMain.UI.Particles[type].transform.position, BonusGameMain.UI.Particles[type].transform.rotation);
            m.transform.SetParent(BonusGameMain.UI.transform);
            m.SetActive(true);
            if (type == 0)
            {
                // Re-reads the saved total before adding, so an amount saved elsewhere is not
                // overwritten by this screen's older value.
                if (PlayerPrefs.HasKey("Apples"))
                {
                    ApplesValue = PlayerPrefs.GetInt("Apples");
                }
                ApplesValue += count;
                PlayerPrefs.SetInt("Apples", (int)ApplesValue);
            }
            if (type == 1)
            {
                if (PlayerPrefs.HasKey("Beer"))
                {
                    BeerValue = PlayerPrefs.GetInt("Beer");
                }
                BeerValue += count;
                PlayerPrefs.SetInt("Beer", (int)BeerValue);
            }
            // Refreshes this screen and the start screen; the customization and prize-spin screens
            // are updated only when their instances exist.
            UpdateCounters();
            StartSceneUIMain.Instance.UpdateCounters();
            if (Customization.UI.UIMain.Instance)
            {
                Customization.UI.UIMain.Instance.UpdateCounters();
            }
            if (PrizeSpin.PrizeSpinMain.Instance)
            {
                PrizeSpin.PrizeSpinMain.Instance.UpdateCounters();
            }
        }

        public void UpdateCounters()
        {
            // A missing key counts as 0.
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
        }

        /// <summary>
        /// Ends the round once the last dagger has landed.
        /// </summary>
        public void DestroyWheel()
        {
            AudioMain.Instance.PlaySound("Whoo1", true);
            // Range(0, 2) is 0 or 1, so half the rounds award one key, shown by a single-particle
            // key effect.
            if(UnityEngine.Random.Range(0, 2) == 1)
            {
                Particles[3].transform.GetChild(0).GetComponent<ParticleSystem>().emission.SetBurst(0, new ParticleSystem.Burst(0, (short)1, (short)1));
                GameObject m = Instantiate(BonusGameMain.UI.Particles[3], BonusGameMain.UI.Particles[3].transform.position, BonusGameMain.UI.Particles[3].transform.rotation);
                m.transform.SetParent(BonusGameMain.UI.transform);
                m.SetActive(true);
                ChallengesMain.AddKeys(1);
            }
            // Stop halts WheelRotation and lets the mini ad fade in.
            WheelRotateState = WheelScale.Stop;
            for (int j = 0; j < WheelParts.Count; j++)
            {
                WheelParts[j].simulated = true;
                WheelParts[j].AddTorque(UnityEngine.Random.Range(-100, 100));
            }
            // Null entries are daggers that bounced off and have already destroyed themselves.
            for (int d = 0; d < Launched.Count; d++)
            {
                if(Launched[d] == null)
                {
                    continue;
                }
                // Each released dagger gets heavy gravity and a random torque from -100 to 99.
                Launched[d].Collider.enabled = false;
                Launched[d].Rigid.freezeRotation = false;
                Launched[d].Rigid.constraints = RigidbodyConstraints2D.None;
                Launched[d].Rigid.gravityScale = 15;
                Launched[d].Rigid.simulated = true;
                Launched[d].Rigid.AddTorque(UnityEngine.Random.Range(-100, 100));
            }
            // Only pickups that are still active fall along with the wheel.
            for (int d = 0; d < ExtraBonus.Count; d++)
            {
                if (!ExtraBonus[d].activeSelf)
                {
                    continue;
                }
                Rigidbody2D R = ExtraBonus[d].GetComponent<Rigidbody2D>();
                R.freezeRotation = false;
                R.constraints = RigidbodyConstraints2D.None;
                R.gravityScale = 15;
                R.simulated = true;
                R.AddTorque(UnityEngine.Random.Range(-100, 100));
            }
            // Results are the current totals minus the Start baselines; for example, 57 apples now
            // against 40 at the start shows 17.
            BeerResults.text = ((int)BeerValue - StartBeer).ToString();
            ApplesResults.text = ((int)ApplesValue - StartApples).ToString();
            KeysResults.text = (ChallengesMain.Data.Keys - StartKeys).ToString();
            Results.SetActive(true);

            AppMetrica.Instance.ReportEvent("BonusGame", new Dictionary<string, object> { { "GameEnd", "End" } });
        }

        public void DestroyWindow()
        {
            Destroy(gameObject);
        }
        public void MiniADClick()
        {
            AppMetrica.Instance.ReportEvent("ADS", new Dictionary<string, object> { { "MiniADClick", "BonusGame" } });
            // Opens the link of the ad picked in Start or in the latest Show.
            Application.OpenURL(CurrentMiniAd.Link);
        }
    }
}
