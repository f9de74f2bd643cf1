/*
 * Loads and saves customization choices as JSON under one PlayerPrefs key, keeping them in the
 * static Data. LoadData runs once. It either restores the saved lists and rebuilds the id lookups,
 * or creates defaults with id 0 opened and selected in every category, and in both cases it writes
 * the result back.
 */
using UnityEngine;

using Customization.Classes;
using Customization.UI;

namespace Customization
{
    public class CustomizationMain
    {
        public static UIMain UI = null;
        public static DataClass Data = null;        

        public static void LoadData()
        {
            if (Data != null)
            {
                return;
            }

            if (PlayerPrefs.HasKey("CustomizationData"))
            {
                Data = JsonUtility.FromJson<DataClass>(PlayerPrefs.GetString("CustomizationData"));
                // Duplicate ids in a saved list would make Add throw.
                for (int i = 0; i < Data.Daggers.Count; ++i)
                {
                    Data.DaggersDictionary.Add(Data.Daggers[i].id, Data.Daggers[i]);
                }
                for (int i = 0; i < Data.Themes.Count; ++i)
                {
                    Data.ThemesDictionary.Add(Data.Themes[i].id, Data.Themes[i]);
                }
                for (int i = 0; i < Data.Targets.Count; ++i)
                {
                    Data.TargetsDictionary.Add(Data.Targets[i].id, Data.Targets[i]);
                }                

                // A save without targets gets the default target, id 0, opened and selected, as on
                // a fresh start.
                if (Data.Targets.Count == 0)
                {
                    DataClass.ThemeClass tc = new DataClass.ThemeClass();
                    tc.id = 0;
                    tc.opened = true;
                    tc.selected = true;
                    Data.TargetsDictionary.Add(tc.id, tc);
                    Data.Targets.Add(tc);
                }

            }
            else
            {
                NewData();
            }

            // Saving after either branch stores the added default target or the new data.
            SaveData();
        }

        public static void SaveData()
        {
            PlayerPrefs.SetString("CustomizationData", JsonUtility.ToJson(Data));
        }

        /// <summary>
        /// Each category starts with a single item, id 0, opened and selected.
        /// </summary>
        private static void NewData()
        {
            Data = new DataClass();

            DataClass.DaggerClass dc = new DataClass.DaggerClass();
            dc.id = 0;
            dc.opened = true;
            dc.selected = true;
            Data.DaggersDictionary.Add(dc.id, dc);
            Data.Daggers.Add(dc);

            DataClass.ThemeClass tc = new DataClass.ThemeClass();
            tc.id = 0;
            tc.opened = true;
            tc.selected = true;
            Data.ThemesDictionary.Add(tc.id, tc);
            Data.Themes.Add(tc);

            DataClass.ThemeClass tTc = new DataClass.ThemeClass();
            tTc.id = 0;
            tTc.opened = true;
            tTc.selected = true;
            Data.TargetsDictionary.Add(tTc.id, tTc);
            Data.Targets.Add(tTc);
        }
    }
}
