/*
 * Exercises the menu scene of the game through Play sessions: saved counters, ad and review
 * prompts, rewarded videos, store purchases and receipt checks, the box shop, the leaderboard, the
 * exit prompt, audio toggles and clearing data at start. Most tests seed PlayerPrefs or the
 * simulated ad and store settings, drive clicks and waits, then check labels, the screen dump and
 * the printed log. Home is used as one full trip to a game and back, so repeated calls count
 * returns to the menu.
 */
using System.Linq;
using ContentShop;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class StartSceneTests
    {
        [Fact]
        public void MenuOpensWithSavedCountersAndOffersReviewAndNoAdsOnLaterReturns()
        {
            using (var play = new Play())
            {
                // Fresh data starts with best score 0 and only the first dagger opened and
                // selected. The banner is shown, but there is no review prompt.
                play.Do("wait 1");
                Assert.Equal("0", play.Text("BestScore"));
                Assert.Contains("\"Daggers\":[{\"id\":0,\"opened\":true,\"selected\":true}]", PlayerPrefs.GetString("CustomizationData"));
                Assert.Contains("Dagger [Type0]", play.Screen());
                Assert.Contains("[ads] banner shown", play.Log);
                Assert.False(play.Shown("Review"));

                // After the first return the seeded counters appear and one interstitial has been
                // shown, still with no review prompt.
                PlayerPrefs.SetInt("Apples", 40);
                PlayerPrefs.SetInt("BestScore", 7);
                play.Home();
                Assert.Equal("7", play.Text("BestScore"));
                Assert.Equal("40", play.Text("Apples"));
                Assert.Single(play.Lines("[ads] interstitial shown"));
                Assert.False(play.Shown("Review"));

                // The second return brings the review prompt. The No Ads offer appears only on the
                // third.
                play.Home();
                Assert.Equal(2, play.Lines("[ads] interstitial shown").Length);
                Assert.True(play.Shown("Review"));
                Assert.False(play.Shown("NoAds"));

                play.Home();
                Assert.True(play.Shown("NoAds"));
                play.NoErrors();
            }
        }

        [Fact]
        public void ReturnsWithAdsDisabledShowNoInterstitialNorBanner()
        {
            using (var play = new Play())
            {
                // The flag is read at start, so the session restarts before three returns. None of
                // them shows an interstitial, a banner or the No Ads offer.
                PlayerPrefs.SetInt("Disable_Ads", 1);
                play.Restart();
                play.Home().Home().Home();
                Assert.DoesNotContain("[ads] interstitial shown", play.Log);
                Assert.DoesNotContain("[ads] banner shown", play.Log);
                Assert.False(play.Shown("NoAds"));
            }
        }

        [Fact]
        public void PlayZoomsTheCameraThenLoadsTheGame()
        {
            using (var play = new Play())
            {
                // At 0.3 seconds the camera has started zooming in from size 55 while the menu is
                // still shown. The game scene replaces it within the next 1.5 seconds.
                play.Do("click Play", "wait 0.3");
                Assert.True(Camera.main.orthographicSize < 55f);
                Assert.True(play.Shown("Menu"));
                play.Do("wait 1.5");
                Assert.False(play.Shown("Menu"));
                Assert.Equal("0", play.Text("Score"));
                play.NoErrors();
            }
        }

        [Fact]
        public void MenuVideoPlaysOrSaysItIsNotAvailable()
        {
            using (var play = new Play())
            {
                play.Home();
                Assert.Single(play.Lines("[ads] interstitial shown"));
                // Both menu videos play, and no unavailable message is shown.
                play.Do("click Video", "wait 0.5", "click Video", "wait 0.5");
                Assert.Equal(2, play.Lines("[ads] rewarded video shown").Length);
                Assert.NotEqual("VIDEO IS NOT AVAILABLE. TRY AGAIN LATER", play.Text("Message"));
                // A customization video watched to the end pays 25 apples. The count is then reset
                // so the next check starts from 0.
                play.Do("click Customization", "click CustomizationVideo", "wait 0.5", "click CloseCustomization");
                Assert.Equal(25, play.Int("Apples"));
                PlayerPrefs.SetInt("Apples", 0);

                // Closing the video early is logged and pays nothing.
                AdSettings.WatchToEnd = false;
                play.Do("click Customization", "click CustomizationVideo", "wait 0.5", "click CloseCustomization");
                Assert.Contains("[ads] rewarded video shown, closed before its end", play.Log);
                Assert.Equal(0, play.Int("Apples"));

                // A preload that fails in the game reaches none of the videos that already ended.
                AdSettings.Fill = false;
                // After Fill is turned off, the return to the menu logs no customization load
                // failure, yet the menu video now reports that none is available.
                play.Home();
                Assert.DoesNotContain("[metrica] Customization {RewardedVideo: LoadFailed}", play.Log);
                play.Do("click Video", "wait 0.5");
                Assert.Equal("VIDEO IS NOT AVAILABLE. TRY AGAIN LATER", play.Text("Message"));
            }
        }

        [Fact]
        public void PurchasesAreDeclinedUnlessPaidAndAPaidOneGrantsItsReward()
        {
            using (var play = new Play())
            {
                play.Do("wait 0.5", "click BoxShopButton", "wait 0.5");
                // The price is formatted with the en-US culture that Play sets.
                Assert.Equal("$0.99", play.Text("Item_apples_1000_Price"));

                // An unpaid purchase is logged as declined, reported as a PaymentDeclined event,
                // and grants nothing.
                play.Do("click Buy_apples_1000", "wait 0.2");
                Assert.Contains("[store] purchase of apples_1000: payment declined", play.Log);
                Assert.Contains(AppMetrica.Instance.Events, e => e.Value.ContainsKey("PaymentDeclined"));
                Assert.Equal("0", play.Text("Apples"));

                // PayNextPurchase lets the following purchase succeed, crediting the 1000 apples.
                Store.PayNextPurchase();
                play.Do("click Buy_apples_1000", "wait 0.2");
                Assert.Equal("1000", play.Text("Apples"));

                Store.PayNextPurchase();
                // Buying ad removal sets Disable_Ads and destroys the banner.
                play.Do("click Buy_disable_ads", "wait 0.2");
                Assert.Equal(1, play.Int("Disable_Ads"));
                Assert.Contains("[ads] banner destroyed", play.Log);

                // Restore does nothing on the default platform. It restores transactions once the
                // platform is set to iPhone.
                play.Do("click Restore");
                Assert.DoesNotContain("[store] restoring transactions", play.Log);
                Application.platform = RuntimePlatform.IPhonePlayer;
                play.Do("click Restore", "wait 0.1");
                Assert.Contains("[store] restoring transactions", play.Log);
                play.NoErrors();
            }
        }

        [Fact]
        public void AReceiptForAnotherApplicationUnlocksNothing()
        {
            using (var play = new Play())
            {
                play.Do("wait 0.5");
                // Feeds a hand-built receipt whose package name differs straight to
                // ProcessPurchase. No apples are granted, and a ValidationFailed event is
                // reported.
                Product product = PurchasesMain.m_StoreController.products.WithID("apples_1000");
                product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"1\",\"ProductId\":\"apples_1000\",\"PackageName\":\"com.someone.else\",\"PurchaseDate\":\"2026-01-01T00:00:00Z\"}";
                PurchasesMain.Instance.ProcessPurchase(new PurchaseEventArgs(product));
                Assert.Equal(0, play.Int("Apples"));
                Assert.Contains(AppMetrica.Instance.Events, e => e.Value.ContainsKey("ValidationFailed"));
            }
        }

        [Fact]
        public void BoxShopFadesInAndSellsABoxForApples()
        {
            using (var play = new Play())
            {
                // After half a second the box shop's screen entry carries no alpha value. Buying
                // with no apples shows the shortage message.
                play.Do("click BoxShopButton", "wait 0.5");
                Assert.DoesNotContain("BoxShop (alpha", play.Screen());
                play.Do("click BuyBox0");
                Assert.Equal("NOT ENOUGH APPLES.", play.Text("BoxShopMessage"));

                // With 290 apples, a visit to the prize spin before buying leaves 40. The box
                // costs 250.
                PlayerPrefs.SetInt("Apples", 290);
                play.Do("click CloseBoxShop", "wait 0.5", "click PrizeSpin", "wait 0.5", "click ClosePrizeSpin", "wait 0.5");
                play.Do("click BoxShopButton", "wait 0.5", "click BuyBox0");
                Assert.Equal(40, play.Int("Apples"));

                play.Do("click CloseBoxShop", "wait 0.5");
                // Once the shop is closed its buy button can no longer be clicked.
                Assert.False(play.Session.Click("BuyBox0"));

                // The prize spin, opened before the purchase, spins only for the apples left.
                play.Do("click PrizeSpin", "wait 0.5", "click Spin", "wait 0.5");
                // Spinning leaves the 40 apples untouched and shows the spin video offer.
                Assert.Equal(40, play.Int("Apples"));
                Assert.True(play.Shown("SpinVideo"));
            }
        }

        [Fact]
        public void LeaderboardSignsInPostsTheBestScoreAndRemembersTheSignIn()
        {
            using (var play = new Play())
            {
                // The leaderboard click signs in and lists the seeded best score of 42. After a
                // restart the user is authenticated again without a click.
                PlayerPrefs.SetInt("BestScore", 42);
                play.Do("click Leaderboard", "wait 0.2");
                Assert.Contains("[games] signed in as Player", play.Log);
                Assert.Contains("[games] leaderboard YOUR_LEADERBOARD_ID: Player 42", play.Log);

                play.Restart();
                play.Do("wait 0.2");
                Assert.True(Social.localUser.authenticated);
            }
        }

        [Fact]
        public void EscapeShowsTheExitPromptAndASecondEscapeQuits()
        {
            using (var play = new Play())
            {
                // The first Escape only shows the prompt. A second one sets Session.Quit.
                play.Do("wait 0.5", "key Escape", "wait 0.2");
                Assert.Contains("PRESS BACK AGAIN TO EXIT", play.Screen());
                Assert.False(play.Session.Quit);
                play.Do("key Escape");
                Assert.True(play.Session.Quit);
            }
        }

        [Fact]
        public void MusicAndThrottledSoundsPlayUnlessMutedAndTheTogglesPersist()
        {
            using (var play = new Play())
            {
                // Menu music starts with the scene. Of two sounds played back to back, only the
                // first is heard.
                Assert.Contains("[music] MenuMusic", play.Log);
                play.Do("wait 0.2");
                Audio.AudioMain.Instance.PlaySound("Click1");
                Audio.AudioMain.Instance.PlaySound("Click2");
                Assert.Contains("[sound] Click1", play.Log);
                Assert.DoesNotContain("[sound] Click2", play.Log);

                // With sound off, no throw sound is heard during the wait, and the toggle shows
                // its off state.
                play.Do("click SoundToggle", "click MusicToggle", "wait 1");
                Assert.DoesNotContain("[sound] Whoo1", play.Log);
                Assert.Contains("SoundToggle [SoundOff]", play.Screen());

                // Both toggles persist: after a restart no menu music starts and the music toggle
                // shows off.
                play.Restart();
                Assert.DoesNotContain("[music] MenuMusic", play.Log);
                Assert.Contains("MusicToggle [MusicOff]", play.Screen());
            }
        }

        [Fact]
        public void ClearOnStartWipesTheSavedDataOncePerRun()
        {
            using (var play = new Play())
            {
                // With the flag on, the restart wipes the seeded 99 apples. A later scene change
                // within the same run keeps the 5 set afterward.
                PlayerPrefs.SetInt("Apples", 99);
                play.Session.ClearPrefsOnStart = true;
                play.Restart();
                Assert.Equal("0", play.Text("Apples"));

                PlayerPrefs.SetInt("Apples", 5);
                play.Home();
                Assert.Equal("5", play.Text("Apples"));
            }
        }
    }
}
