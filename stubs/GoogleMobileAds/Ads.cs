// Stand-in for the mobile ads service (GoogleMobileAds.Api). No ad network is reached: loads answer
// on a later frame, filled or not as AdSettings says, and what would show is printed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The stand-in's settings: whether ads fill (env ADS_FILL, default 1) and whether a rewarded
    /// video is watched to its end (env ADS_WATCH, default 1). Tests may set them.
    /// </summary>
    public static class AdSettings
    {
        public static bool Fill = Environment.GetEnvironmentVariable("ADS_FILL") != "0";
        public static bool WatchToEnd = Environment.GetEnvironmentVariable("ADS_WATCH") != "0";
    }

    public static class MobileAds
    {
        /// <summary>
        /// The app id is ignored and nothing is set up, whereas the real call initializes the ads
        /// SDK.
        /// </summary>
        public static void Initialize(string appId) { Runtime.Log("[ads] initialized"); }
    }

    public class AdRequest
    {
        public class Builder { public AdRequest Build() { return new AdRequest(); } }
    }
    public class AdSize { public static AdSize SmartBanner = new AdSize(); }
    public enum AdPosition { Top, Bottom }
    public class Reward : EventArgs
    {
        public string Type = "reward";
        public double Amount = 1;
    }
    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

    /// <summary>Shared load behaviour: answers a load on a later frame.</summary>
    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        protected bool loaded, used;
        protected abstract string Kind { get; }

        protected void Load()
        {
            Runtime.Later(() =>
            {
                if (used)
                {
                    Runtime.Log("[ads] an " + Kind + " already shown can't load again");
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Ad already used" });
                }
                else if (AdSettings.Fill)
                {
                    loaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    Runtime.Log("[ads] no " + Kind + " to give");
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
            });
        }
        protected void Opened() { OnAdOpening?.Invoke(this, EventArgs.Empty); }
        protected void Closed() { OnAdClosed?.Invoke(this, EventArgs.Empty); }
        protected void Left() { OnAdLeavingApplication?.Invoke(this, EventArgs.Empty); }
    }

    public class RewardBasedVideoAd : AdBase
    {
        public static RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        protected override string Kind { get { return "rewarded video"; } }
        public void LoadAd(AdRequest request, string adUnitId) { Load(); }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            bool watched = AdSettings.WatchToEnd;
            Runtime.Log("[ads] rewarded video shown" + (watched ? "" : ", closed before its end"));
            Opened();
            Runtime.Later(() =>
            {
                if (watched) OnAdRewarded?.Invoke(this, new Reward());
                Closed();
            });
        }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) { }
        protected override string Kind { get { return "interstitial"; } }
        public void LoadAd(AdRequest request) { Load(); }
        public void Show()
        {
            if (!loaded) return;
            // An interstitial is single use: once shown, it loads no other ad.
            loaded = false;
            used = true;
            Runtime.Log("[ads] interstitial shown");
            Opened();
            Runtime.Later(Closed);
        }
        public void Destroy() { Runtime.Log("[ads] interstitial destroyed"); }
    }

    public class BannerView : AdBase
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        protected override string Kind { get { return "banner"; } }
        public void LoadAd(AdRequest request) { Load(); }
        /// <summary>
        /// This only prints. A real BannerView appears on its own once its ad loads.
        /// </summary>
        public void Show() { Runtime.Log("[ads] banner shown"); }
        public void Hide() { Runtime.Log("[ads] banner hidden"); }
        public void Destroy() { Runtime.Log("[ads] banner destroyed"); }
    }
}
