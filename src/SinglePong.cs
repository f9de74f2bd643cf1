/*
 * Drives one thrown dagger through a round. PongScript calls Launch to push it along the aim, and
 * collisions decide whether it bounces off with sparks or sticks. A stuck dagger waits until
 * PongScript calls ReturnPong; Update then slides it back to the launcher and queues it again. The
 * dagger moves itself between PongScript's WaitPongs, LaunchedPongs and WaitForReturnPongs lists,
 * and PongScript's state machine reads those counts to pace launches and recalls. It also matches
 * its sprite to the selected skin, sets trail effects by the round's nice-shot count and reuses
 * pooled spark effects.
 */
using Apples;
using Assets.SimpleAndroidNotifications;
using Audio;
using Counters;
using Customization;
using System;
using System.Collections.Generic;
using TargetBehavior;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SinglePong : MonoBehaviour {

    public Transform ThisTrans;
    public Transform SpriteTrans;
    public Rigidbody2D Rigid;
    public CircleCollider2D Collider;
    public List<ParticleSystem> TrailParticle;
    public SpriteRenderer Sprite;

    /// <summary>
    /// Set by ReturnPong. While it is true, Update moves the dagger toward the launcher.
    /// </summary>
    private bool Return = false;

    /// <summary>
    /// Delay before an idle dagger turns back upright. The countdown restarts at 0.5 s each time
    /// the dagger sticks.
    /// </summary>
    private float _ReturnToZeroRotation = 0.5f;
    private float ReturnToZeroRotation;

    /// <summary>
    /// Bounces off non-sticking surfaces since the last Launch. Feeds the per-shot bounce record.
    /// </summary>
    int BouncesCounter = 0;

    private static float minY = 10;

    private Vector3 TempVector = Vector3.zero;

    /// <summary>
    /// Shared by all daggers; each launch cycles it through 0, 1 and 2.
    /// </summary>
    private static int LaunchCaunter = 0;

    // Use this for initialization
    void Start () {
        ChangeSprite();
    }

    private void OnEnable()
    {
        // Clears any pending return and leftover velocity, so a reactivated dagger starts at rest.
        Return = false;
        Rigid.velocity = Vector3.zero;
        ChangeSprite();
    }

    private void OnDisable()
    {
        // Removes the dagger from the PongScript lists it may be in, so PongScript's count checks
        // don't wait on a disabled dagger.
        if (PongScript.Instance.LaunchedPongs.Contains(this))
            PongScript.Instance.LaunchedPongs.Remove(this);

        if (PongScript.Instance.WaitPongs.Contains(this))
            PongScript.Instance.WaitPongs.Remove(this);

        if (PongScript.Instance.WaitForReturnPongs.Contains(this))
            PongScript.Instance.WaitForReturnPongs.Remove(this);
    }

    // Update is called once per frame
    void Update () {
        if(Return)
        {
            // Moves at 100 units per second. MoveTowards lands exactly on the target, which the
            // equality check below relies on.
            ThisTrans.position = Vector3.MoveTowards(ThisTrans.position, PongScript.Instance.ThisTrans.position, Time.deltaTime * 100);

            if(ThisTrans.position == PongScript.Instance.ThisTrans.position)
            {
                Return = false;
                if (PongScript.Instance.WaitForReturnPongs.Contains(this))
                    PongScript.Instance.WaitForReturnPongs.Remove(this);

                PongScript.Instance.WaitPongs.Add(this);
            }
        }

        // Keeps x within -29..29. A dagger that falls below y -75 is put back at -55.
        if (ThisTrans.position.x < -29)
            ThisTrans.position = new Vector3(-29, ThisTrans.position.y, ThisTrans.position.z);

        if (ThisTrans.position.x > 29)
            ThisTrans.position = new Vector3(29, ThisTrans.position.y, ThisTrans.position.z);

        if (ThisTrans.position.y < -75)
            ThisTrans.position = new Vector3(ThisTrans.position.x, -55, ThisTrans.position.z);

        // While aiming, the skin is checked every frame so a changed selection shows at once.
        if (PongScript.Instance.ActiveState == PongScript.State.Wait)
           ChangeSprite();

        // Rotation priority: face the velocity while moving, else face the aim, else turn upright
        // once the delay runs out. A Lerp factor of deltaTime*15 is about 0.25 at 60 fps, so each
        // frame closes a quarter of the remaining angle.
        if (Rigid.velocity != Vector2.zero)
        {
            // The -90 aligns the sprite's up axis, so a velocity of (0, 1) gives 90 - 90 = 0.
            float newRot = (Mathf.Atan2(Rigid.velocity.y, Rigid.velocity.x) * Mathf.Rad2Deg) - 90;
            RotateTowards(Quaternion.Lerp(SpriteTrans.rotation, Quaternion.Euler(0, 0, newRot), Time.deltaTime*15));
        }
        else if (PongScript.Instance.TargetDirection != Vector3.zero)
        {
            float newRot = (Mathf.Atan2(PongScript.Instance.TargetDirection.y, PongScript.Instance.TargetDirection.x) * Mathf.Rad2Deg) - 90;
            RotateTowards(Quaternion.Lerp(SpriteTrans.rotation, Quaternion.Euler(0, 0, newRot), Time.deltaTime*15));
        }
        else if (ReturnToZeroRotation <= 0)
        {
            RotateTowards(Quaternion.Lerp(SpriteTrans.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime*15));
        }
        else
            ReturnToZeroRotation -= Time.deltaTime;

        // Trails by nice shots this round: 3 or 4 enables the first trail, 5 or more enables all,
        // and fewer disables all. Each branch checks the current state first, so emission is only
        // written when it changes.
        if (CountersMain.Instance._NiceShotPerRound >= 3 && CountersMain.Instance._NiceShotPerRound < 5)
        {
            if (TrailParticle.Count > 0)
            {
                if (!TrailParticle[0].emission.enabled)
                {
                    var em = TrailParticle[0].emission;
                    em.enabled = true;
                }
            }
        }
        else if (CountersMain.Instance._NiceShotPerRound >= 5)
        {
            if (TrailParticle.Count > 1)
            {
                if (!TrailParticle[1].emission.enabled)
                {
                    for (int i = 0; i < TrailParticle.Count; i++)
                    {
                        var em = TrailParticle[i].emission;
                        em.enabled = true;
                    }
                }
            }
        }
        else
        {
            if (TrailParticle[0].emission.enabled)
            {
                for (int i = 0; i < TrailParticle.Count; i++)
                {
                    var em = TrailParticle[i].emission;
                    em.enabled = false;
                }
            }
        }
    }

    public void RotateTowards(Quaternion q)
    {
        SpriteTrans.rotation = q;
    }

    /// <summary>
    /// Returns false without touching any list while there is no aim, so PongScript leaves its
    /// timer expired and retries next frame.
    /// </summary>
    public bool Launch()
    {
        if (PongScript.Instance.TargetDirection == Vector3.zero)
            return false;

        // Zeroing rotation first makes the relative force act along the world-space aim vector.
        ThisTrans.rotation = Quaternion.Euler(Vector3.zero);
        Rigid.gravityScale = 10;
        PongScript.Instance.WaitPongs.Remove(this);
        PongScript.Instance.LaunchedPongs.Add(this);
        Vector3 newDirection = PongScript.Instance.TargetDirection;

        Rigid.AddRelativeForce(newDirection);

        LaunchCaunter += 1;

        if (LaunchCaunter > 2)
            LaunchCaunter = 0;

        var newRot = (Mathf.Atan2(newDirection.y, newDirection.x) * Mathf.Rad2Deg) - 90;
        RotateTowards(Quaternion.Euler(0, 0, newRot));

        BouncesCounter = 0;

        // Random.Range with ints excludes the upper bound, so this plays Blade4 or Blade5.
        AudioMain.Instance.PlaySound("Blade" + UnityEngine.Random.Range(4, 6));

        return true;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Only a dagger currently in flight reacts; queued, stuck or returning daggers ignore
        // contacts.
        if (PongScript.Instance.ActiveState == PongScript.State.Wait)
            return;

        if (!PongScript.Instance.LaunchedPongs.Contains(this))
            return;

        if (col.gameObject.name == "Ground" || col.gameObject.layer == 8)
        {
            if(col.gameObject.layer == 8)
            {
                // Compares the target's z angle with the blade's. A difference between 50 and 310
                // degrees is a glancing hit: it sparks, plays a sound and returns, so the dagger
                // keeps flying and TargetHit is skipped. For example, a target at 10 and a blade
                // at 350 differ by 340, so the dagger sticks.
                float angleDifference = Math.Abs(col.transform.rotation.eulerAngles.z - SpriteTrans.rotation.eulerAngles.z);

                if (angleDifference > 50 && angleDifference < 310)
                {
                    CastSparks(col.contacts[0].point);
                    AudioMain.Instance.PlaySound("Blade" + UnityEngine.Random.Range(1, 4));
                    return;
                }
                else
                    AudioMain.Instance.PlaySound("Tuk"+ UnityEngine.Random.Range(1, 4));
            }
            
            Rigid.velocity = Vector3.zero;

            if (PongScript.Instance.LaunchedPongs.Contains(this))
                PongScript.Instance.LaunchedPongs.Remove(this);

            // Only the first dagger to stick this round moves the launcher, placing it at the
            // contact point.
            if (PongScript.Instance.WaitForReturnPongs.Count == 0 && col.contacts.Length > 0)
            {
                PongScript.Instance.MovePongObject(col.contacts[0].point);
            }

            PongScript.Instance.WaitForReturnPongs.Add(this);

            Rigid.gravityScale = 0;

            // Restores a solid collider, which AddNewPong's gravity option may have made a
            // trigger.
            Collider.isTrigger = false;
            ReturnToZeroRotation = _ReturnToZeroRotation;

            // Landing on Ground costs one health and ends the shot. Sticking in a target instead
            // raises the shot's best bounce count if this one is higher.
            if (col.gameObject.name == "Ground")
            {
                TopUIMain.Instance.UpdateHealth(-1);
                CountersMain.Instance.NewShot();
                AudioMain.Instance.PlaySound("Bang2");
            }
            else
            {
                if (CountersMain.Instance._BouncePerShot < BouncesCounter)
                    CountersMain.Instance._BouncePerShot = BouncesCounter;
            }

            ApplesMain.Instance.ClearActiveApples();
        }
        else if (col.contacts.Length > 0)
        {
            CastSparks(col.contacts[0].point);

            BouncesCounter += 1;
            AudioMain.Instance.PlaySound("Blade" + UnityEngine.Random.Range(1, 4));
        }

        // Reached only for hits that stick, because glancing hits returned earlier.
        if (col.gameObject.layer == 8)
        {
            if (col.contacts.Length > 0)
                col.transform.root.GetComponent<TargetScript>().TargetHit(col.contacts[0].point);
            else
                col.transform.root.GetComponent<TargetScript>().TargetHit();
        }
    }

    /// <summary>
    /// Trigger contacts: a trigger dagger landing on Ground is stopped and queued like a collision
    /// landing but without the health loss. Apples on layer 10 are hit.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!PongScript.Instance.LaunchedPongs.Contains(this))
            return;

        if (col.name == "Ground")
        {
            Rigid.velocity = Vector3.zero;

            if (PongScript.Instance.LaunchedPongs.Contains(this))
                PongScript.Instance.LaunchedPongs.Remove(this);

            // Here the first landing dagger moves the launcher to the dagger's own position.
            if (PongScript.Instance.WaitForReturnPongs.Count == 0)
                PongScript.Instance.MovePongObject(ThisTrans.position);

            PongScript.Instance.WaitForReturnPongs.Add(this);

            Rigid.gravityScale = 0;

            Collider.isTrigger = false;
            ReturnToZeroRotation = _ReturnToZeroRotation;

            ApplesMain.Instance.ClearActiveApples();
        }

        if(col.gameObject.layer == 10)
        {
            if (!PongScript.Instance.LaunchedPongs.Contains(this))
                return;

            col.gameObject.GetComponent<AppleScript>().Hit();
        }
    }

    public void ReturnPong()
    {
        Return = true;
    }

    /// <summary>
    /// Loads Textures/Pongs/Type&lt;id&gt; for the first selected dagger. The name check skips the
    /// load when that sprite is already shown.
    /// </summary>
    void ChangeSprite()
    {
        for (int i = 0; i < CustomizationMain.Data.Daggers.Count; i++)
        {
            if (CustomizationMain.Data.Daggers[i].selected == true)
            {
                if (Sprite.sprite.name != "Type" + CustomizationMain.Data.Daggers[i].id)
                {
                    Sprite.sprite = ResourcesLoader.Loader.Load("Textures/Pongs/Type" + CustomizationMain.Data.Daggers[i].id, typeof(Sprite)) as Sprite;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Reuses a parked spark if the pool has one, otherwise instantiates the prefab. The key
    /// appends (Clone) to match the name Unity gives instances, which is the name SparksScript
    /// files itself under.
    /// </summary>
    void CastSparks(Vector2 point)
    {
        GameObject obj = null;
        if (PongScript.Instance.DisableSparcs.ContainsKey(PongScript.Instance.SparksPrefab.name + "(Clone)"))
        {
            if (PongScript.Instance.DisableSparcs[PongScript.Instance.SparksPrefab.name + "(Clone)"].Count > 0)
            {
                obj = PongScript.Instance.DisableSparcs[PongScript.Instance.SparksPrefab.name + "(Clone)"][0];
                PongScript.Instance.DisableSparcs[PongScript.Instance.SparksPrefab.name + "(Clone)"].RemoveAt(0);
            }
        }

        if (obj == null)
            obj = GameObject.Instantiate(PongScript.Instance.SparksPrefab, PongScript.Instance.SparksPrefab.transform.position, PongScript.Instance.SparksPrefab.transform.rotation);

        obj.transform.position = new Vector3(point.x, point.y, 0);
        obj.SetActive(true);
    }
}
