/*
 * xUnit tests that drive the game through a Play session and check each window's behaviour. Each
 * test opens a Play in a using block and runs scripted steps such as "click X" or "wait N" through
 * Do. Balances are staged by writing PlayerPrefs directly. The tests then check screen text, shown
 * windows, the log, opened URLs, analytics events and scheduled notifications. Restart checks that
 * state survives a relaunch. Tests that change CultureInfo put the original back in a finally
 * block.
 */
using System;
using System.Globalization;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Notifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Reads the tint of the named object's Image in the current session. The first test
        /// expects a green channel below 0.5 after clicking a dagger the starting balance cannot
        /// pay for.
        /// </summary>
        static Color ColorOf(Play play, string name) { return play.Session.Find(name).GetComponent<Image>().color; }

        [Fact]
        public void CustomizationBuysWithApplesOrBeerAndCloseAppliesTheChoice()
        {
            using (var play = new Play())
            {
                play.Do("click Customization", "click Dagger1");
                Assert.True(ColorOf(play, "Dagger1CostBackground").g < 0.5f);
                Assert.True(play.Open("ApplesShop"));
                play.Do("click CloseApplesShop");

                // With 300 apples, buying Dagger1 leaves 50, so the dagger costs 250. The saved
                // JSON then marks it as both opened and selected.
                PlayerPrefs.SetInt("Apples", 300);
                play.Do("click Dagger1");
                Assert.Equal(50, play.Int("Apples"));
                Assert.Contains("{\"id\":1,\"opened\":true,\"selected\":true}", PlayerPrefs.GetString("CustomizationData"));

                // 10 beer is not enough for Background2, so MoreBeer opens. At 40 beer the same
                // click buys it.
                PlayerPrefs.SetInt("Beer", 10);
                play.Do("click Background2");
                Assert.True(play.Open("MoreBeer"));
                PlayerPrefs.SetInt("Beer", 40);
                play.Do("click Background2", "click CloseCustomization");
                Assert.False(play.Open("Customization"));
                Assert.Contains("Dagger [Type1]", play.Screen());
                Assert.True(play.Shown("Background2(Clone)"));

                // The customization video raises apples from 50 to 75, a reward of 25.
                play.Do("click Customization", "click CustomizationVideo", "wait 0.2");
                Assert.Equal(75, play.Int("Apples"));

                // A beer dagger bought before the chosen one in the list leaves it alone as the only choice.
                PlayerPrefs.SetInt("Beer", 60);
                play.Do("click Dagger5", "click Dagger4");
                // Single throws if no dagger or more than one dagger is selected, so this also
                // checks that only one choice stays selected.
                Assert.Equal(4, Customization.CustomizationMain.Data.Daggers.Single(d => d.selected).id);
                play.NoErrors();
            }
        }

        [Fact]
        public void ChallengeTilesOpenWithAKeyStartTheGameAndAskForAVideoInTheCoolDown()
        {
            // The current culture is saved and fixed to en-US so the texts below come out in a
            // known format. The finally block restores it even when an assert fails.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                using (var play = new Play())
                {
                    play.Do("click Challenges");
                    // The player starts with one key, and the first click on a locked tile spends
                    // it.
                    Assert.Equal("1", play.Text("Keys"));
                    play.Do("click ChallengeTargets");
                    Assert.Equal("0", play.Text("Keys"));
                    Assert.Equal("BREAK 5 TARGETS", play.Text("ChallengeTargetsDescription"));
                    Assert.Equal("LEVEL 1", play.Text("ChallengeTargetsLevel"));

                    // A second click on the now-open tile starts the challenge game with its
                    // progress at 0 of 5 targets.
                    play.Do("click ChallengeTargets", "wait 0.1");
                    Assert.Equal("0/5", play.Text("ChallengeProgress"));

                    // The cool-down is read back the same after the device's language changed.
                    CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                    play.Menu().Do("click Challenges", "wait 1.1");
                    // About 1.2 seconds have passed since the challenge started, so the timer
                    // reads 19:58. Matching only the "19:5" prefix accepts any second from 50 to
                    // 59.
                    Assert.StartsWith("19:5", play.Text("ChallengeTargetsTimer"));
                    // Clicking a tile while its cool-down runs shows a rewarded video and then
                    // starts that challenge.
                    play.Do("click ChallengeTargets", "wait 0.2");
                    Assert.Contains("[ads] rewarded video shown", play.Log);
                    Assert.Equal("BREAK 5 TARGETS", play.Text("ChallengeLabel"));

                    // The only key was spent, so ChallengeBounces sends the player to PrizeSpin
                    // and closes Challenges.
                    play.Menu().Do("click Challenges", "click ChallengeBounces");
                    Assert.True(play.Open("PrizeSpin"));
                    Assert.False(play.Open("Challenges"));
                    play.NoErrors();
                }
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void PrizeSpinCostsFiftyApplesAndPaysTheSectorUnderThePointer()
        {
            using (var play = new Play())
            {
                // The Spin button stays hidden until apples reach 50. Each SpinVideo pays 25, so
                // the second video makes 50, and Spin takes it back to 0.
                play.Do("click PrizeSpin", "wait 0.5");
                Assert.False(play.Shown("Spin"));
                play.Do("click SpinVideo", "wait 0.5");
                Assert.Equal(25, play.Int("Apples"));
                Assert.False(play.Shown("Spin"));
                play.Do("click SpinVideo", "wait 0.5", "click Spin");
                Assert.Equal(0, play.Int("Apples"));
                play.Do("wait 10");
                Assert.Contains("[sound] Click2", play.Log);
                // The prize is read from the single AppMetrica PrizeSpin event that carries
                // AddPrize. Single fails if there is none or more than one.
                string prize = AppMetrica.Instance.Events.Where(e => e.Key == "PrizeSpin" && e.Value.ContainsKey("AddPrize"))
                    .Select(e => (string)e.Value["AddPrize"]).Single();
                // The wheel's z angle picks one of eight 45° sectors. For example, 100° gives
                // index 2, which is Key_1.
                float angle = play.Session.Find("Wheel").transform.rotation.eulerAngles.z;
                string[] sectors = { "Apples_100", "Beer_5", "Key_1", "Empty", "Apples_50", "Beer_10", "Apples_200", "Empty" };
                Assert.Equal(sectors[(int)(angle / 45)], prize);
                // Apples were 0 after paying for the spin, so the balance must equal the prize.
                // Substring(7) skips "Apples_" and Substring(5) skips "Beer_".
                if (prize.StartsWith("Apples_")) Assert.Equal(int.Parse(prize.Substring(7)), play.Int("Apples"));
                if (prize.StartsWith("Beer_")) Assert.Equal(int.Parse(prize.Substring(5)), play.Int("Beer"));
                play.NoErrors();
            }
        }

        [Fact]
        public void BonusGameThrowsDaggersPaysAndBreaksTheWheelOncePerEightHours()
        {
            using (var play = new Play())
            {
                // A best score of 3 followed by a restart brings up the bonus game. The in-house
                // ad appears with it and is closed first at the next step.
                PlayerPrefs.SetInt("BestScore", 3);
                play.Restart();
                play.Do("wait 1", "click CloseCustomAds", "click BonusGame", "wait 0.5");
                // Opening the bonus game schedules a reminder 8 hours ahead.
                Assert.Contains(NotificationManager.Scheduled, n => n.Delay == TimeSpan.FromHours(8) && n.Title == "A new bonus game!");
                for (int i = 0; i < 5; i++) play.Do("click BonusShot", "wait 0.6");
                play.Do("wait 1");
                Assert.True(play.Shown("BonusResults"));
                // No apples or beer were held before, so the amounts shown in the results must
                // equal the new balances.
                int apples = int.Parse(play.Text("ResultApples")), beer = int.Parse(play.Text("ResultBeer"));
                Assert.True(apples + beer > 0);
                Assert.Equal(apples, play.Int("Apples"));
                Assert.Equal(beer, play.Int("Beer"));

                play.Do("click CloseBonusGame");
                Assert.False(play.Shown("BonusGame(Clone)"));
                // After one bonus game, a restart shows ApplesBonus in its place.
                play.Restart();
                Assert.False(play.Shown("BonusGame"));
                Assert.True(play.Shown("ApplesBonus"));
                play.NoErrors();
            }
        }

        [Fact]
        public void ApplesBonusVideoRaisesTheMultiplierUpToThreeLevels()
        {
            using (var play = new Play())
            {
                PlayerPrefs.SetInt("BestScore", 3);
                // The saved data says a bonus game was just played and no apples video has ever
                // been watched. The DateTime values go in through string concatenation in the
                // current culture's default format.
                PlayerPrefs.SetString("BonusGame", "{\"ApplesBonus\":0,\"LastGameTime\":\"" + DateTime.UtcNow + "\",\"LastApplesVideo\":\"" + DateTime.MinValue + "\"}");
                play.Restart();
                // Level 0 shows X2. One video raises the label to X3 and starts a 10-minute x2
                // timer, which reads 00:09:5x after 1.2 seconds.
                Assert.Equal("X2 APPLES", play.Text("ApplesBonusText"));
                Assert.Equal("10 min", play.Text("ApplesBonusTime"));
                play.Do("click ApplesBonus", "wait 1.2");
                Assert.Equal("X3 APPLES", play.Text("ApplesBonusText"));
                Assert.StartsWith("x2 00:09:5", play.Text("ApplesBonusTimer"));
                // Two more videos bring the level to 3. At that level the button hides.
                play.Do("click ApplesBonus", "wait 0.3", "click ApplesBonus", "wait 0.3");
                Assert.False(play.Shown("ApplesBonus"));
                Assert.Equal(3, Bonus().ApplesBonus);
            }
        }

        static BonusGame.Classes.DataClass Bonus() { return BonusGame.BonusGameMain.Data; }

        [Fact]
        public void SettingsTogglesPersistAndTheVkButtonPaysOnceForRussian()
        {
            CultureInfo ui = CultureInfo.CurrentUICulture;
            try
            {
                using (var play = new Play())
                {
                    play.Do("click Settings");
                    // The VK button does not show for a non-Russian UI culture. The original UI
                    // culture is restored in the finally block.
                    Assert.False(play.Shown("VK"));
                    play.Do("click SettingsSound", "click SettingsNotifications");
                    Assert.Contains("SettingsSound (off) <button>", play.Screen());
                    Assert.Contains("\"Sound\":false", PlayerPrefs.GetString("SoundData"));
                    // The toggled notification setting is saved as 1. After the restart below it
                    // still shows as off.
                    Assert.Equal(1, play.Int("Notifications"));
                    play.Do("click SettingsMiniAD");
                    Assert.Contains("https://example.com/our-other-game", Application.OpenedURLs);

                    CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
                    play.Restart();
                    play.Do("click Settings");
                    Assert.Contains("SettingsNotifications (off) <button>", play.Screen());
                    // Both buttons open the VK page, which makes two URLs. The 5 beer is paid only
                    // once.
                    play.Do("click VK", "click VKNoReward");
                    Assert.Equal(5, play.Int("Beer"));
                    Assert.Equal(2, Application.OpenedURLs.Count(u => u == "https://vk.com/example_studio"));
                }
            }
            finally { CultureInfo.CurrentUICulture = ui; }
        }

        [Fact]
        public void RatingPaysOnceOpensTheStoreAndHidesTheReviewButton()
        {
            using (var play = new Play())
            {
                // Home is called twice before Review is pressed.
                play.Home().Home().Do("click Review");
                Assert.True(play.Open("RateApp"));
                play.Do("click Rate");
                Assert.Equal(150, play.Int("Apples"));
                Assert.Contains(Application.OpenedURLs, u => u.StartsWith("market://details?id="));
                Assert.False(play.Open("RateApp"));
                Assert.False(play.Shown("Review"));
                play.Home();
                Assert.False(play.Shown("Review"));
            }
        }

        [Fact]
        public void InHouseAdShowsOnTheFirstMenuWithABestScoreAndItsClickOpensTheLink()
        {
            using (var play = new Play())
            {
                // With no best score, no in-house ad appears after 1.2 seconds. With a best score
                // of 3 it opens after a restart.
                play.Do("wait 1.2");
                Assert.False(play.Shown("CustomAds(Clone)"));
                PlayerPrefs.SetInt("BestScore", 3);
                play.Restart();
                play.Do("wait 1.2");
                Assert.True(play.Open("CustomAds"));
                Assert.Contains("PromoImage [promo1]", play.Screen());
                Assert.Contains("[video] playing https://example.com/promo1.mp4", play.Log);
                play.Do("click PromoClick");
                Assert.Contains("https://example.com/our-other-game", Application.OpenedURLs);
                Assert.False(play.Open("CustomAds"));
            }
        }

        [Fact]
        public void MoreBeerOpensThePrizeSpinOrTheChallenges()
        {
            using (var play = new Play())
            {
                PlayerPrefs.SetInt("Beer", 1);
                play.Do("click Customization", "click TargetSkin2");
                Assert.True(play.Open("MoreBeer"));
                play.Do("click MoreBeerPrizeSpin");
                Assert.True(play.Open("PrizeSpin"));
                Assert.False(play.Open("MoreBeer"));
                play.Do("click TargetSkin2", "click MoreBeerChallenges");
                Assert.True(play.Open("Challenges"));
            }
        }

        [Fact]
        public void NotificationsReplaceTheSameTypeAndNoneAreScheduledWhileOff()
        {
            using (var play = new Play())
            {
                // A second call for the same type replaces the first. One entry remains, with the
                // later 120-second delay and this type's message.
                NotificationsMain.AddNotifi("new_bonus_game", 60, 1, 1);
                NotificationsMain.AddNotifi("new_bonus_game", 120, 1, 1);
                Assert.Single(NotificationManager.Scheduled);
                Assert.Equal(TimeSpan.FromSeconds(120), NotificationManager.Scheduled[0].Delay);
                Assert.Equal("Come back and spin the bonus wheel.", NotificationManager.Scheduled[0].Message);

                // The saved id outlives a restart, so the reminder of the earlier run is cancelled.
                int id = NotificationManager.Scheduled[0].Id;
                play.Restart();
                NotificationsMain.AddNotifi("new_bonus_game", 60, 1, 1);
                Assert.Contains("[notification] #" + id + " cancelled", play.Log);

                // With notifications turned off, the next AddNotifi schedules nothing, and the
                // list ends up empty.
                play.Do("click Settings", "click SettingsNotifications");
                NotificationsMain.AddNotifi("new_bonus_game", 60, 1, 1);
                Assert.Empty(NotificationManager.Scheduled);
            }
        }
    }
}
