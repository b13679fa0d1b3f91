/*
 * Manages the visual side of one piece of track furniture: ripple, collision and extra effects
 * taken from and returned to the shared effects pool, plus rescaling, animation and an enabled
 * object on impact. Spawn (and Respawn) take the ripple and extra effects, PlayCollisionEffects
 * starts the impact response and may arm a respawn countdown, and Despawn returns everything to
 * the pool. Update drives the rescale curve and the countdown. A static field shared by all
 * instances lets, in low quality, a newer collision take the pooled collision effect away from the
 * previous holder.
 */
using UnityEngine;
using System.Collections.Generic;

public class cFurnitureEffects : MonoBehaviour
{
    public enum eFurnitureCollisionType
    {
        INDESTRUCTABLE,
        DESTRUCTABLE,
        SLOWDOWN,
        WOBBLE,
        REWARD,
        RAMP,
        FINISH_LINE,
        POWERUP
    }

    /// <summary>
    /// Shared across every instance: the furniture whose collision effect was most recently taken
    /// in low quality, or null once that holder has released it.
    /// </summary>
    private static cFurnitureEffects m_CollisionEffectUser = null;

    [HideInInspector]
    public cSpawnableObject m_SpawnableObject;

    [Header("Furniture Collision")]
    public eFurnitureCollisionType m_FurnitureCollisionType;
    /// <summary>
    /// When set, a second PlayCollisionEffects call returns null until Despawn clears
    /// m_bCollisionEffectsTriggered, and the colliders stay off until Respawn turns them back on.
    /// </summary>
    public bool m_bOneCollisionOnly = false;                                                   // Will this only be able to be collided with once? Rely on Respawning, below?
    private bool m_bCollisionEffectsTriggered = false;
    [Header("Random Rotation On Object")]
    public Point2 m_RandomRotation_Y = new Point2();
    public float m_fFurnitureCollisionStrength = 5f;

    [Header("Respawning")]
    public float m_fRespawnTime = -1f;    // < 0 == never
    private float m_fRespawnTimer;

    private bool m_bPlayingEffects = false;
    /// <summary>
    /// Seconds since the rescale started, used as the input to m_RescaleCurve; cleared to zero by
    /// ResetCollisionEffects.
    /// </summary>
    private float m_fPlayingEffectsTime;
    [Header("Collision: Rescale")]
    public Transform m_RescaleableObject;
    public AnimationCurve m_RescaleCurve;
    private Vector3 m_OriginalScale, m_NewScale;

    [Header("Collision: Effect")]
    public eEffectsType m_CollisionEffectType;
    private cEffect m_CollisionEffect;
    public Transform m_CollisionEffectHolder;
    public Vector3 m_CollisionEffectOffset;

    [Header("Collision: Animation")]
    public Animation m_Animation;

    [Header("Collision: Enable")]
    public GameObject m_EnableObject;

    [Header("Player Death Animations")]
    public List<Enums.eDeathAnimationType> m_DeathAnimationTypes = new List<Enums.eDeathAnimationType>();
    [HideInInspector]
    public int m_nDeathAnimationTypes = 0;

    [Header("Water Ripples")]
    public bool m_bHasWaterRipples = false;
    public eEffectsType[] m_WaterRippleEffectTypes;
    private cEffect[] m_WaterRippleEffects;
    public Transform[] m_WaterRippleEffectHolders;
    public Vector3[] m_WaterRippleEffectOffsets;
    private int m_nWaterRippleCount;

    [Header("Extra Effects")]
    public sEffect[] m_ExtraEffects;
    private cEffect[] m_ExtraEffectInstances;

    private bool m_bInitialised = false;
    private bool m_bLowQuality = false;

    #region CONSTANTS

    /// <summary>
    /// Cached values used to reset the transforms of pooled effects after reparenting.
    /// </summary>
    private readonly Vector3 ZERO = new Vector3();
    private readonly Quaternion IDENTITY = new Quaternion(0f, 0f, 0f, 1f);
    private readonly Vector3 ONE = new Vector3(1f, 1f, 1f);

    #endregion CONSTANTS

    #region MONOBEHAVIOUR METHODS

    private void Awake()
    {
        Initialise();
    }

