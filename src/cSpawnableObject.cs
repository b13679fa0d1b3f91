/*
 * Base component for pooled track objects. Awake caches the colliders (without stunt triggers),
 * renderers, furniture effects and optional parts such as moving objects, waterslides, pinball
 * bumpers, a coin or a slalom gate. It then works out an AI navigation type and disables the
 * component, so Update runs only when something enables it, and then plays the bounce described in
 * m_ObjectBounce. Spawn places the object, sets its despawn z, resets the per-player miss values
 * and respawns the parts; Despawn tears the parts down. Bounds queries, collider and renderer
 * toggles and a low-quality path that can destroy children support the AI and device settings.
 */
using UnityEngine;

[SelectionBase]
public class cSpawnableObject : MonoBehaviour
{
    public enum eAINav
    {
        NONE = 0,
        HAZARD_INDESTRUCTIBLE,
        HAZARD_DESTRUCTABLE,
        HAZARD_SLOWDOWN,
        HAZARD_WOBBLE,
        REWARD,
        RAMP,
        FINISH_LINE,
        POWERUP,
    }

    public eObjectTypes m_Type;

    [HideInInspector]
    public Transform m_Transform;
    /// <summary>
    /// Local z past which the object counts as behind, set by Spawn to spawn z plus
    /// m_UnitsBehindToDespawn: an object spawned at z 100 with the default 20 gets 120.
    /// </summary>
    [HideInInspector]
    public float m_DespawnZ;
    [HideInInspector]
    public eAINav m_AiNavType;
    /// <summary>
    /// Set on each spawn; when it is NONE, sFastBounds.GetMissChanceType falls back to m_AiNavType.
    /// </summary>
    [HideInInspector]
    public eAINav m_AiMissChanceType;

	/// <summary>
	/// After Awake only the first m_nColliderCount entries matter, because the compaction leaves
	/// repeated references in the trailing slots, so the loops use the count rather than Length.
	/// </summary>
	private Collider[] m_Colliders;
    private Renderer[] m_Renderers;
    /// <summary>
    /// Reused buffer that the bounds property refills on every read, so an array returned earlier
    /// is overwritten by the next read.
    /// </summary>
    private Bounds[] m_Bounds;
    private int m_nColliderCount;

    private cFurnitureEffects[] m_FurnitureEffects;
    private int m_nFurnitureEffectsLength;

    [HideInInspector]
    public cMovingObject m_MovingObject;
    [HideInInspector]
    public cWaterslide[] m_Waterslides;
    [HideInInspector]
    public cPinballBumper[] m_PinballBumpers;
    [HideInInspector]
    public cCoin m_Coin;
    [HideInInspector]
    public cSlalomGate m_SlalomGate;

    [HideInInspector]
    public int m_nAdditionalInfo;

    // object bounce 
    public struct sObjectBounce
    {
        /// <summary>
        /// Start and target are local positions, m_fHeight scales the curve value into an upward
        /// offset, and m_fTimer counts up toward m_fDuration.
        /// </summary>
        public Vector3       m_StartPosition;
        public Vector3       m_TargetPosition;
        public float         m_fHeight;
        public AnimationCurve m_BounceCurve;
        public float         m_fDuration;
        public float         m_fTimer;
    }

    public sObjectBounce m_ObjectBounce;

    public int m_UnitsBehindToDespawn = 20;

    [Header("Environment Setting Only")]
    public float m_ObjectLength = 1.0f;

    public System.Collections.Generic.List<GameObject> m_DisabledOnLowEndDevices = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// One cached random value per AI player slot, indexed by the eAIPlayers value; -1 marks a slot
    /// that has not been drawn yet.
    /// </summary>
    float[] m_fMissValue = new float[3];

    /// <summary>
    /// Cached enable states let SetColliders and SetRenderers skip the loops when nothing changes;
    /// both start true, so a first call with true does nothing.
    /// </summary>
    bool m_bCollidersEnabled = true;
    bool m_bRenderersEnabled = true;

    readonly Vector3 UP = Vector3.up;

