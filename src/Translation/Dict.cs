using System.Collections.Generic;

namespace Translation
{
    /// <summary>
    /// Word table: key to word. A key with no word gives the key back.
    /// </summary>
    public class Dict
    {
        private readonly Dictionary<string, string> words = new Dictionary<string, string>();
        private readonly List<string> keys = new List<string>();

        public void Set(string key, string word)
        {
            if (!words.ContainsKey(key)) keys.Add(key);
            words[key] = word;
        }

        public string Get(string key)
        {
            string word;
            return key != null && words.TryGetValue(key, out word) ? word : key;
        }

        /// <summary>
        /// Keys in the order they were first set.
        /// </summary>
        public List<string> Keys { get { return new List<string>(keys); } }
    }
}
