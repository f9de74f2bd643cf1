/*
 * Start applies the language saved in PlayerPrefs under "language", or the engine's current
 * language if none is saved; ChangeLanguage selects it in TranslationEngine and saves it back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Translation;


public class MSE_LanguageSettings : MonoBehaviour
{
	public string currentLanguage = string.Empty;
	
    void Start()
    {
		ChangeLanguage(
            PlayerPrefs.HasKey("language") ?
            PlayerPrefs.GetString("language") :
            TranslationEngine.Instance.Language);
    }
	
    public void ChangeLanguage(string lang) 
    {
		// Null or empty codes are ignored, so nothing is selected or saved.
		if (string.IsNullOrEmpty(lang))
			return;

        currentLanguage = lang;
        TranslationEngine.Instance.SelectLanguage(currentLanguage);
        SaveLanguage();
    }

	
	public void SaveLanguage() 
	{
		PlayerPrefs.SetString("language", currentLanguage);
	}
}
