/*
 * Holds per-round counters for targets destroyed, apples collected, nice shots and bounces per
 * shot on a scene singleton. Each counter is written through its underscore property, whose setter
 * stores the value and then calls every delegate in its list with it. This means subscribers such
 * as IngameUI see each change, including resets to 0. Instance is set in Awake, so other scripts
 * can use it only after this component has woken.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Counters
{
    public class CountersMain : MonoBehaviour
    {
        public static CountersMain Instance { get; set; }

        private int TargetDestroyPerRound = 0;
        public delegate void TargetDestroyDelegate(int value);
        public List<TargetDestroyDelegate> TargetDestroyDelegateList = new List<TargetDestroyDelegate>();
        public int _TargetDestroyPerRound
        {
            get
            {
                return TargetDestroyPerRound;
            }
            set
            {
                TargetDestroyPerRound = value;

                // Subscribers run in the order they were added, after the field already holds the
                // new value.
                foreach (var del in TargetDestroyDelegateList)
                {
                    del(TargetDestroyPerRound);
                }
            }
        }

        private int ApplesCollectPerRound = 0;
        public delegate void ApplesCollectDelegate(int value);
        public List<ApplesCollectDelegate> ApplesCollectDelegateList = new List<ApplesCollectDelegate>();
        public int _ApplesCollectPerRound
        {
            get
            {
                return ApplesCollectPerRound;
            }
            set
            {
                ApplesCollectPerRound = value;

                foreach (var del in ApplesCollectDelegateList)
                {
                    del(ApplesCollectPerRound);
                }
            }
        }

        private int NiceShotPerRound = 0;
        public delegate void NiceShotDelegate(int value);
        public List<NiceShotDelegate> NiceShotDelegateList = new List<NiceShotDelegate>();
        public int _NiceShotPerRound
        {
            get
            {
                return NiceShotPerRound;
            }
            set
            {
                NiceShotPerRound = value;

                foreach (var del in NiceShotDelegateList)
                {
                    del(NiceShotPerRound);
                }
            }
        }

        private int BouncePerShot = 0;
        public delegate void BouncesDelegate(int value);
        public List<BouncesDelegate> BouncesDelegateList = new List<BouncesDelegate>();
        public int _BouncePerShot
        {
            get
            {
                return BouncePerShot;
            }
            set
            {
                BouncePerShot = value;

                foreach (var del in BouncesDelegateList)
                {
                    del(BouncePerShot);
                }
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Clears only the bounce count; nice shots keep accumulating.
        /// </summary>
        public void NextShot()
        {
            _BouncePerShot = 0;
        }

        /// <summary>
        /// Clears nice shots and bounces; targets and apples are not reset here.
        /// </summary>
        public void NewShot()
        {
            _NiceShotPerRound = 0;
            _BouncePerShot = 0;
        }
    }
}
