/*
 * Wraps Google Mobile Ads banner, rewarded-video and interstitial ads behind static methods, and
 * reports each request, load, click and reward to AppMetrica as an "ADS" event. One ADSMain object
 * survives scene loads: Awake initializes the SDK, and Start hooks the shared rewarded-video
 * object and a first interstitial to the static handlers. Static flags record whether a rewarded
 * video or interstitial is loaded and whether a request should show it as soon as its load
 * callback fires, so callers can either preload or ask for an immediate show. Rewarded results
 * reach the caller through the stored RewardedDelegate as RewardedState integers.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ADS
{
    public class ADSMain : MonoBehaviour
    {
        /// <summary>
        /// The single live banner; RequestBanner destroys and replaces it, and DisableBanner
        /// expects it to be non-null.
        /// </summary>
        private static BannerView bannerView = null;
        public static RewardBasedVideoAd rewardBasedVideo;
        private static InterstitialAd interstitial;
        public static bool InterstitialLoaded;
        /// <summary>
        /// Set only by show requests and never cleared, so reward and close events of later videos
        /// keep reaching it until another show request replaces it.
        /// </summary>
        private static RewardedDelegate DelegateForVideo;

        public static bool RewardedVideoLoaded;
        /// <summary>
        /// Pending-show flags: when true, the matching load handler shows the ad the moment it
        /// loads and then clears the flag.
        /// </summary>
        private static bool ShowRewardedAfterLoad;
        private static bool ShowInterAfterLoad;
        public static ADSMain Instance { get; set; }

        private void Awake()
        {
            // The first instance wins; a later copy is destroyed before Init, so only the
            // surviving instance initializes the SDK.
            if (Instance == null)
                Instance = this;
            else
            {
                Destroy(gameObject);
                return;
            }
            Init();
            DontDestroyOnLoad(gameObject);
        }

        public void Start()
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            // The interstitial is created here because RequestInterstitial calls Destroy on it
            // unconditionally, so that method must not run before this Start.
            string adUnitIdIntesstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";
            interstitial = new InterstitialAd(adUnitIdIntesstitial);
            interstitial.OnAdLoaded += interstitialOnAdLoaded;
            interstitial.OnAdLeavingApplication += InterstitialOnAdLeaving;
        }

        public static void Init()
        {
            string appId = "YOUR_ADMOB_APP_ID";
            GoogleMobileAds.Api.MobileAds.Initialize(appId);
        }

        /// <summary>
        /// bannerLoaded only turns true in the loaded callback, so calls made while a banner is
        /// still loading each create another BannerView, after destroying the previous one.
        /// </summary>
        public static void RequestBanner()
        {
            // DisableBanner does not reset bannerLoaded, so after a banner has loaded once this
            // returns early.
            if (bannerLoaded)
                return;
            if (bannerView != null)
                bannerView.Destroy();
            string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
            bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
            bannerView.OnAdLoaded += BannerOnAdLoaded;
            bannerView.OnAdLeavingApplication += HandleBannerAdLeavingApplication;
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Banner", "Request");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
        }

        public static void RequestRewardedVideo(bool ShowAfterLoad = false, RewardedDelegate del = null)
        {
            // Show mode: with ShowRewarded(cb) and a video already loaded, both flags are cleared
            // and the video shows at once with no new load; otherwise the flag stays set and the
            // load handler shows it.
            if (ShowAfterLoad)
            {
                DelegateForVideo = del;
                ShowRewardedAfterLoad = ShowAfterLoad;
                if (RewardedVideoLoaded)
                {
                    RewardedVideoLoaded = false;
                    ShowRewardedAfterLoad = false;
                    rewardBasedVideo.Show();
                    return;
                }
            }
            else
            {
                // A plain preload does nothing when a video is already waiting, so a ready video
                // is not replaced.
                if (RewardedVideoLoaded)
                    return;
            }
            string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
            AdRequest request = new AdRequest.Builder().Build();
            rewardBasedVideo.LoadAd(request, adUnitId);
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Rewarded", "Request");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
        }

        public static void RequestInterstitial(bool ShowAfterLoad = false)
        {
            // An already loaded interstitial returns here without touching ShowInterAfterLoad;
            // ShowInterstitial handles that case by showing it directly.
            if (InterstitialLoaded)
                return;
            ShowInterAfterLoad = ShowAfterLoad;
            // An interstitial is single use, so each request loads a new one.
            interstitial.Destroy();
            interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
            interstitial.OnAdLoaded += interstitialOnAdLoaded;
            interstitial.OnAdLeavingApplication += InterstitialOnAdLeaving;
            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Interstitial", "Request");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
        }

        #region interstitialHandlers

        public static void BannerOnAdLoaded(object sender, EventArgs args)
        {
            // The banner stays hidden until its load event arrives, and bannerLoaded then blocks
            // further requests.
            bannerView.Show();
            bannerLoaded = true;
            print("HandleAdLoaded event received");
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Banner", "Loaded");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
        }

        public static void HandleBannerAdLeavingApplication(object sender, EventArgs args)
        {
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Banner", "Click");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
        }

        public static void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
        {
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Rewarded", "Click");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
        }

        public static void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Rewarded", "Loaded");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
            // The flag is set first and cleared again when a show is pending, so it stays true
            // only while a ready video waits unshown.
            RewardedVideoLoaded = true;
            if (ShowRewardedAfterLoad)
            {
                RewardedVideoLoaded = false;
                rewardBasedVideo.Show();
                ShowRewardedAfterLoad = false;
            }
        }

        public static void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
        {
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Rewarded", "Rewarded");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
            if (DelegateForVideo != null)
                DelegateForVideo((int)RewardedState.Rewarded);
        }

        public static void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Rewarded", "Closed");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
            if (DelegateForVideo != null)
                DelegateForVideo((int)RewardedState.Closed);
        }

        public static void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Rewarded", "LoadFailed");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
            // Only a pending show hears of the failure; a failed plain preload reaches no earlier
            // caller. The pending show is dropped so a later successful preload does not pop up
            // unexpectedly.
            if (DelegateForVideo != null && ShowRewardedAfterLoad)
                DelegateForVideo((int)RewardedState.Failed);
            ShowRewardedAfterLoad = false;
        }

        public static void interstitialOnAdLoaded(object sender, EventArgs args)
        {
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Interstitial", "Loaded");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
            // Same pattern as the rewarded handler: the loaded flag survives only when no show is
            // pending.
            InterstitialLoaded = true;
            if (ShowInterAfterLoad)
            {
                interstitial.Show();
                InterstitialLoaded = false;
            }
            print("HandleAdLoaded event received");
        }

        public static void InterstitialOnAdLeaving(object sender, EventArgs args)
        {
            Dictionary<string, object> ValuePara = new Dictionary<string, object>();
            ValuePara.Add("Interstitial", "Click");
            AppMetrica.Instance.ReportEvent("ADS", ValuePara);
        }
        #endregion
        #region Show
        /// <summary>
        /// Receives a RewardedState cast to int; callers compare against (int)RewardedState, as
        /// BonusGameMain.ApplesRewardedVideo does.
        /// </summary>
        public delegate void RewardedDelegate(int state);
        public enum RewardedState
        {
            /// <summary>
            /// These numeric values are what callbacks receive, so renumbering changes what every
            /// caller sees.
            /// </summary>
            Rewarded = 0,
            Closed = 1,
            Failed = 2
        }
        public static void ShowRewarded(RewardedDelegate del)
        {
            RequestRewardedVideo(true, del);
        }

        /// <summary>
        /// Shows a ready interstitial immediately; otherwise it loads one with show-after-load set,
        /// so it appears once the load finishes.
        /// </summary>
        public static void ShowInterstitial()
        {
            if (InterstitialLoaded)
            {
                interstitial.Show();
                InterstitialLoaded = false;
            }
            else
            {
                RequestInterstitial(true);
            }
        }

        public static void DisableBanner()
        {
            // Needs a banner to have been requested first, since bannerView starts as null.
            bannerView.Hide();
            bannerView.Destroy();
        }
        #endregion

        private static bool bannerLoaded;
    }
}
