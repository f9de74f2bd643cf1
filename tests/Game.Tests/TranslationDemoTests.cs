/*
 * Runs the translation demo scenes and checks that choosing a language retranslates UI, NGUI and
 * immediate-mode GUI texts, is saved under "language", and comes back at the next start. Some
 * tests click the dropdown or GUI buttons by coordinates. One adds a Text at runtime to test
 * Reload. Another counts clicks on the game screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TranslationDemoTests
    {
        [Fact]
        public void ChoosingSpanishTranslatesEveryTextAndComesBackAtTheNextStart()
        {
            using (var play = new Play("1_MainScreen"))
            {
                Assert.Equal("Play", play.Text("PlayLabel"));
                // Option 1 switches to Spanish for both UI and NGUI labels and saves es-AR.
                play.Do("select LanguageDropdown 1");
                Assert.Equal("Jugar", play.Text("PlayLabel"));
                Assert.Contains("NguiWelcome \"Bienvenido\"", play.Screen());
                Assert.Equal("es-AR", PlayerPrefs.GetString("language"));

                // After a restart the labels are Spanish, but the dropdown shows English until
                // Refresh.
                play.Restart("1_MainScreen");
                Assert.Equal("Jugar", play.Text("PlayLabel"));
                Assert.Contains("<dropdown: English>", play.Screen());
                play.Do("click Refresh");
                Assert.Contains("<dropdown: Español>", play.Screen());
                play.NoErrors();
            }
        }

        [Fact]
        public void AutoTranslationHonoursIgnoreInactiveTextsAndReload()
        {
            using (var play = new Play("1_MainScreen"))
            {
                Assert.Equal("Language / Idioma", play.Text("ChooseLanguage"));
                // An inactive text keeps its English wording, so translation skipped it.
                GameObject hidden = Runtime.SceneObjects().Single(g => g.name == "HiddenHint");
                Assert.Equal("Hidden hint", hidden.GetComponent<Text>().text);

                // A Text created after start is translated only after Reload.
                Text later = Host.Ui.Text("Later", play.Session.Find("Canvas").transform, "back");
                later.gameObject.AddComponent<TranslationInfo>().key = "back";
                play.Do("click Reload");
                Assert.Equal("Back", play.Text("Later"));
            }
        }

        [Fact]
        public void MultiLanguageExampleShowsWelcomeInBothLanguages()
        {
            using (var play = new Play("1_MainScreen"))
            {
                Assert.Equal("Bienvenido", play.Text("WelcomeEs"));
                Assert.Equal("Welcome", play.Text("WelcomeEn"));
            }
        }

        [Fact]
        public void ChangeMovesToTheNextLanguageAndPlaysItsVoice()
        {
            using (var play = new Play("GuiExample"))
            {
                Assert.Contains("[sound] Voice_en-US", play.Log);
                // The click at 20,20 lands on the change button drawn at 10,10. It switches to
                // Spanish, playing its voice and relabelling the button.
                play.Do("gui 20 20", "wait 0.1", "screen");
                Assert.Contains("[sound] Voice_es-AR", play.Log);
                Assert.Contains("gui button \"Cambiar\" at 10,10", play.Log);
            }
        }

        [Fact]
        public void LanguageButtonsMarkTheSelectedOneAndSelectOnClick()
        {
            using (var play = new Play("GuiExample"))
            {
                play.Do("screen");
                // The selected language is drawn as a box marked with an asterisk. The click at
                // 130,65 falls inside the Español button at 120,60.
                Assert.Contains("gui box \"* English\" at 10,60", play.Log);
                Assert.Contains("gui button \"Español\" at 120,60", play.Log);
                play.Do("gui 130 65", "wait 0.1", "screen");
                Assert.Contains("gui box \"* Español\" at 120,60", play.Log);
                Assert.Equal("es-AR", TranslationEngine.Instance.Language);
            }
        }

        [Fact]
        public void ClicksCountUpAndBackReturnsToTheMainScreen()
        {
            using (var play = new Play("2_GameScreen"))
            {
                // Three clicks bring the counter to 3. Back returns to the main screen with its
                // dropdown.
                play.Do("mouse Clickable", "mouse Clickable", "mouse Clickable");
                Assert.Equal("3", play.Text("Clicks_Counter"));
                play.Do("click Back");
                Assert.True(play.Shown("LanguageDropdown"));
            }
        }
    }
}
