/*
 * Holds the saved challenge state: a key count, the list of challenges that JsonUtility writes
 * out, and a lookup by type that is rebuilt after loading. Each challenge stores its level, stage
 * progress, open flag and last-played time as a round-trip string.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Challenges.Classes
{
    [System.Serializable]
    public class DataClass
    {
        public enum ChellengesTypes
        {
            CollectApples,
            NiceShots,
            Bounces,
            Targets,
            AllTargets
        }

        public int Keys = 1;
        public List<ChallengeClass> ChallengesList = new List<ChallengeClass>();
        /// <summary>
        /// JsonUtility skips dictionaries, so this stays empty after deserializing until
        /// ChallengesMain.LoadData fills it from ChallengesList.
        /// </summary>
        public Dictionary<ChellengesTypes, ChallengeClass> ChallengesDic = new Dictionary<ChellengesTypes, ChallengeClass>();

        [System.Serializable]
        public class ChallengeClass
        {
            public ChellengesTypes Type;
            public int Level;
            public int Progress;
            public bool isOpen;
            public string LastPlayed;

            public ChallengeClass()
            {
                Level = 1;

                // MinValue puts a new challenge off cooldown, since MinValue plus 1200 seconds is
                // long past.
                LastPlayed = System.DateTime.MinValue.ToString("o");
            }

            /// <summary>
            /// LastPlayed is written in the round-trip ("o") format, which reads the same under any
            /// culture; a value saved earlier under the current culture is parsed with it.
            /// </summary>
            public System.DateTime LastPlayedTime()
            {
                System.DateTime Last;
                if (!System.DateTime.TryParseExact(LastPlayed, "o", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out Last))
                {
                    // If the text matches neither form, Parse throws a FormatException.
                    Last = System.DateTime.Parse(LastPlayed);
                }
                return Last;
            }
        }
    }
}
