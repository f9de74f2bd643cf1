/*
 * Holds the saved customization state: daggers, themes and targets, each with an id and opened and
 * selected flags. Each kind is kept in a list for JsonUtility and in a dictionary by id that
 * CustomizationMain.LoadData rebuilds after loading, since JsonUtility skips dictionaries. Targets
 * reuse ThemeClass.
 */
using System.Collections.Generic;

namespace Customization.Classes
{
    [System.Serializable]
    public class DataClass
    {
        public List<DaggerClass> Daggers = new List<DaggerClass>();
        public Dictionary<int, DaggerClass> DaggersDictionary = new Dictionary<int, DaggerClass>();

        public List<ThemeClass> Themes = new List<ThemeClass>();
        public Dictionary<int, ThemeClass> ThemesDictionary = new Dictionary<int, ThemeClass>();

        public List<ThemeClass> Targets = new List<ThemeClass>();
        public Dictionary<int, ThemeClass> TargetsDictionary = new Dictionary<int, ThemeClass>();

        [System.Serializable]
        public class DaggerClass
        {
            public int id;
            public bool opened;
            public bool selected;
        }

        [System.Serializable]
        public class ThemeClass
        {
            public int id;
            public bool opened;
            public bool selected;
        }
    }
}