    void Awake()
    {
		m_Transform = transform;

        m_Colliders = GetComponentsInChildren<Collider>();
        m_Renderers = GetComponentsInChildren<Renderer>(true);
        int colliderCount = m_Colliders.Length;
        // Walks backward and shifts later entries down over each collider tagged
        // Collision_StuntTrigger, compacting the array in place. For example, [A, T, B] with T
        // tagged becomes [A, B, B] with a count of 2.
        for (int i = colliderCount - 1; i >= 0; --i)
        {
            if (m_Colliders[i].CompareTag("Collision_StuntTrigger"))
            {
                for (int j = i; j < colliderCount - 1; ++j)
                {
                    m_Colliders[j] = m_Colliders[j + 1];
                }
                colliderCount--;
            }
        }
        m_nColliderCount = colliderCount;
        m_Bounds = new Bounds[m_nColliderCount];

        m_FurnitureEffects = GetComponentsInChildren<cFurnitureEffects>();
        m_nFurnitureEffectsLength = m_FurnitureEffects.Length;

        CalculateAINavType();

        if (GetComponent<cMovingObject>())
        {
            m_MovingObject = GetComponent<cMovingObject>();
        }
        // Optional parts are picked from the type's enum name, and the else-if chain means a type
        // whose name contains WATERSLIDE never looks for pinball bumpers.
        if (m_Type.ToString().Contains("WATERSLIDE"))
        {
            m_Waterslides = GetComponentsInChildren<cWaterslide>();
        }
        else if (m_Type.ToString().Contains("PINBALL"))
        {
            m_PinballBumpers = GetComponentsInChildren<cPinballBumper>();
        }
        else if (m_Type == eObjectTypes.SLALOM_FINISH_GATE_01)
        {
            m_SlalomGate = GetComponent<cSlalomGate>();
        }

        m_Coin = GetComponent<cCoin>();

        enabled = false;
    }

    /// <summary>
    /// Only the first furniture effect's collision type sets the nav type. Objects with no
    /// furniture effects count as indestructible hazards, and an unlisted collision type leaves the
    /// field unchanged.
    /// </summary>
    void CalculateAINavType()
    {
        if (m_FurnitureEffects.Length > 0)
        {
            switch (m_FurnitureEffects[0].m_FurnitureCollisionType)
            {
                case cFurnitureEffects.eFurnitureCollisionType.DESTRUCTABLE:
                    m_AiNavType = eAINav.HAZARD_DESTRUCTABLE;
                    break;
                case cFurnitureEffects.eFurnitureCollisionType.INDESTRUCTABLE:
                    m_AiNavType = eAINav.HAZARD_INDESTRUCTIBLE;
                    break;
                case cFurnitureEffects.eFurnitureCollisionType.SLOWDOWN:
                    m_AiNavType = eAINav.HAZARD_SLOWDOWN;
                    break;
                case cFurnitureEffects.eFurnitureCollisionType.WOBBLE:
                    m_AiNavType = eAINav.HAZARD_WOBBLE;
                    break;
                case cFurnitureEffects.eFurnitureCollisionType.REWARD:
                    m_AiNavType = eAINav.REWARD;
                    break;
                case cFurnitureEffects.eFurnitureCollisionType.RAMP:
                    m_AiNavType = eAINav.RAMP;
                    break;
                case cFurnitureEffects.eFurnitureCollisionType.FINISH_LINE:
                    m_AiNavType = eAINav.FINISH_LINE;
                    break;
                case cFurnitureEffects.eFurnitureCollisionType.POWERUP:
                    m_AiNavType = eAINav.POWERUP;
                    break;
            }
        }
        else
        {
            m_AiNavType = eAINav.HAZARD_INDESTRUCTIBLE;
        }
    }

    public void Spawn(Vector3 position, eAINav missChanceType = eAINav.NONE)
    {
		// The position is applied in local space, so the despawn z below is in the parent's space
		// too.
		m_Transform.localPosition = position;

        m_DespawnZ = position.z + m_UnitsBehindToDespawn;
        m_AiMissChanceType = missChanceType;

        // Clearing all three slots makes GetMissValue draw fresh values for this spawn instead of
        // reusing the last spawn's values.
        for (int i = 0; i < 3; ++i)
        {
            m_fMissValue[i] = -1.0f;
        }

        if (m_MovingObject != null)
        {
            m_MovingObject.Spawn();
        }
        for (int i = 0; i < m_Waterslides.Length; i++)
        {
            m_Waterslides[i].Spawn();
        }
        for (int i = 0; i < m_PinballBumpers.Length; i++)
        {
            m_PinballBumpers[i].Spawn();
        }
        for (int i = 0; i < m_nFurnitureEffectsLength; ++i)
        {
            m_FurnitureEffects[i].Spawn();
        }

        // Colliders and renderers are turned back on only after every part has been respawned.
        SetColliders(true);
        SetRenderers(true);
    }