    private void Initialise()
    {
        // Spawn also calls this, so it may run before Awake; the flag keeps the setup and the
        // random rotation from being applied twice.
        if (m_bInitialised)
        {
            return;
        }

        // Grab the cSpawnableObject
        m_SpawnableObject = transform.parent.GetComponent<cSpawnableObject>();

        // Random Look Rotation?
        if (m_RandomRotation_Y.x != 0 || m_RandomRotation_Y.y != 0)
        {
            Vector3 localEuler = transform.eulerAngles;
            localEuler.y = Random.Range(m_RandomRotation_Y.x, m_RandomRotation_Y.y);
            transform.eulerAngles = localEuler;
        }

        // Rescale AnimationCurve?
        if (m_RescaleableObject)
        {
            // The scale at setup time is the base that the rescale curve multiplies and the value
            // ResetCollisionEffects restores.
            m_OriginalScale = m_RescaleableObject.localScale;
        }

        // WaterRippleEffects
        m_nWaterRippleCount = m_WaterRippleEffectTypes.Length;
        // One slot per ripple type; the holder and offset arrays are indexed alongside it, so they
        // must be at least this long.
        m_WaterRippleEffects = new cEffect[m_nWaterRippleCount];

        // Death animations
        for (int i = 0; i < m_DeathAnimationTypes.Count; i++)
        {
            // Casts each enum entry to int and ORs it into the mask, so duplicate entries change
            // nothing.
            m_nDeathAnimationTypes |= (int)m_DeathAnimationTypes[i];
        }

        // Extra Effects
        m_ExtraEffectInstances = new cEffect[m_ExtraEffects.Length];

        m_bInitialised = true;
    }
    
    private void Update()
    {
        // Respawn tmier
        if (m_fRespawnTimer > 0)
        {
            // Example: with m_fRespawnTime 3 the furniture respawns about three seconds after the
            // collision; the timer is clamped to zero so it stays idle until rearmed.
            m_fRespawnTimer -= Time.deltaTime;
            if (m_fRespawnTimer <= 0)
            {
                m_fRespawnTimer = 0f;
                Respawn();
            }
        }

        // Playing Play?
        if (m_bPlayingEffects && m_RescaleableObject)
        {
            // The time advances before evaluation, so the last sample can land slightly past 1;
            // once at or past 1 the scale stays at that value until ResetCollisionEffects.
            if (m_fPlayingEffectsTime < 1f)
            {
                // Play
                m_fPlayingEffectsTime += Time.deltaTime;
                float val = m_RescaleCurve.Evaluate(m_fPlayingEffectsTime);
                // Example: a curve value of 1.2 on an original scale of (1, 2, 1) gives (1.2, 2.4,
                // 1.2).
                m_NewScale.x = m_OriginalScale.x * val;
                m_NewScale.y = m_OriginalScale.y * val;
                m_NewScale.z = m_OriginalScale.z * val;
                m_RescaleableObject.localScale = m_NewScale;
            }
        }
    }

    #endregion MONOBEHAVIOUR METHODS

    public void EnableLowQuality(bool bLowQuality)
    {
        m_bLowQuality = bLowQuality;
    }

    public void Spawn()
    {
        Initialise();

        // WaterRippleEffects
        if (!m_bLowQuality)
        {
            // In low quality, ripples are skipped on spawn; PlayWaterRippleEffects can still be
            // called directly.
            PlayWaterRippleEffects();
        }

        // Extra Effects
        InitialiseExtraEffects();
    }

    private void Respawn()
    {
        // Despawn first so every pooled effect is pushed back before Spawn pops new ones.
        Despawn();
        Spawn();

        if (m_bOneCollisionOnly)
        {
            // Enable the colliders on the cSpawnableObject
            m_SpawnableObject.SetColliders(true);
        }
    }

    public void PlayWaterRippleEffects()
    {
        if (!m_bHasWaterRipples)
        {
            return;
        }

        for (int i = 0; i < m_nWaterRippleCount; i++)
        {
            // A null pop leaves that slot empty, and ResetWaterRipples skips empty slots when
            // pushing back.
            m_WaterRippleEffects[i] = Main.EffectsManager.Pop(m_WaterRippleEffectTypes[i]);
            if (m_WaterRippleEffects[i] != null)
            {
                m_WaterRippleEffects[i].m_Transform.SetParent(m_WaterRippleEffectHolders[i]);
                m_WaterRippleEffects[i].m_Transform.localPosition = m_WaterRippleEffectOffsets[i];
                m_WaterRippleEffects[i].m_Transform.localScale = ONE;                
            }                       
        }
    }

