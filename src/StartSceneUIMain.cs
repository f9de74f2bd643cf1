/*
 * Drives the start screen: on Start it restores time scale, fills the apple and best-score
 * counters, picks the dagger sprite, requests ads, and decides from a static per-run attempt count
 * and PlayerPrefs flags which review, remove-ads, bonus-game and apples-bonus buttons appear.
 * Update fades the whole canvas group in or out per UIState, runs a countdown that turns an
 * unanswered rewarded-video request into a "not available" message, and refreshes the apples-bonus
 * timer text about once a second. Button handlers open windows by instantiating a Resources prefab
 * under this transform or re-showing an existing singleton, and report analytics events through
 * AppMetrica. The static fields keep their values across reloads of the scene, while Instance
 * points at the latest copy.
 */
using ADS;
using Audio;
using BonusGame;
using Challenges;
using ContentShop;
using Customization;
using Customization.UI;
using MiniWindows;
using SettingsUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main script for UI at StartScene
/// </summary>
public class StartSceneUIMain : MonoBehaviour
{
    /// <summary>
    /// States of start UI
    /// </summary>
    public enum State
    {
        Show,
        Hide
    }

    /// <summary>
    /// Dagger sprite at UI
    /// </summary>
    public Image DaggerSprite;
    /// <summary>
    /// Text for BestScoreCounter
    /// </summary>
    public Text BestScoreCounter;
    /// <summary>
    /// Text for ApplesCounter
    /// </summary>
    public Text ApplesCounter;
    /// <summary>
    /// Button for Remove Ads
    /// </summary>
    public GameObject NoAdsButton;
    /// <summary>
    /// Button for review
    /// </summary>
    public GameObject ReviewButton;
    /// <summary>
    /// Button for bonus game button
    /// </summary>
    public GameObject BonusGameButton;
    /// <summary>
    /// Button for apples bonus at game menu
    /// </summary>
    public GameObject ApplesBonusButton;
    /// <summary>
    /// Text on Apples Bonus Button
    /// </summary>
    public Text ApplesBonusText;
    /// <summary>
    /// Text on Apples Bonus Time
    /// </summary>
    public Text ApplesBonusTime;
    /// <summary>
    /// GameObject with Loading animation
    /// </summary>
    public GameObject ApplesBonusLoading;
    /// <summary>
    /// Shows the next multiplier and the remaining hh:mm:ss of the active apples bonus, rewritten
    /// by Update.
    /// </summary>
    public Text ApplesBonusTimer;
    /// <summary>
    /// Seconds left until Update next recomputes the bonus countdown, so the date parsing runs
    /// about once a second rather than every frame.
    /// </summary>
    private float ApplesBonusTimerCheck = 1f;
    /// <summary>
    /// Text for messages
    /// </summary>
    public Text MessageText;
    /// <summary>
    /// Canvas group of start UI
    /// </summary>
    public CanvasGroup CG;
    /// <summary>
    /// Current state of start UI
    /// </summary>
    public State UIState;

