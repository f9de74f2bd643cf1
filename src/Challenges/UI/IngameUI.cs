/*
 * Shows the active challenge's goal and progress during a game. Start picks the label and
 * subscribes DelegateCaller to the CountersMain list that matches the challenge type. Each counter
 * change passes the current value, and the first value to reach the goal plays the reward effects,
 * grants beer and records the stage through ChallengesMain.CompleteStage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Challenges.UI
{
    public class IngameUI : MonoBehaviour
    {
        public Animator Anim;
        public Text ChallengeLabel;
        public Text ChallengeProgress;
        public GameObject StarsParticle;
        public GameObject BeerParticle;

        private int goal;
        private bool Complete = false;

        private void Awake()
        {
            // Outside a challenge run the panel is disabled, so Start and the counter hookup never
            // run.
            if (ChallengesMain.ActiveChallenge == null)
            {
                gameObject.SetActive(false);
            }
        }

        // Use this for initialization
        void Start()
        {
            if (ChallengesMain.ActiveChallenge == null)
            {
                return;
            }

            // AllTargets matches no branch, which leaves an empty label and no counter
            // subscription.
            string label = string.Empty;

            if (ChallengesMain.ActiveChallenge.Type == Classes.DataClass.ChellengesTypes.CollectApples)
            {
                label = "COLLECT % APPLES";
                Counters.CountersMain.Instance.ApplesCollectDelegateList.Add(DelegateCaller);
            }
            else if (ChallengesMain.ActiveChallenge.Type == Classes.DataClass.ChellengesTypes.Bounces)
            {
                label = "MAKE % BOUNCES";
                Counters.CountersMain.Instance.BouncesDelegateList.Add(DelegateCaller);
            }
            else if (ChallengesMain.ActiveChallenge.Type == Classes.DataClass.ChellengesTypes.NiceShots)
            {
                label = "MAKE % NICE SHOTS";
                Counters.CountersMain.Instance.NiceShotDelegateList.Add(DelegateCaller);
            }
            else if (ChallengesMain.ActiveChallenge.Type == Classes.DataClass.ChellengesTypes.Targets)
            {
                label = "BREAK % TARGETS";
                Counters.CountersMain.Instance.TargetDestroyDelegateList.Add(DelegateCaller);
            }

            goal = ChallengesMain.GenerateChallengeGoal(ChallengesMain.ActiveChallenge.Type);

            label = label.Replace("%", goal.ToString());

            ChallengeLabel.text = label;
            ChallengeProgress.text = "0/" + goal;
        }

        /// <summary>
        /// value is the counter's running total. CountersMain resets the bounce and nice-shot
        /// counters in NextShot and NewShot, which also calls this with 0, so for those types the
        /// goal must be reached before a reset.
        /// </summary>
        public void DelegateCaller(int value)
        {
            if (Complete)
            {
                return;
            }

            ChallengeProgress.text = value + "/" + goal;
            if (value >= goal)
            {
                Debug.Log("Challenge Complete");
                Audio.AudioMain.Instance.PlaySound("Fanfare2", false);
                // Complete makes the reward run once, even though later counter updates keep
                // arriving.
                Complete = true;

                StarsParticle.SetActive(true);
                BeerParticle.SetActive(true);
                TopUIMain.Instance.UpdateBeer(5);

                Anim.SetBool("Hide", true);

                // A level-up returns true and adds 10 beer on top of the 5 above.
                if (ChallengesMain.CompleteStage())
                {
                    TopUIMain.Instance.UpdateBeer(10);
                }

                Dictionary<string, object> Params = new Dictionary<string, object>();
                Params.Add("GameScreen", "ChallengeComplete");
                AppMetrica.Instance.ReportEvent("InGame", Params);
            }
        }
    }
}
