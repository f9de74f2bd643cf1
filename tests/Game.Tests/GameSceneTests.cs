/*
 * Drives the game scene through a Play session with typed clicks, drags and waits, then checks the
 * static singletons and PlayerPrefs the game exposes. The helpers carry each test's shared setup.
 * Game opens a session, lets a test change state, then presses Play and waits two seconds.
 * ThrowAtTarget waits until a throw is possible and aims ahead of a moving target. Throw and Miss
 * turn a wanted pong offset into a drag from the fixed start point 540,900.
 */
using System;
using System.Globalization;
using System.Linq;
using Apples;
using Challenges;
using Counters;
using GameCamera;
using HelperScripts;
using HelpersScript;
using TargetBehavior;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameSceneTests
    {
        /// <summary>
        /// The before hook runs after the Play constructor has already started scene "0", so any
        /// setup happens on the menu. A hook that changes saved data must restart the session
        /// itself.
        /// </summary>
        static Play Game(Action<Play> before = null)
        {
            var play = new Play();
            before?.Invoke(play);
            play.Do("click Play", "wait 2");
            return play;
        }

        /// <summary>Waits for a settled target and a pong in hand, then drags to throw at where the target will be.</summary>
        static void ThrowAtTarget(Play play)
        {
            // Steps at most 600 frames, waiting for the target's Wait state, the pong's Wait state
            // and at least one waiting pong. After 600 frames it aims anyway with whatever state
            // it finds.
            for (int i = 0; i < 600 && !(TargetsMain.Instance.ActiveTarget.CurrentState == TargetScript.States.Wait
                && PongScript.Instance.ActiveState == PongScript.State.Wait && PongScript.Instance.WaitPongs.Count > 0); i++)
                play.Session.Frame();
            TargetScript target = TargetsMain.Instance.ActiveTarget;
            Vector3 t = target.transform.position, from = PongScript.Instance.WaitPongs[0].transform.position;
            // Only a Normal-pattern target is led. Its speed grows by one per target destroyed
            // this round, and the slider direction sets the sign. For example, 2 destroyed with
            // the slider Left gives 7.
            float speed = target.CurrentPattern != TargetScript.BehaviorPatterns.Normal ? 0
                : (5 + CountersMain.Instance._TargetDestroyPerRound) * (HorizontalSlider.CurrentState == HorizontalSlider.State.Left ? 1 : -1);
            // Leads by the flight time, estimated from the height difference. With a speed of 7
            // and a target 40 above the pong, that is 7 × (40/200 + 0.1) = 2.1 to the right of the
            // target.
            float x = t.x + speed * ((t.y - from.y) / 200f + 0.1f);
            Throw(play, x - from.x, t.y - from.y);
        }

        /// <summary>
        /// The drag ends opposite to the wanted offset, as a slingshot pull. For example, dx 10 and
        /// dy 48 drag from 540,900 to 530,852.
        /// </summary>
        static void Throw(Play play, float dx, float dy)
        {
            play.Do(string.Format(CultureInfo.InvariantCulture, "drag 540 900 {0} {1}", 540 - dx, 900 - dy));
        }

        /// <summary>
        /// In Throw's terms this is dx -360 and dy 20, a weak sideways throw that the tests count
        /// as a miss.
        /// </summary>
        static void Miss(Play play) { play.Do("drag 540 900 900 880", "wait 2"); }

        /// <summary>
        /// Counts remaining lives as the active health sprites on the HUD.
        /// </summary>
        static int Lives() { return TopUIMain.Instance.HealthSprites.Count(l => l.activeSelf); }

        [Fact]
        public void DraggingDrawsThePathAndReleasingThrowsThePong()
        {
            using (Play play = Game())
            {
                // The hold keeps the finger down, so the aiming line stays on screen. Its 20
                // points must rise from the first to the last.
                play.Do("drag 540 900 540 860 hold", "wait 0.1");
                Assert.Contains("PathLine <line 20 points", play.Screen());
                Assert.True(PongScript.Instance.Line.GetPosition(19).y > PongScript.Instance.Line.GetPosition(0).y);

                // Lifting hides the line and launches exactly one pong moving upward faster than
                // 100.
                play.Do("lift", "wait 0.1");
                Assert.DoesNotContain("PathLine", play.Screen());
                Assert.True(PongScript.Instance.LaunchedPongs.Single().Rigid.velocity.y > 100);
                play.NoErrors();
            }
        }

        [Fact]
        public void AHitScoresBreaksThePooledTargetAndBringsAMovingOne()
        {
            using (Play play = Game())
            {
                GameObject first = TargetsMain.Instance.ActiveTarget.gameObject;
                // A straight 40-unit pull after half a second hits the first target. The hit
                // scores 2, shows the message and plays the hit sound.
                play.Do("wait 0.5", "drag 540 900 540 860", "wait 0.3");
                Assert.Equal("2", play.Text("Score"));
                Assert.Contains("\"NICE SHOT\"", play.Screen());
                Assert.Contains("[sound] Tuk", play.Log);
                // Three seconds later the broken target is deactivated and returned to the pool at
                // index 0.
                play.Do("wait 3");
                Assert.False(first.activeSelf);
                Assert.Contains(first, TargetsMain.Instance.DisableTargets[0]);
                ThrowAtTarget(play);
                play.Do("wait 2");
                TargetScript next = TargetsMain.Instance.ActiveTarget;
                // After a second hit, the next target is of type 1 and moves on its own. Its x
                // must change within half a second, and the best score is saved as the current
                // score.
                Assert.Equal(1, next.TargetType);
                float x = next.transform.position.x;
                play.Do("wait 0.5");
                Assert.NotEqual(x, next.transform.position.x);
                Assert.Equal(TopUIMain.Instance.CurrentScore, play.Int("BestScore"));
                play.NoErrors();
            }
        }

        [Fact]
        public void AnAppleOnTheTargetPaysTimesTheBonusAndBursts()
        {
            using (Play play = Game(p =>
            {
                // Seeds a best score and a bonus record, then restarts the session so the new
                // start reads them.
                PlayerPrefs.SetInt("BestScore", 1);
                PlayerPrefs.SetString("BonusGame", "{\"ApplesBonus\":1,\"LastGameTime\":\"" + DateTime.UtcNow + "\",\"LastApplesVideo\":\"" + DateTime.UtcNow + "\"}");
                p.Restart();
            }))
            {
                play.Do("wait 0.5", "drag 540 900 540 860", "wait 0.3");
                // With the score forced to 5, exactly one apple must be active 1.2 seconds later.
                TopUIMain.Instance.CurrentScore = 5;
                play.Do("wait 1.2");
                AppleScript apple = ApplesMain.Instance.ActiveApples.Single();
                ThrowAtTarget(play);
                play.Do("wait 0.5");
                // Hitting the target with the apple pays 2 apples, both saved and shown. The
                // apple's first rigidbody switches to simulated physics.
                Assert.Equal(2, play.Int("Apples"));
                Assert.Equal("2", play.Text("ApplesCount"));
                Assert.True(apple.Rigids[0].simulated);
                play.NoErrors();
            }
        }

        [Fact]
        public void MissesCostLivesAndGameOverOffersContinueRetryAndHome()
        {
            using (Play play = Game())
            {
                // Play begins with 3 lives, and each miss costs one. The third miss shows GAME
                // OVER.
                Miss(play);
                Assert.Equal(2, Lives());
                Miss(play);
                Miss(play);
                Assert.Contains("GAME OVER", play.Screen());
                // Continue revives with a single life and is offered only once. After the next
                // game over its button can no longer be clicked.
                play.Do("click Continue", "wait 0.5");
                Assert.Equal(1, Lives());
                Assert.DoesNotContain("GAME OVER", play.Screen());

                Miss(play);
                Assert.Contains("GAME OVER", play.Screen());
                Assert.False(play.Session.Click("Continue"));
                // Retry shows an interstitial and starts over with all 3 lives. After another
                // three misses, Home returns to the menu.
                play.Do("click Retry", "wait 0.5");
                Assert.Contains("[ads] interstitial shown", play.Log);
                Assert.Equal(3, Lives());
                Assert.DoesNotContain("GAME OVER", play.Screen());

                Miss(play); Miss(play); Miss(play);
                play.Do("click Home");
                Assert.True(play.Shown("Menu"));
                play.NoErrors();
            }
        }

        [Fact]
        public void HudPausesResumesAndPostsANewBestScore()
        {
            using (Play play = Game())
            {
                // These prefs are set mid-game, so the test goes to the menu and plays again for
                // the new game scene to read them. The Leaderboard click signs in first so the
                // score can be posted.
                PlayerPrefs.SetInt("Beer", 4);
                PlayerPrefs.SetInt("BestScore", 1);
                play.Menu().Do("click Leaderboard", "wait 0.2", "click Play", "wait 2");
                Assert.Equal("4", play.Text("BeerCount"));
                // The hit scores 2, which beats the seeded best of 1. It is posted to the
                // leaderboard and shown as Best.
                play.Do("drag 540 900 540 860", "wait 0.3");
                Assert.Contains("[games] score 2 posted to YOUR_LEADERBOARD_ID", play.Log);
                Assert.Equal("2", play.Text("Best"));

                // Pausing sets the time scale to 0, so game time stays frozen through a one-second
                // wait. Resume restores the scale to 1 and removes the panel.
                play.Do("click Pause");
                Assert.Equal(0f, Time.timeScale);
                Assert.Contains("PauseDagger [Type0]", play.Screen());
                float now = Time.time;
                play.Do("wait 1");
                Assert.Equal(now, Time.time);
                play.Do("click Resume");
                Assert.Equal(1f, Time.timeScale);
                Assert.False(play.Shown("PausePanel"));
            }
        }

        [Fact]
        public void HoldingSpeedRunsTimeFiveTimesAndReturnAllCallsThePongBack()
        {
            using (Play play = Game())
            {
                // Calling the pong back right after a miss throw costs no life. It leaves one
                // waiting pong in the Wait state.
                play.Do("drag 540 900 900 880", "click ReturnAll", "wait 2");
                Assert.Equal(3, Lives());
                Assert.Equal(PongScript.State.Wait, PongScript.Instance.ActiveState);
                Assert.Single(PongScript.Instance.WaitPongs);

                // The time scale is 5 only while the button is held.
                play.Do("press SpeedButton");
                Assert.Equal(5f, Time.timeScale);
                play.Do("release SpeedButton");
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Fact]
        public void CameraFramesTheIntroFollowsAHighPongAndEasesBack()
        {
            // Uses a plain Play rather than Game so the intro zoom can be sampled at 1.3 seconds.
            // Size 23 then becomes 55 two seconds later, compared to one decimal place.
            using (var play = new Play())
            {
                play.Do("click Play", "wait 1.3");
                Assert.Equal(23f, Camera.main.orthographicSize, 1);
                play.Do("wait 2");
                Assert.Equal(55f, Camera.main.orthographicSize, 1);

                // A tall throw lifts the camera above 10 within 0.8 seconds. Six seconds later it
                // is back at y 4.55 with no rotation.
                Throw(play, 10, 48);
                play.Do("wait 0.8");
                Assert.True(Camera.main.transform.position.y > 10);
                play.Do("wait 6");
                Assert.Equal(4.55f, Camera.main.transform.position.y, 1);
                Assert.Equal(Quaternion.identity.eulerAngles, Camera.main.transform.localRotation.eulerAngles);
            }
        }

        [Fact]
        public void SparksAndMessagesArePooledAndTheBreakLinesGoAway()
        {
            using (Play play = Game())
            {
                play.Do("drag 540 900 900 880", "wait 2");
                // The spark from the first miss may still be live or already pooled. Either way,
                // two seconds later it must be in the pool, and the next miss must take it back
                // out.
                GameObject spark = play.Session.Find("Sparks(Clone)") ?? PongScript.Instance.DisableSparcs["Sparks(Clone)"].First();
                Assert.Contains(spark, PongScript.Instance.DisableSparcs["Sparks(Clone)"]);
                play.Do("drag 540 900 900 880", "wait 0.5");
                Assert.DoesNotContain(spark, PongScript.Instance.DisableSparcs["Sparks(Clone)"]);

                // A hit shows the explosion, which is gone 4 seconds later, and the hit messages
                // end up pooled.
                ThrowAtTarget(play);
                play.Do("wait 1");
                Assert.True(play.Shown("Explosion"));
                play.Do("wait 4");
                Assert.False(play.Shown("Explosion"));
                Assert.NotEmpty(GameSceneUIMain.Instance.DisableMessages);

                // Turning sound off from the pause panel updates the button and is saved in the
                // sound JSON.
                play.Do("click Pause", "click Sound");
                Assert.Contains("Sound (off) <button>", play.Screen());
                Assert.Contains("\"Sound\":false", PlayerPrefs.GetString("SoundData"));
                play.NoErrors();
            }
        }

        [Fact]
        public void TheChallengeBannerCountsAndPaysBeerWithMoreOnALevelUp()
        {
            using (Play play = Game(p =>
            {
                // Adds an open Targets challenge with progress 90 to the saved data, then starts
                // play by picking it from the Challenges screen.
                ChallengesMain.LoadData();
                var targets = new Challenges.Classes.DataClass.ChallengeClass { Type = Challenges.Classes.DataClass.ChellengesTypes.Targets, isOpen = true, Progress = 90 };
                ChallengesMain.Data.ChallengesList.Add(targets);
                ChallengesMain.Data.ChallengesDic.Add(targets.Type, targets);
                ChallengesMain.SaveData();
                p.Do("click Challenges", "click ChallengeTargets", "wait 2");
            }))
            {
                Assert.Equal("BREAK 5 TARGETS", play.Text("ChallengeLabel"));
                // Five hits complete the banner and bring beer to 15. The challenge is saved at
                // level 2 with progress reset to 0 and closed.
                for (int i = 0; i < 5; i++) ThrowAtTarget(play);
                play.Do("wait 0.5");
                Assert.Equal("5/5", play.Text("ChallengeProgress"));
                Assert.Equal(15, play.Int("Beer"));
                Assert.Contains("\"Level\":2,\"Progress\":0,\"isOpen\":false", PlayerPrefs.GetString("ChallengesData"));
            }
        }

        [Fact]
        public void HelpersGiveTheLevelTheFrameRateAndFrameSkips()
        {
            using (var play = new Play())
            {
                // With FullScore unset the level is 0. The pairs 120 to 2, 450 to 4 and 1000 to 5
                // pin the score thresholds.
                Assert.Equal(0, GetCurrentLevel.Get());
                PlayerPrefs.SetInt("FullScore", 120);
                Assert.Equal(2, GetCurrentLevel.Get());
                PlayerPrefs.SetInt("FullScore", 450);
                Assert.Equal(4, GetCurrentLevel.Get());
                PlayerPrefs.SetInt("FullScore", 1000);
                Assert.Equal(5, GetCurrentLevel.Get());

                play.Do("wait 1");
                // After a second the counter reads 60 fps. The two skip counts match it: 60 / 5 =
                // 12 and 60 × 5 = 300.
                Assert.Equal(60, FPSCounter.currentFps);
                Assert.Equal(12, CorroutineHelper.Skiper(5));
                Assert.Equal(300, CorroutineHelper.Skiper(5, true));
            }
        }
    }
}
