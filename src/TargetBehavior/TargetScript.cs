/*
 * Runs one target's life cycle as a small state machine driven from Update. A target starts in
 * Show: after a half-second delay it grows from zero scale and moves to RandomYPos, then enters
 * Wait, where the Normal pattern slides it sideways through HorizontalSlider and its walls grow
 * in. TargetHit scores the hit, asks TargetsMain for the next target and switches to Hide, where
 * the target shakes, releases its rigidbody pieces and finally deactivates itself into
 * TargetsMain.DisableTargets under its TargetType. OnEnable undoes all of this so a pooled object
 * can be shown again.
 */
using BonusGame;
using Counters;
using Customization;
using HelperScripts;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TargetBehavior
{
    /// <summary>
    /// Behavior for target
    /// </summary>
    public class TargetScript : MonoBehaviour
    {
        /// <summary>
        /// States for target
        /// </summary>
        public enum States
        {
            /// <summary>
            /// Show runs the entry animation, Wait is the idle hittable phase, and Hide runs the
            /// break-up and pooling.
            /// </summary>
            Show,
            Wait,
            Hide
        }
        /// <summary>
        /// Behavior patterns for target
        /// </summary>
        public enum BehaviorPatterns
        {
            /// <summary>
            /// Only Normal moves during Wait; StaticRandomPos and StaticRandomRot pick a position
            /// or rotation in OnEnable.
            /// </summary>
            Normal,
            Static,
            StaticRandomPos,
            StaticRandomRot
        }

        /// <summary>
        /// Target type
        /// </summary>
        public int TargetType = 0;
        /// <summary>
        /// Min and max abailable score range
        /// </summary>
        public Vector2 MinMaxScore = Vector2.zero;
        /// <summary>
        /// Sprite at left
        /// </summary>
        public SpriteRenderer SpriteLeft;
        /// <summary>
        /// Sprite at right
        /// </summary>
        public SpriteRenderer SpriteRight;
        /// <summary>
        /// Transform with rigidbodies
        /// </summary>
        public List<Rigidbody2D> Rigids = new List<Rigidbody2D>();
        /// <summary>
        /// Dafault position for rigidbodies
        /// </summary>
        List<Vector3> RigidsStartPos = new List<Vector3>();
        /// <summary>
        /// Colliders
        /// </summary>
        public List<Collider2D> Colliders = new List<Collider2D>();
        /// <summary>
        /// Transform for target
        /// </summary>
        public Transform ThisTrans;
        /// <summary>
        /// Center of target
        /// </summary>
        public Transform CenterTransform;
        /// <summary>
        /// Target behavior pattern
        /// </summary>
        public BehaviorPatterns CurrentPattern = BehaviorPatterns.Normal;
        /// <summary>
        /// Target state
        /// </summary>
        public States CurrentState = States.Show;
        /// <summary>
        /// Restriction by X
        /// </summary>
        public Vector2 RandomRestrictionX = new Vector2(-20, 20);
        /// <summary>
        /// Restriction by Y
        /// </summary>
        public Vector2 RandomRestrictionY = new Vector2(-10, 30);
        /// <summary>
        /// Transform and shaker
        /// </summary>
        public HelperScripts.ObjectShake Shaker;
        /// <summary>
        /// All walls
        /// </summary>
        public List<Transform> Walls = new List<Transform>();
        /// <summary>
        /// Particles object
        /// </summary>
        public GameObject Particles;
        /// <summary>
        /// Animator for target
        /// </summary>
        public Animator Anim;

        /// <summary>
        /// Vector3 for return
        /// </summary>
        Vector3 TempVector = Vector3.zero;
        /// <summary>
        /// Rest before hide
        /// </summary>
        float WaitForHide = 0.5f;
        /// <summary>
        /// Rest before hide (for reinit)
        /// </summary>
        float _WaitForHide = 0.5f;
        /// <summary>
        /// Y top pos
        /// </summary>
        float RandomYPos = 20f;

        /// <summary>
        /// Did all default and init
        /// </summary>
        private void Start()
        {
            // Caches the transform and hides the target at zero scale until ShowTarget grows it.
            ThisTrans = transform; //More fast
            ThisTrans.localScale = Vector3.zero;
            WaitForHide = _WaitForHide; //Def

            // Records each piece's local position once so OnEnable can reassemble the target when
            // it is reused; Unity calls OnEnable before Start on the first activation, so that
            // first reset finds this list empty and skips the pieces.
            for (int i = 0; i < Rigids.Count; i++) RigidsStartPos.Add(Rigids[i].transform.localPosition);
            for (int i = 0; i < Walls.Count; i++) Walls[i].localScale = Vector3.zero;

            // Uses the first selected target skin, or id 0 when none is selected.
            int selectedId = 0; //def
            for (int i = 0; i < CustomizationMain.Data.Targets.Count; i++)
            {
                if (CustomizationMain.Data.Targets[i].selected)
                {
                    selectedId = CustomizationMain.Data.Targets[i].id;
                    break;
                }
            }

            // Reloads sprites only when the left sprite is not already frame 0 of that skin; the
            // texture must slice into at least two sprites, the first for the left half and the
            // second for the right.
            if (SpriteLeft.sprite.name != "Target" + selectedId + "_0")
            {
                Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/Targets/Target" + selectedId);
                SpriteLeft.sprite = sprites[0];
                SpriteRight.sprite = sprites[1];
            }
        }
        /// <summary>
        /// Triggered on get active
        /// </summary>
        private void OnEnable()
        {
            // Resets the timer, scale and particles so a target taken from the pool replays Show
            // from the start.
            WaitForHide = _WaitForHide;
            ThisTrans.localScale = Vector3.zero;
            if (Particles) Particles.SetActive(false);

            // Drops this object from its pool list if it is still there, so an active target is
            // not handed out again.
            if (TargetsMain.Instance.DisableTargets.ContainsKey(TargetType))
                if (TargetsMain.Instance.DisableTargets[TargetType].Contains(this.gameObject))
                    TargetsMain.Instance.DisableTargets[TargetType].Remove(this.gameObject);

            // Makes colliders solid again after TargetHit turned them into triggers.
            for (int i = 0; i < Colliders.Count; i++) Colliders[i].isTrigger = false;

            // Picks a random x inside RandomRestrictionX and a random height inside
            // RandomRestrictionY that ShowTarget moves to; with the defaults x is in -20..20 and y
            // in -10..30.
            if (CurrentPattern == BehaviorPatterns.StaticRandomPos)
            {
                TempVector = ThisTrans.position;
                TempVector.Set(UnityEngine.Random.Range(RandomRestrictionX.x, RandomRestrictionX.y), TempVector.y, TempVector.z);
                RandomYPos = UnityEngine.Random.Range(RandomRestrictionY.x, RandomRestrictionY.y);
                ThisTrans.position = TempVector;
            }

            if (CurrentPattern == BehaviorPatterns.StaticRandomRot)
            {
                // Keeps only the z angle of a random rotation, so the target turns within the 2D
                // plane.
                TempVector = UnityEngine.Random.rotation.eulerAngles;
                TempVector.Set(0f, 0f, TempVector.z);
                ThisTrans.rotation = Quaternion.Euler(TempVector);
            }

            // Puts every piece back at its recorded spot with physics off, undoing Cut.
            if (RigidsStartPos.Count > 0)
            {
                for (int i = 0; i < Rigids.Count; i++)
                {
                    Rigids[i].simulated = false;
                    Rigids[i].transform.localPosition = RigidsStartPos[i];
                    Rigids[i].transform.localRotation = Quaternion.identity;
                }
            }

            for (int i = 0; i < Walls.Count; i++) Walls[i].localScale = Vector3.zero;

            // Re-enables the animator that TargetHit switched off.
            if (Anim) Anim.enabled = true;
        }
        /// <summary>
        /// Hide/Move targer behavior
        /// </summary>
        private void Update()
        {
            if (CurrentState == States.Show) ShowTarget();

            // Walls change scale at 8 per second, shrinking away while hiding and growing to full
            // size while waiting, so each change takes an eighth of a second.
            if (CurrentState == States.Hide)
            {
                HideTarget();
                if (Walls.Count > 0)
                {
                    for (int i = 0; i < Walls.Count; i++) if (Walls[i].localScale != Vector3.zero) Walls[i].localScale = Vector3.MoveTowards(Walls[i].localScale, Vector3.zero, Time.deltaTime * 8f);
                }
            }

            if (CurrentState == States.Wait)
            {
                if (CurrentPattern == BehaviorPatterns.Normal) NormalPattern();
                if (Walls.Count > 0)
                {
                    for (int i = 0; i < Walls.Count; i++) if (Walls[i].localScale != Vector3.one) Walls[i].localScale = Vector3.MoveTowards(Walls[i].localScale, Vector3.one, Time.deltaTime * 8f);
                }
            }
        }
        /// <summary>
        /// Target hit without params
        /// </summary>
        public void TargetHit()
        {
            // Passes the origin as the hit point, so the nice-shot test measures the target's
            // distance from the world origin.
            TargetHit(Vector2.zero);
        }
        /// <summary>
        /// Target hit action
        /// </summary>
        /// <param name="point"></param>
        public void TargetHit(Vector2 point)
        {
            // Ignores repeat hits once the target is hiding.
            if (CurrentState == States.Hide) return;
            if (Anim) Anim.enabled = false;

            for (int i = 0; i < Colliders.Count; i++) Colliders[i].isTrigger = true;

            // The next target is requested before this one switches to Hide and is scored.
            TargetsMain.Instance.SetNewTarget();
            CurrentState = States.Hide;

            float HitDistance = Vector2.Distance(point, ThisTrans.position);

            // The score is 1, plus the bounce count of this shot, plus the nice-shot streak when
            // the hit lands within 2 units of the target's position; e.g. 2 bounces on the second
            // nice shot in a row gives 1 + 2 + 2 = 5 and shows "PERFECT x2". A farther hit resets
            // the streak to 0.
            int addScore = 1;

            if (CountersMain.Instance._BouncePerShot > 0)
            {
                GameSceneUIMain.Instance.Message("BOUNCE x" + CountersMain.Instance._BouncePerShot, ThisTrans.position, 50, "blue");
                addScore += CountersMain.Instance._BouncePerShot;
            }

            if (HitDistance <= 2)
            {
                CountersMain.Instance._NiceShotPerRound++;

                if (CountersMain.Instance._NiceShotPerRound == 1)
                    GameSceneUIMain.Instance.Message("NICE SHOT", ThisTrans.position, 50, "orange");
                else
                    GameSceneUIMain.Instance.Message("PERFECT x" + CountersMain.Instance._NiceShotPerRound, ThisTrans.position, 50, "orange");

                addScore += CountersMain.Instance._NiceShotPerRound;
            }
            else CountersMain.Instance._NiceShotPerRound = 0;

            TopUIMain.Instance.UpdateScore(addScore);
            GameSceneUIMain.Instance.Message("+" + addScore, ThisTrans.position, 90, "orange");

            // The destroy count also raises the HorizontalSlider speed, which is 5 plus this count
            // units per second.
            CountersMain.Instance._TargetDestroyPerRound++;
            CountersMain.Instance.NextShot();
        }
        /// <summary>
        /// Move anim On
        /// </summary>
        private void ShowTarget()
        {
            // Waits out WaitForHide, half a second by default, before moving.
            if (WaitForHide > 0f)
            {
                WaitForHide -= Time.deltaTime;
                return;
            }

            TempVector = ThisTrans.position;
            TempVector.Set(TempVector.x, RandomYPos, TempVector.z);
            // Moves at 100 units per second and grows at 4 per second, so the scale alone takes a
            // quarter of a second; MoveTowards lands exactly on its target, which lets the
            // equality test end the phase.
            ThisTrans.position = Vector3.MoveTowards(ThisTrans.position, TempVector, Time.deltaTime * 100f);

            ThisTrans.localScale = Vector3.MoveTowards(ThisTrans.localScale, Vector3.one, Time.deltaTime * 4f);

            if (ThisTrans.position == TempVector && ThisTrans.localScale == Vector3.one)
            {
                CurrentState = States.Wait;
                // Refills WaitForHide so HideTarget gets its own shake delay.
                WaitForHide = _WaitForHide;

                // Each target that finishes appearing asks ApplesMain for a new apple.
                Apples.ApplesMain.Instance.NewApple();
            }
        }
        /// <summary>
        /// Move anim Off
        /// </summary>
        private void HideTarget()
        {
            // WaitForHide keeps counting down past zero: while positive the target shakes, at zero
            // or below the pieces are released, and below -2, about two and a half seconds after
            // the hit, the object is pooled and deactivated.
            WaitForHide -= Time.deltaTime;

            if (WaitForHide > 0f)
            {
                Shaker.Shake();
                return;
            }

            // Cut runs once because it turns simulation on for the first piece, which this test
            // reads; Rigids must hold at least one body.
            if (!Rigids[0].simulated) Cut();
            if (WaitForHide < -2f)
            {
                // Creates the pool list for this type on first use.
                if (!TargetsMain.Instance.DisableTargets.ContainsKey(TargetType)) TargetsMain.Instance.DisableTargets.Add(TargetType, new List<GameObject>());
                TargetsMain.Instance.DisableTargets[TargetType].Add(this.gameObject);
                gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Normal target behavior
        /// </summary>
        private void NormalPattern()
        {
            ThisTrans.position = HorizontalSlider.Motion(ThisTrans.position);
        }
        /// <summary>
        /// Enable splicers
        /// </summary>
        private void Cut()
        {
            // Each piece gets a push from the Euler angles of a random rotation times 5; as a 2D
            // force only x and y count, each up to 1800, plus a random spin between -100 and 100.
            for (int i = 0; i < Rigids.Count; i++)
            {
                Rigids[i].simulated = true;
                Rigids[i].AddForce(UnityEngine.Random.rotation.eulerAngles * 5f);
                Rigids[i].AddTorque(UnityEngine.Random.Range(-100f, 100f));
            }
            if (Particles) Particles.SetActive(true);
        }
    }
}
