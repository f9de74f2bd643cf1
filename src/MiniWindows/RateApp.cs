/*
 * Shows and hides a review prompt by setting the animator's End flag. Each open, show, hide and
 * click is reported as an analytics event under RateApp. OpenReview grants a one-time reward of
 * 150 apples and stores a flag so the reward can't repeat. It then hides the start-screen review
 * button, opens the store page and hides the prompt.
 */
using Customization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace MiniWindows
{
    public class RateApp : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. There is no duplicate check, so the last instance to wake replaces any
        /// earlier one.
        /// </summary>
        public static RateApp Instance { get; set; }

        public Animator Anim;

        private void Awake()
        {
            Instance = this;

            Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
            eventAttributes.Add("Open", "Start");
            AppMetrica.Instance.ReportEvent("RateApp", eventAttributes);
        }

        public void Show()
        {
            Anim.SetBool("End", false);

            Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
            eventAttributes.Add("Open", "Show");
            AppMetrica.Instance.ReportEvent("RateApp", eventAttributes);
        }

        public void Hide()
        {
            Anim.SetBool("End", true);

            Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
            eventAttributes.Add("Hide", "Hide");
            AppMetrica.Instance.ReportEvent("RateApp", eventAttributes);
        }

        public void OpenReview()
        {
            // Once the RateApp flag is 1, the reward and the store page are skipped. The button is
            // still hidden so it doesn't come back.
            if(PlayerPrefs.HasKey("RateApp") && PlayerPrefs.GetInt("RateApp") == 1)
            {
                if (StartSceneUIMain.Instance)
                {
                    StartSceneUIMain.Instance.ReviewButton.SetActive(false);
                }
                    
                return;
            }

            Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
            eventAttributes.Add("Click", "Click");
            AppMetrica.Instance.ReportEvent("RateApp", eventAttributes);

            // A missing Apples key counts as 0, so a first-time player ends up with 150.
            int apples = 0;
            if (PlayerPrefs.HasKey("Apples"))
                apples = PlayerPrefs.GetInt("Apples");

            apples += 150;
            PlayerPrefs.SetInt("Apples", apples);
            PlayerPrefs.SetInt("RateApp", 1);

            if (StartSceneUIMain.Instance)
            {
                StartSceneUIMain.Instance.ReviewButton.SetActive(false);
            }

            Application.OpenURL("market://details?id=com.WelnoTo.DaggerShot");
            // Hide logs its own event, so one click produces both a Click event and a Hide event.
            Hide();
        }
    }
}
