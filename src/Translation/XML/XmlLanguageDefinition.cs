/*
 * Serializable pair of a language code and its file.
 */
using System;

namespace Translation.XML
{
    [Serializable]
    public class XmlLanguageDefinition
    {
        public  string Code { get; set; }
        public string File { get; set; }
    }
}
