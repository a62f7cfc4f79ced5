/*
 * Drives a wild animal that wanders inside its habitat, flees when scared and leaves loot when
 * killed. Each frame, OnUpdate raises or lowers fear by distance to the player and switches
 * between Idle, Walk and Run. It moves the animal in a straight line toward a random target inside
 * the habitat. Hit lowers health and adds fear; at zero health the animal plays its death
 * animation, stops updating, gets a loot box, plays its death sound and counts toward a hunting
 * achievement by name. Player and Habitat must be assigned, because movement, fear and death all
 * read them.
 */
using Models;
using Models.Items;
using Controllers.Characters.PlayerControllers;
using System.Collections.Generic;
using UnityEngine;

public class Animal : MonoBehaviour
{
    public PlayerViewController Player;
    public AnimalHabitatController Habitat;
    public string AnimalName;

    public float WalkSpeed;
    public float RunSpeed;
    public float AnimalHeight;
    public float Health;
    public AudioSource AudioSoure;
    public string DeadSound;

    //Protected fields
    protected List<string> AnimationStates = new List<string>();
    protected AnimalState CurrentState;
    /// <summary>
    /// Fear above AffraidFearAmount makes the animal run; passive growth near the player stops once
    /// fear reaches MaxFearAmount.
    /// </summary>
    protected float FearAmount;
    protected float AffraidFearAmount;
    protected float MaxFearAmount;

    protected Animator AnimatorContr;
    protected Transform CachedTransform;
    protected Vector3 TargetPoint;
    protected Vector3 CurrentPoint;
    protected Vector3 MoveDirection;
    protected Quaternion FromRotation;
    protected Quaternion ToRotation;
    protected float MoveSpeed;
    protected float RotationTime;
    protected float CurrentIdleTime;
    public bool IsDead { get; protected set; }

    //Monobehaviour 

    void Start()
    {
        CachedTransform = transform;
        CurrentPoint = CachedTransform.localPosition;
        TargetPoint = CurrentPoint;

        MoveSpeed = WalkSpeed;
        AnimatorContr = GetComponent<Animator>();
        // Init runs after the transform and Animator are cached, so an override can already use
        // them.
        Init();
    }

    protected virtual void Init()
    {
        AnimationStates = new List<string> { "Idle", "Walk", "Run", "Death" };
        SetAnimationState("Idle");
        CurrentIdleTime = 7;
        CurrentState = AnimalState.Idle;
        FearAmount = 0;
        AffraidFearAmount = 1;
        MaxFearAmount = 2;
    }

    void Update()
    {
        if (!IsDead)
            OnUpdate();
    }

    public virtual void Hit(ItemBase weapon)
    {
        if (IsDead) return;

        Health -= weapon.BaseProperties.DamagePoints;

        if (Health <= 0)
        {
            IsDead = true;
            SetAnimationState("Death");
            OnDeath();
        }

        // A hit adds 4 fear at once, which is above the running threshold, so a hit animal flees
        // immediately. Away from the player, fear decays by 1 per second and falls back under 1
        // after about 3 seconds.
        FearAmount += 4;
    }

    protected void OnDeath()
    {
        //Loot from animal

        Collider collider = GetComponentInChildren<Collider>();

        if (collider != null)
        {
            SetDeadReward(collider);
        }

        if(!string.IsNullOrEmpty(DeadSound))
        {
            Player.GameManager.SoundManager.PlaySound(DeadSound, AudioSoure);
        }

        // The achievement is chosen by an exact AnimalName match; any other name counts toward
        // none.
        if(AnimalName == "Deer")
        {
            Player.GameManager.GooglePlayServicesController.Achievements.IncrementBeginnerHunter();
        }
        else if(AnimalName == "Boar")
        {
            Player.GameManager.GooglePlayServicesController.Achievements.IncrementHunter();
        }
        else if(AnimalName == "Bear")
        {
            Player.GameManager.GooglePlayServicesController.Achievements.IncrementProfessionalHunter();
        }
    }


    protected virtual void SetDeadReward(Collider colliderObj)
    {
        InventoryBox box = colliderObj.gameObject.AddComponent<InventoryBox>();
        box.MaxSlots = 8;
        box.InitialItems = new Dictionary<string, int>();
        // Random.Range with ints excludes the upper bound, so the box holds 2 to 7 meat and 4 to 7
        // cloth.
        box.InitialItems["Meat"] = Random.Range(2, 8);
        box.InitialItems["Cloth"] = Random.Range(4, 8);
        box.Name = AnimalName;
        box.Init(Player.GameManager);
        box.Undestroyable = true;
    }

