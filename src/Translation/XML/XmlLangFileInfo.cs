/*
 * Serializable language entry that adds a title and a Words Dict, which starts empty, to the code
 * and file.
 */
using System;

namespace Translation.XML
{
    [Serializable]
    public class XmlLangFileInfo : XmlLanguageDefinition
    {
        public string Title { get; set; }
        public Dict Words { get; set; }

        public XmlLangFileInfo()
        {
            Words = new Dict();
        }
    }
}
