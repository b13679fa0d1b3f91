/*
 * Pools pickup objects per type and flies them from a registered source, or a given point, to the
 * destination registered for that type, keeping a per-type amount count. Destinations and sources
 * register themselves by enum value. Each spawn call resolves both positions, splits the amount
 * over at most m_MaxSpawn pooled pickups with staggered delays, and adds the amount to the count.
 * PickupKilled is the return path: it plays the type's sound, forwards effects to the destination
 * and lowers the count. OnAwake assigns Main.PickupManager, which destination and source Awake
 * methods use to register.
 */
using System.Collections.Generic;
using UnityEngine;

public class cPickupManager : MonoBehaviour, IAwake
{
    /// <summary>
    /// NOT_SET and COUNT never get entries in m_PickupAmounts, so amount calls with them change
    /// nothing and read 0.
    /// </summary>
    public enum ePickupType
    {
        NOT_SET = -1,
        COINS,
        BUILD_BAR,
        COUNT
    }

    public enum ePickupDestination
    {
        NOT_SET = -1,
        COINS,
        BUILD_BAR,
        COUNT
    }

    public enum ePickupSource
    {
        NOT_SET = -1,
        RACE_COIN,
        BUILD_COMPLETE,
        COUNT
    }

    /// <summary>
    /// Inspector settings for one pickup type plus its pool; m_Instances and m_OverwriteSprite are
    /// filled at runtime.
    /// </summary>
    [System.Serializable]
    public class cPickupData
    {
        [HideInInspector]
        public List<cPickup> m_Instances;
        [HideInInspector]
        public Sprite m_OverwriteSprite;

        public cPickup m_PickupPrefab;

        public int m_StartingCapacity;
        /// <summary>
        /// Cap on objects spawned per call; larger amounts are split so that each object carries
        /// more.
        /// </summary>
        public int m_MaxSpawn;

        public ePickupType m_PickupType = ePickupType.NOT_SET;
        public ePickupDestination m_PickupDestination = ePickupDestination.NOT_SET;

        public cAudioManager.eSound m_PickupSound = cAudioManager.eSound.NOT_SET;
        /// <summary>
        /// With either flag set, only the first pickup of a spawn call (bFirst) triggers
        /// destination effects or sound respectively.
        /// </summary>
        public bool m_EffectsOnlyOnFirst = false;
        public bool m_SoundOnlyOnFirst = false;
    }

    [Header("Pickups")]
    public cPickupData[] m_AllPickups;
    public Transform m_ParentTransform;
    /// <summary>
    /// Added to the delay of each successive pickup within one spawn call.
    /// </summary>
    public float m_DelayPerPickup;

    [Header("Explode")]
    public float m_ExplodeTime;
    public float m_WaitTime;

    RectTransform m_CanvasRectTransform;

    float m_fPickupZPosition;

    /// <summary>
    /// All four maps are keyed by enum values cast to int.
    /// </summary>
    Dictionary<int, cPickupData> m_Pickups = new Dictionary<int, cPickupData>(2);
    Dictionary<int, cPickupDestination> m_PickupDestinations = new Dictionary<int, cPickupDestination>(2);
    Dictionary<int, cPickupSource> m_PickupSources = new Dictionary<int, cPickupSource>(2);
    Dictionary<int, int> m_PickupAmounts = new Dictionary<int, int>(2);

    public void OnAwake()
    {
        for (int nCount = m_AllPickups.Length, nIndex = 0; nIndex < nCount; nIndex++)
        {
            cPickupData oPickupData = m_AllPickups[nIndex];

            oPickupData.m_Instances = new List<cPickup>(oPickupData.m_StartingCapacity);

            // Pre-instantiates m_StartingCapacity pickups under m_ParentTransform, so spawning
            // normally reuses them.
            for (int nPickupInstanceIndex = 0; nPickupInstanceIndex < oPickupData.m_StartingCapacity; nPickupInstanceIndex++)
            {
                cPickup oPickup = Instantiate(oPickupData.m_PickupPrefab, m_ParentTransform);
                oPickup.m_RectTransform.localPosition = new Vector3();

                oPickup.m_PickupType = oPickupData.m_PickupType;

                oPickupData.m_Instances.Add(oPickup);
            }

            // Dictionary.Add throws on a repeated key, so each pickup type may appear only once in
            // m_AllPickups.
            m_Pickups.Add((int)oPickupData.m_PickupType, oPickupData);
        }

        for (int nPickupAmount = 0; nPickupAmount < (int)ePickupType.COUNT; nPickupAmount++)
        {
            m_PickupAmounts.Add(nPickupAmount, 0);
        }
        
        Main.PickupManager = this;
        Main.ClassInitialised(this);
    }

