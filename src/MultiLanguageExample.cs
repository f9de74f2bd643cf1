/*
 * Fills two labels with the "welcome" text in Spanish and English by loading each dictionary in
 * turn into a clone of the engine's translator.
 */
using UnityEngine.UI;
using UnityEngine;
using Translation;


public class MultiLanguageExample : MonoBehaviour {

    public Text welcomeEs;
    public Text welcomeEn;

    void Start () {
        Translator trans = TranslationEngine.Instance.Trans.Clone();

        trans.LoadDictionary("es-AR");
        welcomeEs.text = trans["welcome"];

        trans.LoadDictionary("en-US");
        welcomeEn.text = trans["welcome"];
    }
}