    /// <summary>
    /// Draws a random value in [0, 1] the first time a player asks, then returns the same value
    /// until the next Spawn, so repeated calls for one player agree.
    /// </summary>
    public float GetMissValue(Enums.eAIPlayers player)
    {
        float v = m_fMissValue[(int)player];
        if (v < 0.0f)
        {
            v = UnityEngine.Random.value;
            m_fMissValue[(int)player] = v;
        }

        return v;
    }

    /// <summary>
    /// Moves in a straight line from start to target and adds m_fHeight times the curve value
    /// upward, with progress equal to timer divided by duration. For example, a duration of 0.5 and
    /// a timer of 0.25 give progress 0.5: halfway along, raised by m_fHeight times the curve at
    /// 0.5. The component disables itself once progress reaches 1.
    /// </summary>
    void Update()
    {
        if (m_ObjectBounce.m_fTimer >= m_ObjectBounce.m_fDuration)
        {
            enabled = false;
        }

        m_ObjectBounce.m_fTimer += Time.deltaTime;
        float fMovePercentage = m_ObjectBounce.m_fTimer / m_ObjectBounce.m_fDuration;
        m_Transform.localPosition = Vector3.Lerp(
            m_ObjectBounce.m_StartPosition,
            m_ObjectBounce.m_TargetPosition,
            fMovePercentage) + UP * m_ObjectBounce.m_fHeight * m_ObjectBounce.m_BounceCurve.Evaluate(fMovePercentage);

        if (fMovePercentage >= 1.0f)
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Copies the current world-space bounds of the non-trigger colliders into the shared buffer
    /// and returns it.
    /// </summary>
    public Bounds[] bounds
    {
        get
        {
            for (int i = 0; i < m_nColliderCount; ++i)
            {
                m_Bounds[i] = m_Colliders[i].bounds;
            }
            return m_Bounds;
        }
    }

    /// <summary>
    /// Smallest world z across the collider bounds, or 0 with no colliders: bounds with min z 3 and
    /// 1.5 give 1.5.
    /// </summary>
    public float GetMinZBound()
    {
        Bounds[] bounds = this.bounds;
        if (bounds.Length <= 0)
        {
            return 0.0f;
        }

        float minZ = bounds[0].min.z;
        for (int i = 1, len = bounds.Length; i < len; ++i)
        {
            if (bounds[i].min.z < minZ)
            {
                minZ = bounds[i].min.z;
            }
        }
        return minZ;
    }

    /// <summary>
    /// Tears down furniture effects, waterslides, pinball bumpers, the coin and the slalom glow;
    /// collider and renderer states are left as they are.
    /// </summary>
    public void Despawn()
    {
        for (int i = 0; i < m_nFurnitureEffectsLength; ++i)
        {
            m_FurnitureEffects[i].Despawn();
        }
        for (int i = 0; i < m_Waterslides.Length; i++)
        {
            m_Waterslides[i].Despawn();
        }
        for (int i = 0; i < m_PinballBumpers.Length; i++)
        {
            m_PinballBumpers[i].Despawn();
        }
		if (m_Coin != null)
		{
			m_Coin.Despawn();
		}
        if(m_SlalomGate != null)
        {
            m_SlalomGate.StopGlow();
        }

		enabled = false;
    }

    public void PlayAllCollisionEffects()
    {
        for (int i = 0; i < m_nFurnitureEffectsLength; ++i)
        {
            m_FurnitureEffects[i].PlayCollisionEffects();
        }

		if (m_Coin != null)
		{
			m_Coin.DeactivateMagnet();
		}
    }

    /// <summary>
    /// Goes only through the first furniture effect, so the object needs at least one.
    /// </summary>
    public void PlayUnpredefinedCollisionEffect(eEffectsType effectType)
    {
        m_FurnitureEffects[0].PlayUnpredefinedCollisionEffect(effectType);
    }

    public void SetColliders(bool enable)
    {
        if (m_bCollidersEnabled == enable)
            return;

        for (int i = 0; i < m_nColliderCount; ++i)
        {
            m_Colliders[i].enabled = enable;
        }
        m_bCollidersEnabled = enable;
    }

    public void SetRenderers(bool enable)
    {
        if (m_bRenderersEnabled == enable)
            return;

        for (int i = 0; i < m_Renderers.Length; ++i)
        {
            m_Renderers[i].enabled = enable;
        }
        m_bRenderersEnabled = enable;
    }

    /// <summary>
    /// Reports the cached collider state, not whether the GameObject is active.
    /// </summary>
    public bool IsActive()
    {
        return m_bCollidersEnabled;
    }

    /// <summary>
    /// Returns the first collider left after stunt triggers were removed, or null when the object
    /// had no colliders at all.
    /// </summary>
    public Collider GetCollider()
    {
        if (m_Colliders.Length == 0)
            return null;

        return m_Colliders[0];
    }

    /// <summary>
    /// Switching to high quality, or to low quality without destroying, only toggles the objects in
    /// m_DisabledOnLowEndDevices. The destructive path first notifies IDestructiveQualityListener
    /// children, then removes the listed objects' renderers from m_Renderers, destroys those
    /// objects and every LODGroup, and clears the list, so it cannot be undone. Furniture effects
    /// switch quality in both paths.
    /// </summary>
    public void EnableLowQuality(bool bLowQuality, bool bDestructively)
    {
        bool e = !bLowQuality;
        var disabledOnLowEndCount = m_DisabledOnLowEndDevices.Count;

        if (e || !bDestructively)
        {
            for (int i = 0; i < disabledOnLowEndCount; ++i)
            {
                m_DisabledOnLowEndDevices[i].SetActive(e);
            }
        }
        else
        {
            IDestructiveQualityListener[] listeners = GetComponentsInChildren<IDestructiveQualityListener>(true);
            for (int i = 0, len = listeners.Length; i < len; ++i)
            {
                listeners[i].OnDestroyingObjectsForLowQuality(m_DisabledOnLowEndDevices);
            }

            // Matching renderers are set to null in place and counted, then the array is rebuilt
            // without them, so SetRenderers never reaches a destroyed renderer. For example, 10
            // renderers with 3 under listed objects leave a new array of 7.
            int rendererCount = m_Renderers.Length;
            int rendererCountAfterCull = rendererCount;

            for (int i = 0; i < disabledOnLowEndCount; ++i)
            {
                GameObject disabledObject = m_DisabledOnLowEndDevices[i];
                // A null list entry adds no renderers but is still passed to Destroy below.
                Renderer[] renderers = disabledObject != null ? disabledObject.GetComponentsInChildren<Renderer>(true) : new Renderer[0];
                for (int j = 0, lenj = renderers.Length; j < lenj; ++j)
                {
                    for (int k = 0; k < rendererCount; ++k)
                    {
                        if (m_Renderers[k] == renderers[j])
                        {
                            m_Renderers[k] = null;
                            rendererCountAfterCull--;
                            break;
                        }
                    }
                }

                Destroy(m_DisabledOnLowEndDevices[i]);
            }

            if (rendererCountAfterCull < rendererCount)
            {
                Renderer[] newRenderers = new Renderer[rendererCountAfterCull];
                int nextRendererIndex = 0;
                for (int i = 0; i < rendererCount; ++i)
                {
                    if (m_Renderers[i] == null)
                        continue;

                    newRenderers[nextRendererIndex++] = m_Renderers[i];
                }

                m_Renderers = newRenderers;
            }

            m_DisabledOnLowEndDevices.Clear();

            LODGroup[] lgs = GetComponentsInChildren<LODGroup>();
            foreach (LODGroup lg in lgs)
            {
                GameObject.Destroy(lg);
            }
        }

        for (int i = 0; i < m_nFurnitureEffectsLength; ++i)
        {
            m_FurnitureEffects[i].EnableLowQuality(bLowQuality);
        }
    }
}