    protected virtual void OnUpdate()
    {
        //Check fear state
        if ((CachedTransform.localPosition - Player.transform.localPosition).magnitude < 10)
        {
            if (FearAmount < MaxFearAmount)
                FearAmount += Time.deltaTime;
        }
        else
        {
            if (FearAmount > 0)
                FearAmount -= Time.deltaTime;
        }

        //If scared - Run and update speed
        if (FearAmount > AffraidFearAmount)
        {
            if (CurrentState != AnimalState.Run)
            {
                CurrentState = AnimalState.Run;
                MoveSpeed = RunSpeed;
                SetAnimationState("Run");
            }
        }
        else if (CurrentState == AnimalState.Run)
        {
            CurrentState = AnimalState.Idle;
            MoveSpeed = WalkSpeed;
            CurrentIdleTime = 7;
            SetAnimationState("Idle");
        }

        //Measure states
        if ((TargetPoint - CurrentPoint).magnitude < 10)
        {
            if (CurrentState == AnimalState.Run)
            {
                // A running animal never stops at its target; it picks a new one and keeps running
                // until fear drops.
                UpdateTargetPoint();
                CurrentIdleTime = 0;
                SetAnimationState("Run");
                return;
            }

            if (CurrentState == AnimalState.Walk)
            {
                // The idle timer was set to 7 when the walk began, so the animal now rests 7
                // seconds before its next walk.
                SetAnimationState("Idle");
                CurrentState = AnimalState.Idle;
                return;
            }

            if (CurrentState == AnimalState.Idle)
            {
                if (CurrentIdleTime > 0)
                {
                    CurrentIdleTime -= Time.deltaTime;
                    return;
                }
                else
                {
                    UpdateTargetPoint();
                    CurrentIdleTime = 7;
                    SetAnimationState("Walk");
                    CurrentState = AnimalState.Walk;
                    return;
                }
            }
        }
        else
        {
            if (CurrentState == AnimalState.Idle)
            {
                if (CurrentIdleTime > 0)
                {
                    CurrentIdleTime -= Time.deltaTime;
                    return;
                }
                else
                {
                    UpdateTargetPoint();
                    CurrentIdleTime = 7;
                    MoveSpeed = WalkSpeed;
                    SetAnimationState("Walk");
                    CurrentState = AnimalState.Walk;
                    return;
                }
            }

            // Only Walk and Run reach this point, because the Idle branch above always returns.
            CalculateMovement();
        }
    }

    private void CalculateMovement()
    {
        //LookAt Smoothly
        if (RotationTime < 1)
        {
            CachedTransform.localRotation = Quaternion.Lerp(FromRotation, ToRotation, RotationTime);
            // RotationTime goes from 0 to 1 over about one second of frames, turning the animal
            // smoothly toward the direction chosen in UpdateTargetPoint.
            RotationTime += Time.deltaTime;
        }

        //Move
        CurrentPoint = CurrentPoint + MoveDirection * MoveSpeed * Time.deltaTime;
        // The direction stays fixed between targets. Only the height is recomputed each frame,
        // keeping the animal AnimalHeight above the terrain.
        CurrentPoint.y = Terrain.activeTerrain.SampleHeight(CurrentPoint) + AnimalHeight;
        CachedTransform.localPosition = CurrentPoint;
    }

    protected virtual void UpdateTargetPoint()
    {
        //Calculate new target (valid for border)
        Transform habitatTransform = Habitat.transform;
        Vector3 center = habitatTransform.position;
        // The target is the habitat position plus a random x and z offset within half its scale on
        // each axis. Example: a habitat scaled 40 by 20 gives offsets within ±20 and ±10.
        TargetPoint = center + new Vector3(
            Random.Range(habitatTransform.localScale.x / 2f, -habitatTransform.localScale.x / 2f),
            0,
            Random.Range(habitatTransform.localScale.z / 2f, -habitatTransform.localScale.z / 2f));
        TargetPoint.y = Terrain.activeTerrain.SampleHeight(TargetPoint);
        TargetPoint.y -= 0.1f;

        //Calculate rotation
        FromRotation = transform.localRotation;
        MoveDirection = (TargetPoint - CurrentPoint).normalized;
        ToRotation = Quaternion.LookRotation(MoveDirection); ;
        RotationTime = 0;
    }

    protected void SetAnimationState(string animState)
    {
        foreach (var animationState in AnimationStates)
        {
            // Every known trigger is cleared first so an earlier, unconsumed trigger cannot fire
            // after this one. AnimationStates must therefore name every trigger used.
            AnimatorContr.ResetTrigger(animationState);
        }
        AnimatorContr.SetTrigger(animState);
    }
}
