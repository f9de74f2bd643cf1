/*
 * Builds three demo scenes for the translation engine in code and registers them under build
 * indexes 2, 3 and 4. Each scene builder creates objects, attaches components and wires listeners
 * by method name. The canvas's UguiAutoTranslation and the NGUI root's NguiAutoTranslation are
 * added after the labels under them. LanguageButtons builds its buttons at its own Start, so they
 * follow whatever languages the translator holds at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The translation engine's demo scenes.</summary>
    public static class DemoScenes
    {
        public static void Register()
        {
            Runtime.RegisterScene(2, "1_MainScreen", MainScreen);
            Runtime.RegisterScene(3, "2_GameScreen", GameScreen);
            Runtime.RegisterScene(4, "GuiExample", GuiExample);
        }

        /// <summary>
        /// Creates a Text through Ui.Text with the key as its initial text, then tags it with a
        /// TranslationInfo that carries the same key and the ignore flag as passed.
        /// </summary>
        static Text Label(string name, Transform parent, string key, float y, bool ignore = false)
        {
            Text t = Ui.Text(name, parent, key, 0, y);
            TranslationInfo info = t.Add<TranslationInfo>();
            info.key = key;
            info.ignore = ignore;
            return t;
        }

        static void MainScreen()
        {
            Ui.Obj("LanguageSettings").Add<MSE_LanguageSettings>();

            RectTransform canvas = Ui.Rect("Canvas", null, 540, 960, 1080, 1920);
            Label("Title", canvas, "title", 700);
            Label("PlayLabel", canvas, "play", 300);
            Label("SettingsLabel", canvas, "settings", 200);
            // This is the only label built with ignore set; its key text is then replaced by a
            // fixed two-language caption.
            Label("ChooseLanguage", canvas, "choose_language", 100, true).text = "Language / Idioma";
            // Deactivated right after it is built, so the host's Find, Click and screen dump all
            // skip it.
            Label("HiddenHint", canvas, "hidden_hint", -600).gameObject.SetActive(false);
            // Added only after every label above exists, so their TranslationInfo components are
            // already in place under this canvas.
            canvas.Add<UguiAutoTranslation>();

            RectTransform dropdownObject = Ui.Rect("LanguageDropdown", canvas, 0, 0, 400, 80);
            Dropdown dropdown = dropdownObject.Add<Dropdown>();
            dropdown.options = new List<Dropdown.OptionData> { new Dropdown.OptionData("English"), new Dropdown.OptionData("Español") };
            MSE_LanguageDropdown languages = dropdownObject.Add<MSE_LanguageDropdown>();
            languages.dropdown = dropdown;
            // Routes the dropdown's value change by name to the OnChange method of the language
            // dropdown component.
            dropdown.onValueChanged.AddPersistent(languages, "OnChange");
            Ui.Button("Refresh", canvas, languages, "Refresh", null, 0, -100);
            // The Reload button targets the UguiAutoTranslation that was just added to this same
            // canvas.
            Ui.Button("Reload", canvas, canvas.GetComponent<UguiAutoTranslation>(), "Reload", null, 0, -200);

            GameObject ngui = Ui.Obj("NguiRoot");
            GameObject label = Ui.Obj("NguiWelcome", ngui.transform);
            label.Add<UILabel>().text = "welcome";
            label.Add<TranslationInfo>().key = "welcome";
            ngui.Add<NguiAutoTranslation>();

            RectTransform multi = Ui.Rect("MultiLanguage", null, 540, 300, 1080, 200);
            MultiLanguageExample example = multi.Add<MultiLanguageExample>();
            example.welcomeEs = Ui.Text("WelcomeEs", multi, "", 0, 40);
            example.welcomeEn = Ui.Text("WelcomeEn", multi, "", 0, -40);
        }

        static void GameScreen()
        {
            // The clickable needs a Collider2D, because the host's mouse command refuses any
            // object without one.
            GameObject clickable = Ui.Obj("Clickable", null, 0, 0);
            clickable.Add<BoxCollider2D>().size = new Vector2(4, 4);
            clickable.Add<SpriteRenderer>().sprite = Ui.Sprite("Clickable");
            clickable.Add<MSE_Game_Clickeable>();

            RectTransform canvas = Ui.Rect("Canvas", null, 540, 960, 1080, 1920);
            Ui.Text("Clicks_Counter", canvas, "0", 0, 700);
            MSE_GameScreenController controller = canvas.Add<MSE_GameScreenController>();
            Ui.Button("Back", canvas, controller, "Back_OnClick", null, -400, 850);
        }

        static void GuiExample()
        {
            GameObject audio = Ui.Obj("AudioContainer");
            audio.Add<AudioSource>();
            AudioTranslation translation = audio.Add<AudioTranslation>();
            translation.items = new[]
            {
                new AudioTranslation.Translatable { language = "en-US", translatable = Ui.Clip("Voice_en-US") },
                new AudioTranslation.Translatable { language = "es-AR", translatable = Ui.Clip("Voice_es-AR") }
            };
            Ui.Obj("Example").Add<ExampleClass2>();
            Ui.Obj("LanguageButtons").Add<LanguageButtons>();
        }
    }

    /// <summary>The GUI example's setup: one ButtonScript per language of the translator, each given its code.</summary>
    public class LanguageButtons : MonoBehaviour
    {
        void Start()
        {
            List<string> codes = TranslationEngine.Instance.Trans.Languages.Keys;
            for (int i = 0; i < codes.Count; i++)
            {
                // Buttons sit in a row 110 units apart starting at x 10, so the third language (i
                // 2) lands at x 230, y 60.
                GameObject button = Ui.Obj("Language_" + codes[i], transform, 10 + 110 * i, 60);
                button.Add<ButtonScript>().SetLanguage(codes[i]);
            }
        }
    }
}
