/*
 * Spawns at most one apple per call on the active target, reusing pooled inactive apples before
 * instantiating the prefab. Each call first clears the current apples: hit ones are switched to
 * Collapse, and the rest are disabled so they shrink back into the pool. From a score of 5, an
 * apple appears on a one-in-three chance, and always at exactly 5.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Apples
{
    public class ApplesMain : MonoBehaviour
    {
        public AppleScript ApplePrefab;
        public List<AppleScript> ActiveApples = new List<AppleScript>();
        public List<GameObject> DisableApples = new List<GameObject>();
        public static ApplesMain Instance { get; set; }
        public static Vector3 StickyOffset = new Vector3(0f ,-8f, 0f);
        private Vector3 TempVector = Vector3.zero;
        private void Awake()
        {
            Instance = this;
        }

        public void NewApple()
        {
            ClearActiveApples();
            // ClearActiveApples runs before this check, so below a score of 5 old apples are still
            // cleared.
            if(TopUIMain.Instance.CurrentScore < 5)
            {
                return;
            }
            // The integer Range excludes its upper bound and returns 0, 1 or 2, so this is a
            // one-in-three chance.
            if (Random.Range(0, 3) == 0 || TopUIMain.Instance.CurrentScore == 5)
            {
                GameObject apple = null;
                if (DisableApples.Count > 0)
                {
                    apple = DisableApples[0];
                    DisableApples.RemoveAt(0);
                }
                else
                {
                    apple = Instantiate(ApplePrefab.gameObject, ApplePrefab.transform.position, ApplePrefab.transform.rotation);
                }
                apple.transform.rotation = ApplePrefab.transform.rotation;
                apple.transform.SetParent(TargetBehavior.TargetsMain.Instance.ActiveTarget.CenterTransform);
                apple.transform.position = TargetBehavior.TargetsMain.Instance.ActiveTarget.CenterTransform.position;
                // The offset is applied in the target center's local space, so it scales and
                // rotates with the target.
                apple.transform.localPosition = apple.transform.localPosition + StickyOffset;
                ActiveApples.Add(apple.GetComponent<AppleScript>());
                apple.SetActive(true);
            }
           
        }

        public void ClearActiveApples()
        {
            // Walks backwards, since Disable removes the current entry from the list.
            for (int i = ActiveApples.Count - 1; i >= 0; i--)
            {
                ActiveApples[i].ThisTrans.SetParent(null);
                if(ActiveApples[i].CurrentState == AppleScript.State.Hit)
                {
                    // A hit apple bursts instead of hiding and stays in the list; on the next
                    // clear it is in Collapse, so Disable removes it and gives it the three-second
                    // hide delay.
                    ActiveApples[i].CurrentState = AppleScript.State.Collapse;
                }
                else ActiveApples[i].Disable();
            }
        }
    }   
}
