/*
 * Keeps one persistent audio player across scenes that plays music and rate-limited one-shot
 * sounds, both loaded through ResourcesLoader under Audio/Sound/. Mute settings are stored as JSON
 * under the PlayerPrefs key "SoundData", applied to the two sources in Awake, and saved again on
 * each toggle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Audio
{
    public class AudioMain : MonoBehaviour
    {
        public enum MusicEnums
        {
            Menu = 0,
            Game = 1
        }

        [Serializable]
        public class SoundData
        {
            public bool Music = true;
            public bool Sound = true;
        }

        public AudioSource MusicSource;
        public AudioSource SoundSource;

        public float soundDelay = 0.1f;
        private float _soundDelay = 0.1f;

        public static AudioMain Instance { get; set; }

        public SoundData Data = new SoundData();

        private void Awake()
        {
            // The first instance wins; later copies destroy themselves before loading any
            // settings.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);

            // With no saved settings, Data keeps both flags true and the sources keep their
            // inspector mute state.
            if (PlayerPrefs.HasKey("SoundData"))
            {
                Data = JsonUtility.FromJson<SoundData>(PlayerPrefs.GetString("SoundData"));

                if (!Data.Sound)
                {
                    SoundSource.mute = true;
                }

                if (Data.Sound)
                {
                    SoundSource.mute = false;
                }

                if (!Data.Music)
                {
                    MusicSource.mute = true;
                }

                if (Data.Music)
                {
                    MusicSource.mute = false;
                }
            }
        }

        private void Start()
        {
            // Restarting the window in Start drops unforced sounds during the first soundDelay
            // seconds.
            _soundDelay = soundDelay;
        }

        private void Update()
        {
            if (_soundDelay > 0)
            {
                _soundDelay -= Time.deltaTime;
            }
        }

        public void PlayMusic(string music)
        {
            // Music is loaded from the same Audio/Sound/ folder as sound effects.
            AudioClip audio = ResourcesLoader.Loader.Load("Audio/Sound/" + music, typeof(AudioClip)) as AudioClip;

            MusicSource.Stop();
            MusicSource.clip = audio;
            MusicSource.Play();
        }

        public void PlaySound(string sound, bool force = false)
        {
            // With soundDelay 0.1, a second call 0.05 s after the first is dropped; force bypasses
            // the check and still restarts the window.
            if (!force && _soundDelay > 0)
            {
                return;
            }

            AudioClip audio = ResourcesLoader.Loader.Load("Audio/Sound/" + sound, typeof(AudioClip)) as AudioClip;
            SoundSource.PlayOneShot(audio);

            _soundDelay = soundDelay;
        }

        public void SoundToggle()
        {
            Data.Sound = !Data.Sound;
            // Both flags are written on every toggle, so the saved JSON always holds the current
            // music and sound state.
            PlayerPrefs.SetString("SoundData", JsonUtility.ToJson(Data));

            if (!Data.Sound)
            {
                SoundSource.mute = true;
            }

            if (Data.Sound)
            {
                SoundSource.mute = false;
            }
        }

        public void MusicToggle()
        {
            Data.Music = !Data.Music;
            PlayerPrefs.SetString("SoundData", JsonUtility.ToJson(Data));

            if (!Data.Music)
            {
                MusicSource.mute = true;
            }

            if (Data.Music)
            {
                MusicSource.mute = false;
            }
        }
    }
}