    /// <summary>
    /// Preview game score
    /// </summary>
    static int PreviewScore;
    /// <summary>
    /// Current game score
    /// </summary>
    static int CurrentScore;
    /// <summary>
    /// Game start attempts
    /// </summary>
    static int Attempts;
    /// <summary>
    /// Is it first launch or not
    /// </summary>
    static bool FirstLaunch = true;
    /// <summary>
    /// Frame for a click button
    /// </summary>
    bool ClickFrame;
    /// <summary>
    /// Timer for waiting ad loading
    /// </summary>
    float LoadAdTimer = 0;
    /// <summary>
    /// Save instance
    /// </summary>
    public static StartSceneUIMain Instance { get; set; }
    /// <summary>
    /// Reset click frame
    /// </summary>
    private void LateUpdate()
    {
        // Runs after every Update of the frame, so ClickFrame only blocks repeat calls to
        // PlayRewardedVideo within the same frame.
        ClickFrame = false;

    }
    /// <summary>
    /// Save instance and clear challenge.
    /// </summary>
    private void Awake()
    {
        // Other scripts reach the start UI through this static property; it points at whichever
        // copy woke last.
        Instance = this;
        // Coming back to the start screen leaves no challenge active.
        ChallengesMain.ActiveChallenge = null;
    }
    /// <summary>
    /// Start UI attempt
    /// </summary>
    private void Start()
    {
        // Restores normal time so the fades and timers in Update, which scale by Time.deltaTime,
        // run at full speed even if an earlier scene changed the time scale.
        Time.timeScale = 1f;
        UpdateCounters();
        CustomizationMain.LoadData();
        CheckDaggerSprite();

        // Ads stay on unless the Disable_Ads key exists and equals 1.
        bool _Ads = true;
        //ADS off
        if (PlayerPrefs.HasKey("Disable_Ads") && PlayerPrefs.GetInt("Disable_Ads") == 1) _Ads = false;

        //Ads block
        if (_Ads && FirstLaunch == false) ADSMain.ShowInterstitial();
        // The interstitial above is skipped on the first start-screen load of a run, while the
        // banner is requested on every load when ads are on.
        if (_Ads) ADSMain.RequestBanner();

        // Attempts and FirstLaunch are static, so they survive scene reloads: the first load
        // leaves Attempts at 0 and each later return adds one, e.g. the third visit gives 2.
        if (FirstLaunch == false) Attempts++;

        FirstLaunch = false;

        #region Open Rate as Version Control
        // From the second return onward the review button appears unless RateApp is stored with a
        // value other than 0.
        if (Attempts >= 2)
        {
            if (PlayerPrefs.HasKey("RateApp"))
            {
                if (PlayerPrefs.GetInt("RateApp") == 0)
                {
                    ReviewButton.SetActive(true);
                }
                else
                {
                    ReviewButton.SetActive(false);
                }
            }
            else
            {
                ReviewButton.SetActive(true);
            }
        }
        else
        {
            ReviewButton.SetActive(false);
        }

        // The remove-ads button appears only on the visit where Attempts is exactly 3, and then
        // only if Disable_Ads is missing or 0.
        if (Attempts == 3)
        {
            if (PlayerPrefs.HasKey("Disable_Ads"))
            {
                if (PlayerPrefs.GetInt("Disable_Ads") == 0)
                {
                    NoAdsButton.SetActive(true);
                }
                else
                {
                    NoAdsButton.SetActive(false);
                }
            }
            else
            {
                NoAdsButton.SetActive(true);
            }
        }
        else
        {
            NoAdsButton.SetActive(false);
        }
        #endregion

        #region BonusGame & Apples
        // Both bonus buttons keep their scene state until a best score has been saved; after that,
        // a true result from BonusGameMain.LoadData offers the bonus game, otherwise the
        // apples-bonus offer is checked instead.
        if (PlayerPrefs.HasKey("BestScore"))
        {
            if (BonusGameMain.LoadData()) BonusGameButton.SetActive(true);
            else
            {
                BonusGameButton.SetActive(false);
                ApplesBonusCheck();
            }
        }
        #endregion

        // Reports that the start screen finished loading.
        Dictionary<string, object> EventValue = new Dictionary<string, object>();
        EventValue.Add("StartScreen", "Loaded");
        AppMetrica.Instance.ReportEvent("InGame", EventValue);

        // Requests a rewarded video up front, so one may be loaded when PlayRewardedVideo or
        // ShowApplesBonusVideo checks ADSMain.rewardBasedVideo.
        ADSMain.RequestRewardedVideo(false, null);
    }
    /// <summary>
    /// UI animation & Texts
    /// </summary>
    private void Update()
    {
        #region UIAndMessageStates

        // Alpha moves 2 units per second, so a full fade takes half a second; hiding disables
        // input at once, and showing restores input at once while alpha fades back up.
        if (UIState == State.Hide)
        {
            CG.alpha = Mathf.MoveTowards(CG.alpha, 0, Time.deltaTime * 2f);
            CG.interactable = false;
            CG.blocksRaycasts = false;
        }
        else
        {
            if (CG.alpha != 1) CG.alpha = Mathf.MoveTowards(CG.alpha, 1, Time.deltaTime * 2f);
            if (CG.interactable == false) CG.interactable = true;
            if (CG.blocksRaycasts == false) CG.blocksRaycasts = true;
        }

        // LoadAdTimer encodes the rewarded-video request: positive counts down while waiting,
        // -1000 means a callback closed it quietly, and any other negative value shows the failure
        // message. In every negative case the apples-bonus labels return, the loading indicator
        // hides and the timer goes back to 0.
        if (LoadAdTimer < 0f)
        {
            if (LoadAdTimer > -1000)
            {
                MessageText.text = "VIDEO IS NOT AVAILABLE. TRY AGAIN LATER";
                MessageText.color = Color.red;
            }
            LoadAdTimer = 0f;
            ApplesBonusText.gameObject.SetActive(true);
            ApplesBonusTime.gameObject.SetActive(true);
            ApplesBonusLoading.SetActive(false);
        }
        else if (LoadAdTimer > 0f)
        {
            // Above 1 the timer drops by real time; once below 1 it drops by a whole unit in one
            // frame and goes negative, e.g. 0.6 becomes -0.4. Starting from 10, about nine seconds
            // without a callback therefore shows the failure message on the next frame.
            if (LoadAdTimer < 1f) LoadAdTimer--; //Custom check for initialize
            else LoadAdTimer -= Time.deltaTime;
        }

        // Fades any message toward transparent; each frame closes a Time.deltaTime share of the
        // remaining gap.
        if (MessageText.color != Color.clear) MessageText.color = Color.Lerp(MessageText.color, Color.clear, Time.deltaTime * 1f);
        #endregion

        // While a bonus is active its end is LastApplesVideo plus 300 seconds plus 300 per level,
        // e.g. ApplesBonus 1 ends 600 seconds after the video; the label shows the next multiplier
        // and zero-padded fields, e.g. "x2 00:07:05".
        if (BonusGameMain.Data.ApplesBonus > 0)
        {
            ApplesBonusTimerCheck -= Time.deltaTime;

            if (ApplesBonusTimerCheck <= 0f)
            {
                DateTime last = DateTime.Parse(BonusGameMain.Data.LastApplesVideo);
                DateTime time = last.AddSeconds(300 + (BonusGameMain.Data.ApplesBonus * 300));
                DateTime now = DateTime.UtcNow;

                if (now < time)
                {
                    TimeSpan span = time.Subtract(now);

                    string hour = span.Hours.ToString();
                    if (span.Hours < 10) hour = "0" + span.Hours;

                    string min = span.Minutes.ToString();
                    if (span.Minutes < 10) min = "0" + span.Minutes;

                    string sec = span.Seconds.ToString();
                    if (span.Seconds < 10) sec = "0" + span.Seconds;

                    ApplesBonusTimer.text = "x" + (BonusGameMain.Data.ApplesBonus + 1) + " " + hour + ":" + min + ":" + sec;
                    // The one-second wait restarts only while time remains; after the end time the
                    // check stays at or below zero and the comparison repeats every frame.
                    ApplesBonusTimerCheck = 1f;
                }
            }
        }
    }
    /// <summary>
    /// Load game Game scene
    /// </summary>
    public void PlayGame()
    {

        Dictionary<string, object> EventValue = new Dictionary<string, object>();
        EventValue.Add("StartScreen", "PlayGame");
        AppMetrica.Instance.ReportEvent("InGame", EventValue);

        // Loads the scene at build index 1.
        SceneManager.LoadScene(1);
    }
    /// <summary>
    /// Call reward based video
    /// </summary>
    public void PlayRewardedVideo()
    {
        // A second press in the same frame is ignored; LateUpdate clears the flag.
        if (ClickFrame) return;
        ClickFrame = true;
        // Without a loaded rewarded video nothing is shown and no timer starts.
        if (ADSMain.rewardBasedVideo == null)
        {
            return;
        }

        Dictionary<string, object> EventValue = new Dictionary<string, object>();
        EventValue.Add("StartScreen", "AddApplesVideo");
        AppMetrica.Instance.ReportEvent("InGame", EventValue);


        // Starts the wait that Update turns into the failure message if RewardForVideo does not
        // answer first.
        LoadAdTimer = 10f;
        ADSMain.ShowRewarded(RewardForVideo);
    }
    /// <summary>
    /// Reward for Video
    /// </summary>
    /// <param name="state"></param>
    public void RewardForVideo(int state)
    {
        // Rewarded and Closed both set -1000, which Update treats as finished without a message;
        // Failed sets -1, which shows the message on the next frame. Any other state leaves the
        // countdown running.
        if (state == (int)ADSMain.RewardedState.Rewarded)
        {
            LoadAdTimer = -1000;
        }
        else if (state == (int)ADSMain.RewardedState.Closed)
        {
            LoadAdTimer = -1000;
        }
        else if (state == (int)ADSMain.RewardedState.Failed)
        {
            LoadAdTimer = -1f;
        }
    }
    /// <summary>
    /// Buy specific item via store
    /// </summary>
    /// <param name="ProductID"></param>
    public void BuyProduct(string ProductID)
    {
        PurchasesMain.Instance.BuyProductID(ProductID);
    }
    /// <summary>
    /// Open the rate app.
    /// </summary>
    public void OpenReview()
    {
        //Check already rated or not
        if (PlayerPrefs.HasKey("RateApp") && PlayerPrefs.GetInt("RateApp") == 1)
        {
            // A stored RateApp of 1 hides the button instead of opening the window.
            ReviewButton.SetActive(false);
            return;
        }

        //Summon new one or cal old
        if (!RateApp.Instance)
        {
            // The first call instantiates the window from Resources under this transform, at unit
            // scale and as the last sibling so it draws above the rest of the start UI; later
            // calls re-show the existing singleton.
            GameObject RateAppPrefab = ResourcesLoader.Loader.Load("UI/RateApp", typeof(GameObject)) as GameObject;
            GameObject newRateApp = Instantiate(RateAppPrefab);
            newRateApp.transform.SetParent(transform);
            newRateApp.transform.localScale = Vector3.one;
            newRateApp.transform.SetAsLastSibling();
        }
        else
        {
            RateApp.Instance.Show();
        }
    }
    /// <summary>
    /// Show or hide start UI
    /// </summary>
    /// <param name="state"></param>
    public void ShowUI(bool state)
    {
        // false maps to Hide and true to Show; Update does the actual fade.
        if (!state) UIState = State.Hide;
        else UIState = State.Show;
    }
    /// <summary>
    /// Open customization UI
    /// </summary>
    public void OpenCustomization()
    {
        // Same pattern as OpenReview: build the customization window once from Resources, then
        // re-show it through its singleton.
        if (UIMain.Instance == null)
        {
            GameObject CustomizationPrefab = ResourcesLoader.Loader.Load("UI/Customization", typeof(GameObject)) as GameObject;
            GameObject newCustomization = Instantiate(CustomizationPrefab);
            newCustomization.transform.SetParent(transform);
            newCustomization.transform.localScale = Vector3.one;
            newCustomization.transform.SetAsLastSibling();
        }
        else
        {
            UIMain.Instance.Show();
        }
    }
    /// <summary>
    /// Open window with challenges
    /// </summary>
    public void OpenChallenges()
    {
        ChallengesMain.OpenWindow(transform);
    }
    /// <summary>
    /// Open window with ad wheel
    /// </summary>
    public void OpenPrizeSpin()
    {
        PrizeSpin.PrizeSpinMain.OpenWindow(this.transform);
    }
    /// <summary>
    /// Check dagger sprite and change it
    /// </summary>
    public void CheckDaggerSprite()
    {
        // Uses only the first selected dagger and reloads its sprite from Textures/Pongs only when
        // the current sprite name differs, e.g. id 4 needs a sprite named Type4.
        for (int i = 0; i < CustomizationMain.Data.Daggers.Count; i++)
        {
            if (CustomizationMain.Data.Daggers[i].selected)
            {
                if (DaggerSprite.sprite.name != "Type" + CustomizationMain.Data.Daggers[i].id)
                {
                    DaggerSprite.sprite = ResourcesLoader.Loader.Load("Textures/Pongs/Type" + CustomizationMain.Data.Daggers[i].id, typeof(Sprite)) as Sprite;
                }
                break;
            }
        }
    }
    /// <summary>
    /// Update apples and best score
    /// </summary>
    public void UpdateCounters()
    {
        // Missing keys show 0.
        if (PlayerPrefs.HasKey("Apples"))
        {
            ApplesCounter.text = PlayerPrefs.GetInt("Apples").ToString();
        }
        else ApplesCounter.text = "0";

        if (PlayerPrefs.HasKey("BestScore"))
        {
            BestScoreCounter.text = PlayerPrefs.GetInt("BestScore").ToString();
        }
        else BestScoreCounter.text = "0";

    }

