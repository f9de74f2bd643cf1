using System;
using System.Collections.Generic;
using UnityEngine;

namespace TargetBehavior
{
    /// <summary>
    /// Create target, save old, return new by score
    /// </summary>
    public class TargetsMain : MonoBehaviour
    {
        /// <summary>
        /// Prefabs for different targets
        /// </summary>
        public List<TargetScript> TargetPrefab;
        /// <summary>
        /// Current active target
        /// </summary>
        public TargetScript ActiveTarget;
        //Disabled targes
        public Dictionary<int, List<GameObject>> DisableTargets = new Dictionary<int, List<GameObject>>();
        //List of availables for spawn targets by current score
        List<int> AvailableTargets = new List<int>();

        /// <summary>
        /// Instance control
        /// </summary>
        public static TargetsMain Instance { get; set; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Spawn first target
        /// </summary>
        private void Start()
        {
            SetNewTarget();
        }

        /// <summary>
        /// Getting new target or reinit old
        /// </summary>
        public void SetNewTarget()
        {
            GameObject NewTargetObject = null;
            AvailableTargets.Clear();

            for (int i = 0; i < TargetPrefab.Count; i++)
            {
                // A maximum score of 0 means no upper limit; the range includes its minimum and
                // excludes its maximum.
                if (TopUIMain.Instance.CurrentScore >= TargetPrefab[i].MinMaxScore.x)
                    if (TopUIMain.Instance.CurrentScore < TargetPrefab[i].MinMaxScore.y || TargetPrefab[i].MinMaxScore.y == 0)
                        AvailableTargets.Add(i);
            }

            // Assumes at least one prefab fits the current score; an empty list would make this
            // index fail.
            int id = AvailableTargets[UnityEngine.Random.Range(0, AvailableTargets.Count)];

            // Reuses a pooled target of the same type before creating a new one.
            if (DisableTargets.Count > 0 && DisableTargets.ContainsKey(id) && DisableTargets[id].Count > 0)
            {
                NewTargetObject = DisableTargets[id][0];
                DisableTargets[id].RemoveAt(0);
            }

            if (NewTargetObject == null) NewTargetObject = Instantiate(TargetPrefab[id].gameObject, TargetPrefab[id].transform.position, TargetPrefab[id].transform.rotation);
            NewTargetObject.transform.position = TargetPrefab[id].transform.position;
            ActiveTarget = NewTargetObject.GetComponent<TargetScript>();
            ActiveTarget.CurrentState = TargetScript.States.Show;

            // A new target starts moving in a random direction.
            HorizontalSlider.CurrentState = (HorizontalSlider.State)UnityEngine.Random.Range(0, 2);
            NewTargetObject.SetActive(true);
        }
    }
}