    void Start()
    {
        // Needs a Canvas above this object; its rect size scales positions in
        // CalculateSourcePosition.
        m_CanvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        // Every spawned pickup is placed at this z.
        m_fPickupZPosition = m_ParentTransform.position.z;
    }

    public void RegisterPickupDestination(cPickupDestination pickupDestination)
    {
        // The first registration for a value wins; later ones are skipped without notice.
        if (m_PickupDestinations.ContainsKey((int)pickupDestination.m_PickupDestination))
        {
            return;
        }

        m_PickupDestinations.Add((int)pickupDestination.m_PickupDestination, pickupDestination);
    }

    public void RegisterPickupSource(cPickupSource pickupSource)
    {
        if (m_PickupSources.ContainsKey((int)pickupSource.m_PickupSource))
        {
            return;
        }

        m_PickupSources.Add((int)pickupSource.m_PickupSource, pickupSource);
    }

    public void RemovePickupAmount(ePickupType type, int nAmount)
    {
        if (m_PickupAmounts.ContainsKey((int)type))
        {
            int nNewPickupAmount = m_PickupAmounts[(int)type] - nAmount;
            // Clamped so the count never drops below 0; AddPickupAmount has no upper clamp.
            m_PickupAmounts[(int)type] = Mathf.Max(nNewPickupAmount, 0);
        }
    }

    public void AddPickupAmount(ePickupType type, int nAmount)
    {
        if (m_PickupAmounts.ContainsKey((int)type))
        {
            int nNewPickupAmount = m_PickupAmounts[(int)type] + nAmount;            
            m_PickupAmounts[(int)type] = nNewPickupAmount;
        }
    }

    public int GetPickupAmount(ePickupType type)
    {
        if (m_PickupAmounts.ContainsKey((int)type))
        {
            return m_PickupAmounts[(int)type];
        }

        return 0;
    }

    public void SetOverwriteSprite(ePickupType type, Sprite overwriteSprite)
    {
        if (m_Pickups.ContainsKey((int)type))
        {
            m_Pickups[(int)type].m_OverwriteSprite = overwriteSprite;
        }
    }

    public void SpawnUIPickup(ePickupType type, ePickupSource pickupSource, int nAmount, float fExtraDelay = 0.0f)
    {
        // An unregistered source spawns nothing.
        if (!m_PickupSources.ContainsKey((int)pickupSource))
        {
            return;
        }

        SpawnPickup(type, m_PickupSources[(int)pickupSource].m_Transform.position, nAmount, false, fExtraDelay);
    }

    public void SpawnUIPickup(ePickupType type, Transform source, int nAmount, float fExtraDelay = 0.0f)
    {
        SpawnPickup(type, source.position, nAmount, false, fExtraDelay);
    }

    public void SpawnUIPickup(ePickupType type, Vector3 source, int nAmount, float fExtraDelay = 0.0f)
    {
        SpawnPickup(type, source, nAmount, false, fExtraDelay);
    }

    public void SpawnWorldPickup(ePickupType type, Transform source, int nAmount, float fExtraDelay = 0.0f)
    {
        // World points are first converted to canvas-centred coordinates; the UI overloads pass
        // positions as given.
        Vector3 v3SourcePosition = CalculateSourcePosition(source.position);

        SpawnPickup(type, v3SourcePosition, nAmount, true, fExtraDelay);
    }

    public void SpawnWorldPickup(ePickupType type, Vector3 source, int nAmount = 1, float fExtraDelay = 0.0f)
    {
        Vector3 v3SourcePosition = CalculateSourcePosition(source);

        SpawnPickup(type, v3SourcePosition, nAmount, true, fExtraDelay);
    }

