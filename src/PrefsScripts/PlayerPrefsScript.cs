/*
 * Keeps one object alive across scene loads and destroys later copies. With ClearOnStart set, the
 * first copy wipes all saved PlayerPrefs once.
 */
using UnityEngine;

namespace PrefsScripts
{
    public class PlayerPrefsScript : MonoBehaviour 
    {
        public static PlayerPrefsScript Instance { get; set; }

        public bool ClearOnStart = false;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;

            if(ClearOnStart)
                PlayerPrefs.DeleteAll();

            DontDestroyOnLoad(gameObject);
        }
    }
}
