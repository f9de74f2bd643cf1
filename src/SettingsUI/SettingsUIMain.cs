/*
 * Drives the settings screen. Start restores the sound, music and notification toggles and picks
 * which social button to show; the toggle handlers flip each setting and update its animator.
 * OpenVKLink grants a one-time beer reward before opening the social page. The social state is a
 * small JSON object saved under "SocialButtons" and read again on each Start, so the reward choice
 * survives restarts. Show and Hide drive the screen animator, and each Show picks a new mini ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Notifications;
using Customization;

namespace SettingsUI
{
    public class SettingsUIMain : MonoBehaviour
    {
        public static SettingsUIMain Instance { get; set; }
        public Animator Anim;
        public Animator SoundToggleAnim;
        public Animator MusicToggleAnim;
        public Animator NotifiToggleAnim;

        [System.Serializable]
        public class MiniAd
        {
            public Sprite Icon;
            public string Link;
        }
        public List<MiniAd> MiniADList = new List<MiniAd>();
        public Image MiniADIcon;
        MiniAd CurrentMiniAd;

        public GameObject VKButton, VKButtonNoRew;

        public class SocialData
        {
            public bool VK;
        }
        SocialData DataForSocial;

        private void Awake()
        {
            Instance = this;
        }
        private void Start()
        {
            if (PlayerPrefs.HasKey("SocialButtons"))
            {
                // The saved JSON is parsed into SocialData; on the first run a default with VK
                // false is created and saved at once.
                DataForSocial = JsonUtility.FromJson<SocialData>(PlayerPrefs.GetString("SocialButtons"));
            }
            else
            {
                DataForSocial = new SocialData();
                PlayerPrefs.SetString("SocialButtons", JsonUtility.ToJson(DataForSocial));
            }

            // VKButton appears only before the link has been opened and VKButtonNoRew only after,
            // and either one only when the system language is Russian; other languages hide both.
            if (DataForSocial.VK == false)
            {
                VKButtonNoRew.SetActive(false);
                if (Application.systemLanguage == SystemLanguage.Russian)
                {
                    VKButton.SetActive(true);
                }
                else
                {
                    VKButton.SetActive(false);
                }
            }
            else
            {
                VKButton.SetActive(false);
                if (Application.systemLanguage == SystemLanguage.Russian)
                {
                    VKButtonNoRew.SetActive(true);
                }
                else
                {
                    VKButtonNoRew.SetActive(false);
                }
            }

            if (Audio.AudioMain.Instance.Data.Sound)
            {
                SoundToggleAnim.SetBool("On", true);
            }
            else
            {
                SoundToggleAnim.SetBool("On", false);
            }

            if (Audio.AudioMain.Instance.Data.Music)
            {
                MusicToggleAnim.SetBool("On", true);
            }
            else
            {
                MusicToggleAnim.SetBool("On", false);
            }

            // A saved value of 1 turns the toggle off; any other value, or no saved key, turns it
            // on.
            if (PlayerPrefs.HasKey("Notifications"))
            {
                if (PlayerPrefs.GetInt("Notifications") == 1)
                {
                    NotifiToggleAnim.SetBool("On", false);
                }
                else
                {
                    NotifiToggleAnim.SetBool("On", true);
                }
            }
            else
            {
                NotifiToggleAnim.SetBool("On", true);
            }

            // MiniADList must not be empty.
            CurrentMiniAd = MiniADList[Random.Range(0, MiniADList.Count)];
            MiniADIcon.sprite = CurrentMiniAd.Icon;
        }

        public void Show()
        {
            Anim.SetBool("End", false);
            CurrentMiniAd = MiniADList[Random.Range(0, MiniADList.Count)];
            MiniADIcon.sprite = CurrentMiniAd.Icon;
        }
        public void Hide()
        {
            Anim.SetBool("End", true);
        }

        public void SoundToggleClick()
        {
            // The setting is toggled first and then read back, so the animator matches the new
            // state.
            Audio.AudioMain.Instance.SoundToggle();
            if (Audio.AudioMain.Instance.Data.Sound)
            {
                SoundToggleAnim.SetBool("On", true);
            }
            else
            {
                SoundToggleAnim.SetBool("On", false);
            }
        }
        public void MusicToggleClick()
        {
            Audio.AudioMain.Instance.MusicToggle();
            if (Audio.AudioMain.Instance.Data.Music)
            {
                MusicToggleAnim.SetBool("On", true);
            }
            else
            {
                MusicToggleAnim.SetBool("On", false);
            }
        }
        public void NotifiToggleClick()
        {
            // The toggle state is set directly from the value NotificationsMain.NotifiToggleClick
            // returns.
            NotifiToggleAnim.SetBool("On", NotificationsMain.NotifiToggleClick());
        }

        public void MiniADClick()
        {
            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("MiniADClick", "Settings");
            AppMetrica.Instance.ReportEvent("ADS", Param);

            Application.OpenURL(CurrentMiniAd.Link);
        }
        public void OpenVKLink()
        {
            // The 5-beer reward is given only while VK is false, so 12 saved beer becomes 17;
            // every later call only reports NoRewarded.
            if (DataForSocial.VK == false)
            {
                if (PlayerPrefs.HasKey("Beer"))
                {
                    int BeerCur = PlayerPrefs.GetInt("Beer");
                    BeerCur += 5;

                    PlayerPrefs.SetInt("Beer", BeerCur);
                }
                else
                {
                    PlayerPrefs.SetInt("Beer", 5);
                }

                // Open screens that show counters are refreshed, and the checks skip closed ones.
                if (StartSceneUIMain.Instance)
                {
                    StartSceneUIMain.Instance.UpdateCounters();
                }
                if (CustomizationMain.UI)
                {
                    CustomizationMain.UI.UpdateCounters();
                }
                if (PrizeSpin.PrizeSpinMain.Instance)
                {
                    PrizeSpin.PrizeSpinMain.Instance.UpdateCounters();
                }
                if (BonusGame.BonusGameMain.UI)
                {
                    BonusGame.BonusGameMain.UI.UpdateCounters();
                }

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("VKButton", "Rewarded");
                AppMetrica.Instance.ReportEvent("Settings", Param);
            }
            else
            {
                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("VKButton", "NoRewarded");
                AppMetrica.Instance.ReportEvent("Settings", Param);
            }
            
            // After any call, the no-reward button replaces the reward button, whatever the system
            // language.
            VKButton.SetActive(false);
            VKButtonNoRew.SetActive(true);

            // The flag is saved before the link opens, so the reward cannot be claimed again after
            // a restart.
            DataForSocial.VK = true;
            PlayerPrefs.SetString("SocialButtons", JsonUtility.ToJson(DataForSocial));
            Application.OpenURL("https://vk.com/example_studio");
        }

    }

}