    void SpawnPickup(ePickupType type, Vector3 sourcePosition, int nAmount, bool bWorld, float fExtraDelay)
    {
        if (nAmount <= 0)
        {
            return;
        }

        // Spawning needs a configured type and a registered destination for that type; otherwise
        // nothing happens and the count is unchanged.
        if (!m_Pickups.ContainsKey((int)type) || !m_PickupAmounts.ContainsKey((int)type))
        {
            return;
        }

        cPickupData pickupData = m_Pickups[(int)type];

        if (!m_PickupDestinations.ContainsKey((int)pickupData.m_PickupDestination))
        {
            return;
        }

        Vector3 v3DestinationPosition = m_PickupDestinations[(int)pickupData.m_PickupDestination].m_Transform.position;

        int nSpawnAmount = Mathf.Min(pickupData.m_MaxSpawn, nAmount);
        // Example: nAmount 25 with m_MaxSpawn 10 gives 10 pickups, each carrying ceil(2.5) = 3, so
        // the carried total can exceed nAmount. nAmount 4 gives 4 pickups of 1 each.
        int nReturnPerPickup = Mathf.CeilToInt((float)nAmount / nSpawnAmount);

        Sprite overwriteSprite = pickupData.m_OverwriteSprite;

        float fDelay = fExtraDelay;
        bool bFirst = true;

        // Source and destination share the parent's z.
        sourcePosition.z = m_fPickupZPosition;
        v3DestinationPosition.z = m_fPickupZPosition;

        // The first pickup uses fExtraDelay and each next one m_DelayPerPickup more; only the
        // first gets bFirst.
        for (int nIndex = 0; nIndex < nSpawnAmount; nIndex++)
        {
            cPickup pickup = GetAvailablePickup(pickupData);
            pickup.Spawn(sourcePosition, v3DestinationPosition, fDelay, m_ExplodeTime, m_WaitTime, nReturnPerPickup, bWorld, bFirst);
            pickup.OverwriteImage(overwriteSprite);

            pickup.m_PickupDestination = pickupData.m_PickupDestination;

            fDelay += m_DelayPerPickup;
            bFirst = false;
        }

        // The count grows by nAmount, not by the rounded-up carried total.
        int nNewAmount = m_PickupAmounts[(int)type] + nAmount;
        m_PickupAmounts[(int)type] = nNewAmount;
    }

    /// <summary>
    /// Called per arriving pickup. Effects go to the destination passed in, which may differ from
    /// the type's configured one.
    /// </summary>
    public void PickupKilled(ePickupDestination pickupDestination, ePickupType type, int nAmount, bool bFirst)
    {
        if (m_Pickups.ContainsKey((int)type))
        {
            cPickupData pickupData = m_Pickups[(int)type];

            if (pickupData.m_PickupSound != cAudioManager.eSound.NOT_SET)
            {
                if (!pickupData.m_SoundOnlyOnFirst || bFirst)
                {
                    Main.AudioManager.TryPlaySound(pickupData.m_PickupSound);
                }
            }

            if (m_PickupDestinations.ContainsKey((int)pickupDestination))
            {
                if (!pickupData.m_EffectsOnlyOnFirst || bFirst)
                {
                    m_PickupDestinations[(int)pickupDestination].PickupKilled(nAmount);
                }
            }
        }

        // Clamped at 0, so kills that report more than was added leave 0 rather than a negative
        // count.
        if (m_PickupAmounts.ContainsKey((int)type))
        {
            int nNewPickupAmount = m_PickupAmounts[(int)type] - nAmount;
            m_PickupAmounts[(int)type] = Mathf.Max(nNewPickupAmount, 0);
        }
    }

    /// <summary>
    /// Returns the first DEAD pooled pickup. If there is none, it instantiates one, parents it and
    /// adds it, so the pool only grows.
    /// </summary>
    cPickup GetAvailablePickup(cPickupData pickupData)
    {
        for (int nCount = pickupData.m_Instances.Count, nIndex = 0; nIndex < nCount; nIndex++)
        {
            if (pickupData.m_Instances[nIndex].m_State == cPickup.eState.DEAD)
            {
                return pickupData.m_Instances[nIndex];
            }
        }

        Debug.LogWarning("Having to instantiate a new " + pickupData.m_PickupType + " pickup. Maybe up the m_StartingCapacity for it?");

        cPickup oPickup = Instantiate(pickupData.m_PickupPrefab);
        oPickup.m_RectTransform.SetParent(m_ParentTransform);
        oPickup.m_RectTransform.localPosition = new Vector3();

        oPickup.m_PickupType = pickupData.m_PickupType;

        pickupData.m_Instances.Add(oPickup);

        return oPickup;
    }

    Vector3 CalculateSourcePosition(Vector3 v3Source)
    {
        // Example: viewport (0.75, 0.5) on a 1080×1920 canvas gives (810, 960); subtracting half
        // the size gives (270, 0), measured from the canvas centre.
        Vector3 v3SourcePosition = Camera.main.WorldToViewportPoint(v3Source);

        Rect oParentRect = m_CanvasRectTransform.rect;

        Vector2 v3ParentPosition = new Vector2();
        v3ParentPosition.x = v3SourcePosition.x * oParentRect.width;
        v3ParentPosition.y = v3SourcePosition.y * oParentRect.height;

        v3ParentPosition.x -= 0.5f * oParentRect.width;
        v3ParentPosition.y -= 0.5f * oParentRect.height;

        // The Vector2 converts to a Vector3 with z 0, and SpawnPickup then replaces z.
        return v3ParentPosition;
    }
}
