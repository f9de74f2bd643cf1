using System.Collections.Generic;

namespace Translation
{
    /// <summary>
    /// Holds every language's words and gives those of the selected one.
    /// </summary>
    public class Translator
    {
        private readonly Dictionary<string, Dict> tables;
        private Dict words = new Dict();

        /// <summary>
        /// Language code to language name, in the file's order.
        /// </summary>
        public Dict Languages { get; private set; }
        public string SelectedLanguage { get; private set; }

        public Translator(Dict languages, Dictionary<string, Dict> tables)
        {
            Languages = languages;
            this.tables = tables;
            SelectedLanguage = string.Empty;
        }

        public string this[string key] { get { return words.Get(key); } }

        public Translator Clone()
        {
            Translator copy = new Translator(Languages, tables);
            copy.LoadDictionary(SelectedLanguage);
            return copy;
        }

        /// <summary>
        /// Selects a language; an unknown code leaves every key untranslated.
        /// </summary>
        public void LoadDictionary(string code)
        {
            SelectedLanguage = code;
            if (code == null || !tables.TryGetValue(code, out words)) words = new Dict();
        }
    }
}