    public cEffect PlayCollisionEffects()
    {
        if (m_bOneCollisionOnly && m_bCollisionEffectsTriggered)
        {
            return null;
        }
        // Despawn reads this flag to decide whether the collision state needs resetting.
        m_bCollisionEffectsTriggered = true;

        m_bPlayingEffects = true;

        // Instantiate the Effect?
        if (m_CollisionEffectType != eEffectsType.NONE)
        {
            if (m_CollisionEffect != null)
            {
                // Play a different effect
                cEffect tempEffect = Main.EffectsManager.Pop(m_CollisionEffectType);

                // The new effect is popped before the old one is reset; the reset clears
                // m_bPlayingEffects, so it is set again to restart the rescale from time zero.
                ResetCollisionEffects();    // Push back to the Manager
                m_bPlayingEffects = true;

                m_CollisionEffect = tempEffect;
            }
            else
            {
                // Normal
                m_CollisionEffect = Main.EffectsManager.Pop(m_CollisionEffectType);
            }
            
            // Transfer the LowQuality ownership
            if (m_bLowQuality)
            {
                // In low quality, only the most recent collision keeps its effect; any other
                // holder's effect goes back to the pool here.
                GrabCollisionEffectPriority();
            }
            
            m_CollisionEffect.m_Transform.SetParent(m_CollisionEffectHolder);
            m_CollisionEffect.m_Transform.localPosition = m_CollisionEffectOffset;
            m_CollisionEffect.Play();
        }

        // Animation?
        if (m_Animation != null)
        {
            m_Animation.Play();
        }

        // Enable?
        if (m_EnableObject != null)
        {
            m_EnableObject.SetActive(true);
        }

        // One-collision furniture drops its colliders, ripples and extra effects straight away,
        // while the collision effect itself stays until Despawn.
        if (m_bOneCollisionOnly)
        {
            // Disable all the Colliders
            m_SpawnableObject.SetColliders(false);

            if (m_bHasWaterRipples)
            {
                ResetWaterRipples();
            }

            ReleaseExtraEffect();
        }
        
        // Respawning?
        if (m_fRespawnTime > 0)
        {
            m_fRespawnTimer = m_fRespawnTime;
        }

        // Null when blocked by the one-collision rule, and otherwise the current effect, which
        // keeps any earlier instance if m_CollisionEffectType is NONE.
        return m_CollisionEffect;
    }

    // Called for situations whereby we collide with two Furniture objects at the same time, need an effect for both
    public void PlayUnpredefinedCollisionEffect(eEffectsType effectType)
    {
        // Unlike PlayCollisionEffects, this skips the one-collision check, animation, enable
        // object, colliders and respawn; it only swaps the effect and marks the collision as
        // triggered.
        cEffect tempEffect = Main.EffectsManager.Pop(effectType);

        if (m_CollisionEffect != null)
        {
            ResetCollisionEffects();    // Push back to the Manager
        }

        // Transfer the LowQuality ownership
        if (m_bLowQuality)
        {
            GrabCollisionEffectPriority();
        }

        m_CollisionEffect = tempEffect;

        m_CollisionEffect.m_Transform.SetParent(m_CollisionEffectHolder);
        m_CollisionEffect.m_Transform.localPosition = m_CollisionEffectOffset;
        m_CollisionEffect.Play();

        m_bCollisionEffectsTriggered = true;
    }

    public void Despawn()
    {
        // The flag guards the reset, so despawning untouched furniture leaves its animation and
        // scale alone.
        if (m_bCollisionEffectsTriggered)
        {
            ResetCollisionEffects();
            m_bCollisionEffectsTriggered = false;
        }

        if (m_bHasWaterRipples)
        {
            ResetWaterRipples();
        }

        ReleaseExtraEffect();
    }

    private void ResetCollisionEffects()
    {
        // State
        m_bPlayingEffects = false;
        m_fPlayingEffectsTime = 0f;

        // Rescale back to original
        if (m_RescaleableObject)
        {
            m_RescaleableObject.localScale = m_OriginalScale;
        }

        // Animation
        if (m_Animation != null)
        {
            // Playing, rewinding to time zero, sampling and then stopping poses the object at the
            // first frame of its clip; it relies on m_Animation.clip being set.
            m_Animation.Play();
            m_Animation[m_Animation.clip.name].time = 0f;
            m_Animation.Sample();
            m_Animation.Stop();
        }

        // Effect
        if (m_CollisionEffect != null)
        {
            // The effect is pushed before the priority is released so the shared holder never
            // points at an instance that is already back in the pool.
            Main.EffectsManager.Push(m_CollisionEffect);

            // Release the LowQuality ownership
            if (m_bLowQuality)
            {
                ReleaseCollisionEffectPriority();
            }

            m_CollisionEffect = null;
        }
    }

    private void ResetWaterRipples()
    {
        for (int i = 0; i < m_nWaterRippleCount; i++)
        {
            if (m_WaterRippleEffects[i] != null)
            {
                Main.EffectsManager.Push(m_WaterRippleEffects[i]);
                m_WaterRippleEffects[i] = null;
            }
        }
    }