    /// <summary>
    /// Show button for bonus game
    /// </summary>
    public void OpenBonusGame()
    {
        // Does nothing if BonusGameMain.LoadData returns false or a bonus-game window already
        // exists.
        if (!BonusGameMain.LoadData())
        {
            return;
        }

        if (BonusGameMain.UI != null)
        {
            return;
        }

        // Saves bonus data with true before the window is built; the button is then animated away
        // and the apples-bonus offer rechecked.
        BonusGameMain.SaveData(true);
        GameObject newBonusGameUI = Instantiate(ResourcesLoader.Loader.Load("UI/BonusGame", typeof(GameObject)) as GameObject);
        newBonusGameUI.transform.SetParent(this.transform);
        newBonusGameUI.transform.localScale = Vector3.one;
        newBonusGameUI.transform.SetAsLastSibling();
        this.BonusGameButton.GetComponent<Animator>().SetBool("Hide", true);
        ApplesBonusCheck();
    }
    /// <summary>
    /// Check apples rate on start UI
    /// </summary>
    private void ApplesBonusCheck()
    {
        // When an apples bonus is on offer the labels come from the current level, e.g.
        // ApplesBonus 0 gives "X2 APPLES" and "10 min", level 1 gives X3 and 15 min.
        if (BonusGameMain.ApplesBonusCheck())
        {
            ApplesBonusText.text = "X" + (BonusGameMain.Data.ApplesBonus + 2) + " APPLES";
            ApplesBonusTime.text = ((BonusGameMain.Data.ApplesBonus + 2) * 5) + " min";
            ApplesBonusButton.SetActive(true);
        }
        else
        {
            if (ApplesBonusButton.activeSelf) ApplesBonusButton.SetActive(false);
        }
    }
    /// <summary>
    /// Show apples rate video
    /// </summary>
    public void ShowApplesBonusVideo()
    {
        // Needs a loaded video and no request in flight, since a positive LoadAdTimer means one is
        // still pending.
        if (ADSMain.rewardBasedVideo == null) return;
        if (LoadAdTimer > 0f) return;
        LoadAdTimer = 10f;
        // Swaps the bonus labels for the loading indicator until ApplesRewardedVideo or the
        // timeout in Update restores them.
        ApplesBonusText.gameObject.SetActive(false);
        ApplesBonusTime.gameObject.SetActive(false);
        ApplesBonusLoading.SetActive(true);
        ADSMain.ShowRewarded(ApplesRewardedVideo);

        Dictionary<string, object> EventValue = new Dictionary<string, object>();
        EventValue.Add("ApplesRateVideo", "Request");
        AppMetrica.Instance.ReportEvent("ApplesRateVideo", EventValue);
    }
    /// <summary>
    /// Return info about rewarded video state
    /// </summary>
    /// <param name="state"></param>
    public void ApplesRewardedVideo(int state)
    {
        // Only the Rewarded state passes the reward on to BonusGameMain; every state other than
        // Rewarded and Closed counts as a load failure and shows the message through LoadAdTimer
        // -1.
        if (state == (int)ADSMain.RewardedState.Rewarded)
        {
            LoadAdTimer = -1000;
            BonusGameMain.ApplesRewardedVideo(state);

            Dictionary<string, object> EventValue = new Dictionary<string, object>();
            EventValue.Add("ApplesRateVideo", "Rewarded");
            AppMetrica.Instance.ReportEvent("InGame", EventValue);
        }
        else if (state == (int)ADSMain.RewardedState.Closed)
        {
            LoadAdTimer = -1000;

            Dictionary<string, object> EventValue = new Dictionary<string, object>();
            EventValue.Add("ApplesRateVideo", "Closed");
            AppMetrica.Instance.ReportEvent("InGame", EventValue);
        }
        else //Failed (Not loaded)
        {
            LoadAdTimer = -1f;

            Dictionary<string, object> EventValue = new Dictionary<string, object>();
            EventValue.Add("ApplesRateVideo", "LoadFailed");
            AppMetrica.Instance.ReportEvent("InGame", EventValue);
        }

        // Restores the button labels and rechecks the offer, since a reward may have changed the
        // bonus level.
        ApplesBonusText.gameObject.SetActive(true);
        ApplesBonusTime.gameObject.SetActive(true);
        ApplesBonusLoading.SetActive(false);
        ApplesBonusCheck();
    }
    /// <summary>
    /// Disable main animation
    /// </summary>
    public void DisableMainAnim()
    {
        GetComponent<Animator>().enabled = false;
    }
    /// <summary>
    /// Play sound
    /// </summary>
    /// <param name="sound"></param>
    public void SoundPlay(string sound)
    {
        AudioMain.Instance.PlaySound(sound, false);
    }
    /// <summary>
    /// Open settings at start scene
    /// </summary>
    public void OpenSettings()
    {
        if (SettingsUIMain.Instance)
        {
            SettingsUIMain.Instance.Show();
        }
        else
        {
            GameObject SettingsPrefab = ResourcesLoader.Loader.Load("UI/Settings", typeof(GameObject)) as GameObject;
            GameObject newSettings = Instantiate(SettingsPrefab);
            newSettings.transform.SetParent(transform);
            newSettings.transform.localScale = Vector3.one;
            newSettings.transform.SetAsLastSibling();
        }
    }
    /// <summary>
    /// Custom Ads block
    /// </summary>
    public void CustomADLaunch()
    {
        // Shows the custom ad window only on the first start-screen load of a run, and only once a
        // best score exists.
        if (PlayerPrefs.HasKey("BestScore") && Attempts == 0)
        {
            if (CustomAds.Instance == null)
            {
                GameObject MiniWindowPrefab = ResourcesLoader.Loader.Load("UI/CustomAds", typeof(GameObject)) as GameObject;
                GameObject newGameObject = Instantiate(MiniWindowPrefab);
                newGameObject.transform.SetParent(transform);
                newGameObject.transform.localScale = Vector3.one;
                newGameObject.transform.SetAsLastSibling();
                // Places the window at x 1200 in world position, not local position.
                newGameObject.transform.position = new Vector3(1200f, 0f, 0f);
            }
            else
            {
                CustomAds.Instance.Show();
            }
        }
    }


}
