/*
 * Maps a two-entry dropdown to languages, with index 0 as "en-US" and index 1 as "es-AR"; Refresh
 * selects index 1 for any engine language containing "es".
 */
using UnityEngine;
using UnityEngine.UI;


public class MSE_LanguageDropdown : MonoBehaviour
{

    public Dropdown dropdown;

    public void OnChange() {
        FindObjectOfType<MSE_LanguageSettings>().ChangeLanguage(dropdown.value == 0 ? "en-US" : "es-AR");
    }

    public void Refresh() {
        if (TranslationEngine.Instance.Language.Contains("es"))
			dropdown.value = 1;
		else
			dropdown.value = 0;
    }
}
