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
                play.Do("wait 1");
                Assert.Equal("0", play.Text("BestScore"));
                Assert.Contains("\"Daggers\":[{\"id\":0,\"opened\":true,\"selected\":true}]", UnityEngine.PlayerPrefs.GetString("CustomizationData"));
                Assert.Contains("Dagger [Type0]", play.Screen());
                Assert.False(play.Shown("Review"));

                UnityEngine.PlayerPrefs.SetInt("Apples", 40);
                UnityEngine.PlayerPrefs.SetInt("BestScore", 7);
                play.Do("scene 0", "wait 1");
                Assert.Equal("7", play.Text("BestScore"));
                Assert.Equal("40", play.Text("Apples"));
                Assert.Contains("[ads] interstitial shown", play.Log);
                Assert.False(play.Shown("Review"));

                play.Do("scene 0", "wait 1");
                Assert.True(play.Shown("Review"));
                Assert.False(play.Shown("NoAds"));

                play.Do("scene 0", "wait 1");
                Assert.True(play.Shown("NoAds"));
                play.NoErrors();
            }
        }
    }
}