    private void InitialiseExtraEffects()
    {
        int count = m_ExtraEffects.Length;
        if (count == 0)
        {
            return;
        }

        // Grab the player characters ability
        Enums.eJetskiAbilities playerAbility = Main.RaceManager.m_PlayerController.m_JetskiAbility;

        // Setup each effect
        for (int i = 0; i < count; i++)
        {
            switch(m_ExtraEffects[i].Type)
            {
                case eEffectsType.LUGGAGE_GLOW:
                    // Glow effects only appear when the player's ability matches; otherwise the
                    // slot stays null and ReleaseExtraEffect skips it.
                    if (playerAbility == Enums.eJetskiAbilities.SUITCASE_LOVER)
                    {
                        m_ExtraEffectInstances[i] = Main.EffectsManager.Pop(eEffectsType.LUGGAGE_GLOW);
                        m_ExtraEffectInstances[i].m_Transform.SetParent(m_ExtraEffects[i].Holder);
                        m_ExtraEffectInstances[i].m_Transform.localPosition = ZERO;
                        m_ExtraEffectInstances[i].m_Transform.localRotation = IDENTITY;
                        m_ExtraEffectInstances[i].m_Transform.localScale = ONE;
                    }
                    break;
                case eEffectsType.FRUIT_GLOW:
                    if (playerAbility == Enums.eJetskiAbilities.MELON_LOVER)
                    {
                        m_ExtraEffectInstances[i] = Main.EffectsManager.Pop(eEffectsType.FRUIT_GLOW);
                        m_ExtraEffectInstances[i].m_Transform.SetParent(m_ExtraEffects[i].Holder);
                        m_ExtraEffectInstances[i].m_Transform.localPosition = ZERO;
                        m_ExtraEffectInstances[i].m_Transform.localRotation = IDENTITY;
                        m_ExtraEffectInstances[i].m_Transform.localScale = ONE;
                    }
                    break;
                case eEffectsType.INFLATABLE_GLOW:
                    if (playerAbility == Enums.eJetskiAbilities.INFLATABLE_LOVER)
                    {
                        m_ExtraEffectInstances[i] = Main.EffectsManager.Pop(eEffectsType.INFLATABLE_GLOW);
                        m_ExtraEffectInstances[i].m_Transform.SetParent(m_ExtraEffects[i].Holder);
                        m_ExtraEffectInstances[i].m_Transform.localPosition = ZERO;
                        m_ExtraEffectInstances[i].m_Transform.localRotation = IDENTITY;
                        m_ExtraEffectInstances[i].m_Transform.localScale = ONE;
                    }
                    break;
                // Any other effect type is always taken from the pool.
                default:
                    // Generic
                    m_ExtraEffectInstances[i] = Main.EffectsManager.Pop(m_ExtraEffects[i].Type);
                    m_ExtraEffectInstances[i].m_Transform.SetParent(m_ExtraEffects[i].Holder);
                    m_ExtraEffectInstances[i].m_Transform.localPosition = ZERO;
                    m_ExtraEffectInstances[i].m_Transform.localRotation = IDENTITY;
                    m_ExtraEffectInstances[i].m_Transform.localScale = ONE;
                    break;
            }
        }
    }

    private void ReleaseExtraEffect()
    {
        int count = m_ExtraEffectInstances.Length;
        for (int i = 0; i < count; i++)
        {
            if (m_ExtraEffectInstances[i] != null)
            {
                Main.EffectsManager.Push(m_ExtraEffectInstances[i]);
                m_ExtraEffectInstances[i] = null;
            }
        }
    }

    /// <summary>
    /// Handles replacing prior effect to allow new collision to get through
    /// </summary>
    private void GrabCollisionEffectPriority()
    {
        // The previous holder's effect is pushed and cleared on that holder, so its own later
        // reset finds null and does not push the effect a second time.
        cFurnitureEffects priority = m_CollisionEffectUser;
        if (priority != null && priority != this)
        {
            if (priority.m_CollisionEffect != null)
            {
                Main.EffectsManager.Push(priority.m_CollisionEffect);
                priority.m_CollisionEffect = null;
            }
        }
        m_CollisionEffectUser = this;
    }

    private void ReleaseCollisionEffectPriority()
    {
        // Clears the shared holder only if it is this instance, so releasing here never erases a
        // newer holder.
        if (m_CollisionEffectUser == this)
        {
            m_CollisionEffectUser = null;
        }
    }
}
