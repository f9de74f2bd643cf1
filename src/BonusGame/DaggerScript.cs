/*
 * Drives one thrown dagger. The dagger waits until BonusGameUI.Shot sets it to Launch, then on
 * contact with a layer 8 object it either sticks to the wheel or, if it lands too close to another
 * launched dagger, bounces off and falls. Sticking parents it to the spinning wheel, bumps the
 * wheel and asks BonusGameUI for a prize, and hitting an active extra pickup knocks that pickup
 * loose and pays out. The hit of the last queued dagger ends the round through DestroyWheel.
 */
using UnityEngine;
using Audio;
using System;

namespace BonusGame
{
    public class DaggerScript : MonoBehaviour
    {
        public RectTransform ThisTrans;
        public Rigidbody2D Rigid;
        public Collider2D Collider;
        /// <summary>
        /// Wait is queued, Launch is in flight, Spin is stuck to the wheel, and Fall has bounced
        /// off and will be destroyed.
        /// </summary>
        public enum State { Wait, Launch, Spin, Fall };
        public State CurrentState;
        public UnityEngine.UI.Image Image;
        /// <summary>
        /// Seconds a falling dagger lives before it destroys itself.
        /// </summary>
        float DisableTimer = 3;

        void Update()
        {
            // Only Fall counts down; queued and stuck daggers are never removed here.
            if (CurrentState == State.Fall)
            {
                DisableTimer -= Time.deltaTime;
                if (DisableTimer <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }

        void OnCollisionEnter2D(Collision2D col)
        {
            if (CurrentState == State.Wait)
            {
                return;
            }
            else if (CurrentState == State.Launch)
            {
                // Only layer 8 contacts count; any other collision leaves the dagger in flight.
                if (col.gameObject.layer == 8)
                {
                    bool CanStick = true;
                    // Landing within the collider radius divided by 20 (world units) of another
                    // launched dagger counts as hitting it; for example, radius 40 gives 2. The
                    // collider must be a CircleCollider2D for the cast.
                    for (int d = 0; d < BonusGameMain.UI.Launched.Count; d++)
                    {
                        if(BonusGameMain.UI.Launched[d] == null)
                        {
                            continue;
                        }
                        // This dagger is already in Launched, so it skips itself.
                        if (BonusGameMain.UI.Launched[d] == this)
                        {
                            continue;
                        }
                        if(Vector2.Distance(ThisTrans.position, BonusGameMain.UI.Launched[d].ThisTrans.position) <= ((CircleCollider2D)Collider).radius / 20f)
                        {
                            Collider.enabled = false;
                            Rigid.freezeRotation = false;
                            Rigid.gravityScale = 50;
                            Rigid.AddTorque(100);
                            CurrentState = State.Fall;
                            GameObject m = Instantiate(BonusGameMain.UI.Particles[2], ThisTrans.position, BonusGameMain.UI.Particles[2].transform.rotation);
                            m.transform.SetParent(BonusGameMain.UI.transform);
                            m.SetActive(true);
                            CanStick = false;
                        }
                    }
                    // Active pickups within the same range pay out whether the dagger sticks or
                    // bounces.
                    for (int d = 0; d < BonusGameMain.UI.ExtraBonus.Count; d++)
                    {
                        if (!BonusGameMain.UI.ExtraBonus[d].activeSelf)
                        {
                            continue;
                        }
                        if (Vector2.Distance(ThisTrans.position, BonusGameMain.UI.ExtraBonus[d].transform.position) <= ((CircleCollider2D)Collider).radius / 20f)
                        {
                            ExtraBonusShot(BonusGameMain.UI.ExtraBonus[d]);
                        }
                    }
                    if (CanStick)
                    {
                        // Pinned and parented to WheelTrans so it turns with the wheel; as first
                        // sibling it is drawn beneath the wheel's other children.
                        Rigid.freezeRotation = true;
                        Rigid.constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
                        transform.SetParent(BonusGameMain.UI.WheelTrans);
                        transform.SetAsFirstSibling();
                        CurrentState = State.Spin;
                        BonusGameMain.UI.WheelScaleState = BonusGameUI.WheelScale.Up;
                        BonusGameMain.UI.BonusPrizePerShot();
                        AudioMain.Instance.PlaySound("Tuk" + UnityEngine.Random.Range(1, 4), false);
                    }
                    else
                    {
                        AudioMain.Instance.PlaySound("Blade" + UnityEngine.Random.Range(1, 4), false);
                    }
                    // Shot removes each dagger from Daggers at launch, so an empty list here means
                    // this was the last dagger.
                    if (BonusGameMain.UI.Daggers.Count == 0)
                    {
                        BonusGameMain.UI.DestroyWheel();
                    }
                }                
            }
        }

        /// <summary>
        /// Pays out by the pickup's object name: "Apple" uses effect 0 and "Beer" uses effect 1,
        /// with counts from BonusGameMain.ExtraBonus. Any other name only knocks the pickup loose.
        /// </summary>
        void ExtraBonusShot(GameObject bonus)
        {
            if (CurrentState == State.Wait)
            {
                return;
            }
            if (CurrentState == State.Launch)
            {
                if (bonus.name == "Apple")
                {
                    ParticleSystem.EmissionModule E = BonusGameMain.UI.Particles[0].transform.GetChild(0).GetComponent<ParticleSystem>().emission;
                    int count = BonusGameMain.ExtraBonus(0);
                    E.SetBurst(0, new ParticleSystem.Burst(0, (short)count, (short)count));
                    GameObject m = Instantiate(BonusGameMain.UI.Particles[0], bonus.transform.position, bonus.transform.rotation);
                    m.transform.SetParent(BonusGameMain.UI.transform);
                    m.SetActive(true);
                }else if(bonus.name == "Beer")
                {
                    ParticleSystem.EmissionModule E = BonusGameMain.UI.Particles[1].transform.GetChild(0).GetComponent<ParticleSystem>().emission;
                    int count = BonusGameMain.ExtraBonus(1);
                    E.SetBurst(0, new ParticleSystem.Burst(0, (short)count, (short)count));
                    GameObject m = Instantiate(BonusGameMain.UI.Particles[1], bonus.transform.position, bonus.transform.rotation);
                    m.transform.SetParent(BonusGameMain.UI.transform);
                    m.SetActive(true);
                }
                // The pickup gets physics, gravity and a random torque so it falls off, but it
                // stays active.
                Rigidbody2D R = bonus.GetComponent<Rigidbody2D>();
                R.freezeRotation = false;
                R.constraints = RigidbodyConstraints2D.None;
                R.gravityScale = 15;
                R.simulated = true;
                R.AddTorque(UnityEngine.Random.Range(-100, 100));
            }
        }
    }
}
