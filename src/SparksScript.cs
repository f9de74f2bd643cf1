/*
 * Deactivates a spark effect after LifeTime seconds and parks it in PongScript's DisableSparcs
 * pool under its object name. SinglePong.CastSparks later takes it back out for reuse.
 */
using Customization;
using UnityEngine;

public class SparksScript : MonoBehaviour {
    public float LifeTime = 3;
    private float _LifeTime = 3;

    // Use this for initialization
    void Start ()
    {
        _LifeTime = LifeTime;
    }

    /// <summary>
    /// Resetting here gives a pooled effect a full lifetime each time it is reactivated.
    /// </summary>
    private void OnEnable()
    {
        _LifeTime = LifeTime;
    }

    // Update is called once per frame
    void Update () {
        _LifeTime -= Time.deltaTime;
        if (_LifeTime <= 0)
        {
            // Without a PongScript the effect is only deactivated, not pooled.
            if (PongScript.Instance)
            {
                if (!PongScript.Instance.DisableSparcs.ContainsKey(gameObject.name))
                    PongScript.Instance.DisableSparcs.Add(gameObject.name, new System.Collections.Generic.List<GameObject>());

                PongScript.Instance.DisableSparcs[gameObject.name].Add(gameObject);
            }

            gameObject.SetActive(false);
        }
    }

}
