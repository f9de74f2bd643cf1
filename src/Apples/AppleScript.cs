/*
 * Drives one collectible apple through a state machine in Update: it pops in from zero scale, then
 * pulses between 1.2 and 1/1.2. Hit attaches it to the first launched pong and counts it, Collapse
 * waits and then releases its rigidbody pieces with random forces, and Hide shrinks it and returns
 * its GameObject to ApplesMain's DisableApples pool. ApplesMain moves apples into Collapse or Hide
 * through ClearActiveApples and Disable, and OnEnable resets everything when a pooled apple is
 * reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Apples
{
    public class AppleScript : MonoBehaviour
    {
        public Transform ThisTrans;
        public Collider2D Collider;
        public List<Rigidbody2D> Rigids = new List<Rigidbody2D>();
        /// <summary>
        /// Seconds before a burst apple starts shrinking; Disable applies this delay only when the
        /// apple was collapsing.
        /// </summary>
        private float WaitForHide = 3f;
        private Vector3 TempVector;
        public static Vector3 StickyOffset = new Vector3(0f, 0.25f, 0f);
        public State CurrentState;
        public enum State
        {
            Show,
            Hide,
            Up,
            Down,
            Hit,
            Collapse
        }

        /// <summary>
        /// Left at its default of zero here, so a collapsing apple bursts on its first Update in
        /// that state.
        /// </summary>
        private float WaitForCollaps;
        private float _WaitForCollaps;
        private float _WaitForHide;
        // Start is called before the first frame update
        void Start()
        {
            if (ThisTrans == null)
            {
                ThisTrans = transform;
            }
            _WaitForCollaps = WaitForCollaps;
        }

        private void OnEnable()
        {
            if (ThisTrans == null)
            {
                ThisTrans = transform;
            }
            // A reused apple starts invisible with its pieces back in place and not simulated, so
            // it appears whole again.
            ThisTrans.localScale = Vector3.zero;
            CurrentState = State.Show;
            _WaitForCollaps = WaitForCollaps;
            _WaitForHide = 0f;
            for (int i = 0; i < Rigids.Count; i++)
            {
                Rigids[i].simulated = false;
                Rigids[i].transform.position = ThisTrans.position;
                Rigids[i].transform.rotation = Quaternion.identity;
            }
            Collider.enabled = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (CurrentState == State.Show)
            {
                // MoveTowards limits the vector distance per step: from zero to (1.2, 1.2, 1.2),
                // about 2.08 units at 8 per second, the pop-in takes roughly 0.26 s.
                ThisTrans.localScale = Vector3.MoveTowards(ThisTrans.localScale, Vector3.one * 1.2f, Time.deltaTime * 8f);
                // Exact equality works because MoveTowards returns the target itself once it is
                // within one step.
                if (ThisTrans.localScale == Vector3.one * 1.2f)
                {
                    CurrentState = State.Down;
                }
            }
            else
            if (CurrentState == State.Down)
            {
                // At 1 unit per second, each half pulse between 1.2 and about 0.833 on every axis
                // (about 0.64 units of vector distance) takes roughly 0.64 s.
                ThisTrans.localScale = Vector3.MoveTowards(ThisTrans.localScale, Vector3.one / 1.2f, Time.deltaTime);
                if (ThisTrans.localScale == Vector3.one / 1.2f)
                {
                    CurrentState = State.Up;
                }
            }
            else
            if (CurrentState == State.Up)
            {
                ThisTrans.localScale = Vector3.MoveTowards(ThisTrans.localScale, Vector3.one * 1.2f, Time.deltaTime);
                if (ThisTrans.localScale == Vector3.one * 1.2f)
                {
                    CurrentState = State.Down;
                }
            }
            else
            if (CurrentState == State.Hide)
            {
                _WaitForHide -= Time.deltaTime;
                if (_WaitForHide <= 0f)
                {
                    // If the first piece has moved more than 10 units away, the scale drops to
                    // zero at once instead of shrinking.
                    if (Vector3.Distance(Rigids[0].transform.position, ThisTrans.position) > 10f)
                    {
                        ThisTrans.localScale = Vector3.zero;
                    }
                    else
                    {
                        ThisTrans.localScale = Vector3.MoveTowards(ThisTrans.localScale, Vector3.zero, Time.deltaTime * 8f);
                    }
                    if (ThisTrans.localScale == Vector3.zero)
                    {
                        ThisTrans.localScale = Vector3.zero;
                        // Adds the object to the pool that ApplesMain.NewApple reuses before
                        // instantiating a new one.
                        ApplesMain.Instance.DisableApples.Add(gameObject);
                        gameObject.SetActive(false);
                    }
                }
            }
            else
            if (CurrentState == State.Hit)
            {
                if(PongScript.Instance.LaunchedPongs.Count > 0)
                {
                }
                
            }
            else
            if (CurrentState == State.Collapse)
            {
                _WaitForCollaps -= Time.deltaTime;
                if (_WaitForCollaps <= 0f)
                {
                    // Collaps runs every frame in this state; its simulated check makes every call
                    // after the first return at once.
                    Collaps();
                }
            }
        }

        public void Disable()
        {
            // Without the collapse case, _WaitForHide stays at zero from OnEnable, so shrinking
            // starts on the next frame.
            ApplesMain.Instance.ActiveApples.Remove(this);
            if(CurrentState == State.Collapse)
            {
                _WaitForHide = WaitForHide;
            }
            CurrentState = State.Hide;
        }

        public void Hit()
        {
            // Repeat hits and hidden apples are ignored, so each apple is counted at most once.
            if(CurrentState == State.Hit)
            {
                return;
            }
            if (CurrentState == State.Hide)
            {
                return;
            }
            CurrentState = State.Hit;
            Collider.enabled = false;
            // Requires at least one launched pong. SetParent keeps the world position, so the
            // apple rides on the first pong's sprite from where it was hit.
            ThisTrans.SetParent(PongScript.Instance.LaunchedPongs[0].SpriteTrans);
            ThisTrans.localPosition = ThisTrans.localPosition;
            // Adds one to the on-screen apple counter and to the per-round collection count.
            TopUIMain.Instance.UpdateApples(1);
            Counters.CountersMain.Instance._ApplesCollectPerRound += 1;
        }

        public void Collaps()
        {
            if(Rigids[0].simulated)
            {
                return;
            }
            // Unparented so the pieces fall in world space. Each random Euler angle is 0 to 360
            // degrees, so each force axis ranges from 0 to 1800.
            ThisTrans.SetParent(null);
            for(int i = 0; i < Rigids.Count; i++)
            {
                Rigids[i].simulated = true;
                Rigids[i].AddForce(Random.rotation.eulerAngles * 5f);
            }
        }
    }
}
