/*
 * Shows an on or off icon for the sound or music setting kept in AudioMain. Start reads the flag
 * chosen by AudioState, and SoundToggle and MusicToggle flip the setting through AudioMain and
 * then redraw the icon. AudioMain.Instance must exist before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Audio
{
    public class ToggleButton : MonoBehaviour
    {
        public enum Audio
        {
            Sound,
            Music
        }

        public Image Icon;

        public Sprite OnSprite;
        public Sprite OffSprite;
        /// <summary>
        /// Chooses only which flag Start displays; the toggle methods work regardless of it, so the
        /// button must call the one matching this value.
        /// </summary>
        public Audio AudioState;

        private void Start()
        {
            if (AudioState == Audio.Sound)
            {
                if (AudioMain.Instance.Data.Sound)
                {
                    Icon.sprite = OnSprite;
                }

                if (!AudioMain.Instance.Data.Sound)
                {
                    Icon.sprite = OffSprite;
                }    
            }

            if (AudioState == Audio.Music)
            {
                if (AudioMain.Instance.Data.Music)
                {
                    Icon.sprite = OnSprite;
                }

                if (!AudioMain.Instance.Data.Music)
                {
                    Icon.sprite = OffSprite;
                }
            }
        }

        /// <summary>
        /// Toggles first, then reads the new value, so the icon matches the state just saved.
        /// </summary>
        public void SoundToggle()
        {
            AudioMain.Instance.SoundToggle();
            if (AudioMain.Instance.Data.Sound)
            {
                Icon.sprite = OnSprite;
            }

            if (!AudioMain.Instance.Data.Sound)
            {
                Icon.sprite = OffSprite;
            }
        }

        public void MusicToggle()
        {
            AudioMain.Instance.MusicToggle();
            if (AudioMain.Instance.Data.Music)
            {
                Icon.sprite = OnSprite;
            }

            if (!AudioMain.Instance.Data.Music)
            {
                Icon.sprite = OffSprite;
            }
        }
    }
}
