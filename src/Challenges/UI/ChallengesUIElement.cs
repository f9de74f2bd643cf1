/*
 * Shows one challenge card. Each frame it fades between the open and closed layers according to
 * Challenge.isOpen. Once a second it checks the 1200-second cooldown and shows either the play
 * state or an mm:ss countdown, and it swaps the video icon for a loading icon while
 * ChallengesUI.LoadAdTimer is positive. ClickElement sends a tap to ChallengesMain: it starts an
 * open challenge, spends a key on a closed one, or opens the prize spin when no key is left.
 */
using UnityEngine;
using UnityEngine.UI;

using Challenges.Classes;

namespace Challenges.UI
{
    public class ChallengesUIElement : MonoBehaviour
    {
        public Animator Anim;
        public CanvasGroup OpenElements;
        public CanvasGroup CloseElements;
        public CanvasGroup CanPlay;
        public CanvasGroup CloseByTimer;
        public GameObject VideoImage;
        public GameObject LoadingImage;
        public Text Description;
        public Text Timer;
        public Text Level;
        public Image Progress;

        public DataClass.ChallengeClass Challenge;
        /// <summary>
        /// Set per card in the scene. AllTargets is only the default and has no goal factor of its
        /// own.
        /// </summary>
        public DataClass.ChellengesTypes Type = DataClass.ChellengesTypes.AllTargets;

        /// <summary>
        /// Seconds until the next cooldown and icon check. Start sets it to 0 so the first Update
        /// checks at once.
        /// </summary>
        private float CheckTimer = 1f;

        public void Start()
        {
            Anim.speed = Random.Range(0.5f, 1.5f);
            CheckTimer = 0;
        }

        // Update is called once per frame
        void Update()
        {
            if (Challenge != null && Challenge.isOpen)
            {
                if (CloseElements.alpha > 0)
                {
                    // A rate of 5 per second completes a full fade in 0.2 seconds.
                    CloseElements.alpha = Mathf.MoveTowards(CloseElements.alpha, 0, UnityEngine.Time.deltaTime * 5);
                }
                if (OpenElements.alpha < 1)
                {
                    OpenElements.alpha = Mathf.MoveTowards(OpenElements.alpha, 1, UnityEngine.Time.deltaTime * 5);
                }
            }
            else
            {
                if (CloseElements.alpha < 1)
                {
                    CloseElements.alpha = Mathf.MoveTowards(CloseElements.alpha, 1, UnityEngine.Time.deltaTime * 5);
                }
                if (OpenElements.alpha > 0)
                {
                    OpenElements.alpha = Mathf.MoveTowards(OpenElements.alpha, 0, UnityEngine.Time.deltaTime * 5);
                }
            }

            CheckTimer -= UnityEngine.Time.deltaTime;
            if (CheckTimer <= 0)
            {
                if (Challenge != null)
                {
                    if (Challenge.isOpen)
                    {
                        // Uses the same 1200-second rule as ChallengesMain.ActivateChallenge, so
                        // the card shows play exactly when a tap would start the game.
                        System.DateTime Last = Challenge.LastPlayedTime();
                        System.DateTime TimeAfterLastPlayed = Last.AddSeconds(1200);
                        if (System.DateTime.UtcNow > TimeAfterLastPlayed)
                        {
                            CanPlay.alpha = 1;
                            CloseByTimer.alpha = 0;
                        }
                        else
                        {
                            CanPlay.alpha = 0;
                            CloseByTimer.alpha = 1;
                            // The wait is at most 20 minutes, so Minutes and Seconds cover it. For
                            // example, 7 minutes 5 seconds left is shown as 07:05.
                            System.TimeSpan TimeLeft = TimeAfterLastPlayed.Subtract(System.DateTime.UtcNow);
                            string minutes = TimeLeft.Minutes.ToString();
                            if (TimeLeft.Minutes < 10)
                            {
                                minutes = "0" + TimeLeft.Minutes;
                            }

                            string seconds = TimeLeft.Seconds.ToString();
                            if (TimeLeft.Seconds < 10)
                            {
                                seconds = "0" + TimeLeft.Seconds;
                            }

                            Timer.text = minutes + ":" + seconds;
                        }
                    }
                }
                CheckTimer = 1;

                // Reads the shared window's timer, so ChallengesMain.UI must be set while the card
                // updates.
                if (ChallengesMain.UI.LoadAdTimer > 0)
                {
                    if (VideoImage.activeSelf)
                    {
                        VideoImage.SetActive(false);
                    }
                    if (!LoadingImage.activeSelf)
                    {
                        LoadingImage.SetActive(true);
                    }
                }
                else
                {
                    if (!VideoImage.activeSelf)
                    {
                        VideoImage.SetActive(true);
                    }
                    if (LoadingImage.activeSelf)
                    {
                        LoadingImage.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Requires Challenge, which LoadChallengesElements assigns.
        /// </summary>
        public void ClickElement()
        {
            if (Challenge.isOpen)
            {
                // Shows loading at once. The once-a-second check restores the video icon while
                // LoadAdTimer is not positive.
                VideoImage.SetActive(false);
                LoadingImage.SetActive(true);
                ChallengesMain.ActivateChallenge(Type);
            }
            else if (ChallengesMain.OpenChallenge(Type))
            {
                Debug.Log("Challenge Unlocked");
            }
            else
            {
                ChallengesMain.UI.OpenPrizeSpin();
                ChallengesMain.UI.Hide();
            }
        }
    }
}
