/*
 * Keeps reusable instances of spawnable track prefabs, so objects can be taken and handed back
 * instead of created each time. There are two sets of pools: one for the selected island and one
 * for the active boss race. Each set has a list for iteration and a dictionary keyed by object
 * type for lookup, and each sits under its own holder transform. Reloading a set destroys its
 * pools, rebuilds them from Resources prefabs, then applies the low-quality flag to every
 * instance. In Pop and Push, pickup types always use the current island pools, so a given object
 * must be popped and pushed with the same bBossIsland value.
 */
using System.Collections.Generic;
using UnityEngine;

public class cObjectPooling : MonoBehaviour
{
    /// <summary>
    /// Starts at NONE so the first ReloadCurrentIslandObjects call loads whichever island is
    /// selected, unless that is NONE.
    /// </summary>
    [HideInInspector] public Enums.eIsland m_IslandLoaded = Enums.eIsland.NONE;
    [HideInInspector] public bool m_bLowQuality;

    private List<cObjectPool> m_IslandObjectPools = new List<cObjectPool>(128);
    private Dictionary<int, cObjectPool> m_IslandPoolDictionary = new Dictionary<int, cObjectPool>(128);
    private Transform m_IslandObjectHolder;
    /// <summary>
    /// Used for any type missing from m_ObjectPoolSizes, e.g. an unlisted type gets 8 instances up
    /// front.
    /// </summary>
    private int m_nDefaultPoolSize = 8;
    /// <summary>
    /// Up-front instance count per type, e.g. PICKUP_GOLD_COIN_01 gets 80. A pool can still grow
    /// past this when its stack runs empty.
    /// </summary>
    private Dictionary<eObjectTypes, int> m_ObjectPoolSizes = new Dictionary<eObjectTypes, int>()
    {
        { eObjectTypes.ENVIRONMENT_TUNNEL_01,        1  },
        { eObjectTypes.ENVIRONMENT_TUNNEL_02,        1  },
        { eObjectTypes.ENVIRONMENT_TUNNEL_03,        1  },

        // Setpieces
        { eObjectTypes.PICKUP_GOLD_COIN_01,         80  },
        { eObjectTypes.WOODEN_POST_01,              24  },
        { eObjectTypes.WOODEN_POST_02,              16  },
        { eObjectTypes.BARRIER_03,                  10  },
        { eObjectTypes.BUOY_02,                     88  },
        { eObjectTypes.CRATES_03,                   12  },
        { eObjectTypes.BARREL_01,                   18  },
        { eObjectTypes.PICKUP_FRUIT_WATERMELON_01,  16  },
        { eObjectTypes.FINISH_LINE_01,               1  },
        { eObjectTypes.START_LINE_01,                1  },

        // Pickups
        { eObjectTypes.POWERUP_GLIDER_01,            4  },
        { eObjectTypes.POWERUP_MAGNET_01,            4  },
        { eObjectTypes.POWERUP_SUBMARINE_01,         4  },
        { eObjectTypes.POWERUP_DOUBLE_COINS_01,      4  },

        // Misc
        { eObjectTypes.WATERSLIDE_01,                2  },
        { eObjectTypes.WATERSLIDE_02,                2  },
        { eObjectTypes.WATERSLIDE_03,                2  },
        { eObjectTypes.WATERSLIDE_04,                2  },
        { eObjectTypes.WATERSLIDE_05,                2  },
        { eObjectTypes.WATERSLIDE_06,                2  },
        { eObjectTypes.WATERSLIDE_07,                2  },
        { eObjectTypes.WATERSLIDE_08,                2  },
        { eObjectTypes.WATERSLIDE_09,                2  },
        { eObjectTypes.WATERSLIDE_10,                2  },
        { eObjectTypes.WATERSLIDE_11,                2  },
        { eObjectTypes.WATERSLIDE_12,                2  }
    };

    public Enums.eIsland m_BossIslandLoaded = Enums.eIsland.NONE;
    private List<cObjectPool> m_BossIslandObjectPools = new List<cObjectPool>(128);
    private Dictionary<int, cObjectPool> m_BossIslandPoolDictionary = new Dictionary<int, cObjectPool>(128);
    private Transform m_BossIslandObjectHolder;
    /// <summary>
    /// Cached ocean option, compared in RefreshLowQualityObjects against the current setting to
    /// detect a change that forces pools to be rebuilt.
    /// </summary>
    private bool m_bPrerenderedOcean;

    private void Awake()
    {
        // Registered in Awake so it is reachable through Main before any Start runs; Start in turn
        // relies on Main.QualityManager already being set.
        Main.ObjectPooling = this;
        Main.ClassInitialised(this);
    }

    private void Start()
    {
        // Holders must exist before ReloadCurrentIslandObjects, because each pool's Init parents
        // its own holder under one of them.
        m_IslandObjectHolder = new GameObject("Island Object Holder").transform;
        m_IslandObjectHolder.SetParent(transform);

        m_BossIslandObjectHolder = new GameObject("Boss Island Object Holder").transform;
        m_BossIslandObjectHolder.SetParent(transform);

        m_bLowQuality = Main.QualityManager.GetQualityLevel() == cQualityManager.eQuality.LOW;
        m_bPrerenderedOcean = Main.QualityManager.GetUsePrerenderedOcean();
        ReloadCurrentIslandObjects();
    }

    public void ReloadIslandObjects()
    {
        ReloadCurrentIslandObjects();
        ReloadBossIslandObjects();
    }

    public void RefreshLowQualityObjects(bool bLowQuality)
    {
        // Both sets are refreshed before the fields below are updated, because the private
        // overload compares the old m_bLowQuality and m_bPrerenderedOcean to decide whether to
        // rebuild.
        RefreshLowQualityObjects(true, bLowQuality);
        RefreshLowQualityObjects(false, bLowQuality);

        m_bLowQuality = bLowQuality;
        m_bPrerenderedOcean = Main.QualityManager.GetUsePrerenderedOcean();
    }

    #region Load Island

    public void ReloadCurrentIslandObjects()
    {
        // Reloading the same island is skipped, so an unchanged selection keeps its pools and
        // spawned objects.
        if (Main.SaveDataPlayer.IslandSelected == m_IslandLoaded)
            return;

        m_IslandLoaded = Main.SaveDataPlayer.IslandSelected;
        m_bLowQuality = Main.QualityManager.GetQualityLevel() == cQualityManager.eQuality.LOW;

        Main.TrackManager.DespawnEverything();

        int count = m_IslandObjectPools.Count; 

        for (int i = 0; i < count; i++)
        {
            m_IslandObjectPools[i].DestroyPoolContents();
        }

        m_IslandObjectPools.Clear();
        m_IslandPoolDictionary.Clear();

        // Tries every type from ENVIRONMENT_TUNNEL_01 to JELLY_FISH_01; types with no prefab at
        // their path are skipped, so the range may cover types an island lacks.
        LoadSpawnablesFromPath(true, eObjectTypes.ENVIRONMENT_TUNNEL_01, eObjectTypes.JELLY_FISH_01);

        // Passing the value just stored means no quality-driven rebuild happens here (only an
        // ocean option change can trigger one); the flag is just applied to the fresh instances.
        RefreshLowQualityObjects(true, m_bLowQuality);
        Main.TrackManager.PopulateSetBags();
    }

    private void LoadSpawnablesFromPath(bool bCurrentIsland, eObjectTypes startObject, eObjectTypes endObject)
    {
        eObjectTypes type = eObjectTypes.SELECT;
        GameObject prefab = null;
        // Boss prefabs come from the island one enum step after m_IslandLoaded, e.g. island value
        // 2 loads from the Island_ folder of value 3.
        string islandName = bCurrentIsland ? m_IslandLoaded.ToString() : ((Enums.eIsland)((int)m_IslandLoaded + 1)).ToString();

        for (int i = (int)startObject; i <= (int)endObject; i++)
        {
            type = (eObjectTypes)i;

            // Pickups share one folder whatever island is loaded.
            if (type >= eObjectTypes.PICKUP_GOLD_COIN_01 && type <= eObjectTypes.POWERUP_DOUBLE_COINS_01)
            {
                prefab = (GameObject)Resources.Load("Spawnables/Pickups/" + (eObjectTypes)i);
            }
            else
            {
                // e.g. Spawnables/Island_<island name>/<type name>.
                prefab = (GameObject)Resources.Load("Spawnables/Island_" + islandName + "/" + (eObjectTypes)i);
            }

            if (prefab == null)
                continue;

            cObjectPool tempPool = new cObjectPool();
            tempPool.m_Prefab = prefab;

            // Default to 8 spawns if its a random eObjectType
            if (m_ObjectPoolSizes.ContainsKey(type))
                tempPool.m_nPoolCount = m_ObjectPoolSizes[type];
            else
                tempPool.m_nPoolCount = m_nDefaultPoolSize;

            if (bCurrentIsland)
            {
                tempPool.Init(m_IslandObjectHolder);
                m_IslandObjectPools.Add(tempPool);
                // The key is the type read from the prefab's component in Init, not the loop
                // index; Dictionary.Add throws if two prefabs report the same type.
                m_IslandPoolDictionary.Add((int)(tempPool.m_ObjectType), tempPool);
            }
            else
            {
                tempPool.Init(m_BossIslandObjectHolder);
                m_BossIslandObjectPools.Add(tempPool);
                m_BossIslandPoolDictionary.Add((int)(tempPool.m_ObjectType), tempPool);
            }
        }
    }

    public cSpawnableObject Pop(eObjectTypes type, bool bBossIsland = false)
    {
        // Pickups always come from the current island pools, since boss loading never builds
        // pickup pools. A type with no pool throws KeyNotFoundException.
        if (bBossIsland == false || (type >= eObjectTypes.PICKUP_GOLD_COIN_01 && type <= eObjectTypes.POWERUP_DOUBLE_COINS_01))
            return m_IslandPoolDictionary[(int)type].GetFromPool();

        return m_BossIslandPoolDictionary[(int)type].GetFromPool();
    }

    public void Push(cSpawnableObject spawnable, bool bBossIsland = false)
    {
        // Routing matches Pop, so an object must be pushed with the same bBossIsland value it was
        // popped with.
        if (bBossIsland == false || (spawnable.m_Type >= eObjectTypes.PICKUP_GOLD_COIN_01 && spawnable.m_Type <= eObjectTypes.POWERUP_DOUBLE_COINS_01))
            m_IslandPoolDictionary[(int)spawnable.m_Type].ReturnToPool(spawnable);
        else
            m_BossIslandPoolDictionary[(int)spawnable.m_Type].ReturnToPool(spawnable);
    }

    private void RefreshLowQualityObjects(bool bCurrentIsland, bool bLowQuality)
    {
        List<cObjectPool> currentList = bCurrentIsland ? m_IslandObjectPools : m_BossIslandObjectPools;
        bool bChangedOptions = m_bPrerenderedOcean != Main.QualityManager.GetUsePrerenderedOcean();
        Transform spawnParent = bCurrentIsland ? m_IslandObjectHolder : m_BossIslandObjectHolder;

        int poolCount = currentList.Count;

        for (int i = 0; i < poolCount; i++)
        {
            // Rebuilds only when the quality flag or ocean option differs from the cached values;
            // otherwise the flag is just reapplied.
            if (m_bLowQuality != bLowQuality || bChangedOptions)
            {
                // Recreate the islands to avoid staggered objects that haven't been used/removed, some may be rendered with the wrong quality settings.
                GameObject prefab = currentList[i].m_Prefab;
                // DestroyPoolContents clears m_Prefab, so it is saved above and restored before
                // Init, which reads it.
                currentList[i].DestroyPoolContents();
                currentList[i].m_Prefab = prefab;
                currentList[i].Init(spawnParent);
            }

            int listCount = currentList[i].m_List.Count;

            for (int j = 0; j < listCount; j++)
            {
                // Only instances made by Init are in m_List; extras created when a stack ran empty
                // are not reached here.
                currentList[i].m_List[j].EnableLowQuality(bLowQuality, bLowQuality);
            }
        }
    }

    #endregion

    #region Boss Bags

    public void ReloadBossIslandObjects()
    {
        // Nothing to do when the active boss race is already loaded.
        if (m_BossIslandLoaded == Main.RaceManager.m_ActiveBossRace)
            return;

        Enums.eIsland nextIsland = Main.RaceManager.m_ActiveBossRace;

        int poolCount = m_BossIslandObjectPools.Count;

        // With pools loaded, they are torn down first; a switch to NONE then ends here with the
        // boss set empty.
        if (poolCount > 0)
        {
            for (int  i = 0; i < poolCount; i++)
            {
                m_BossIslandObjectPools[i].DestroyPoolContents();
            }

            m_BossIslandObjectPools.Clear();
            m_BossIslandPoolDictionary.Clear();
            m_BossIslandLoaded = nextIsland;

            if (nextIsland == Enums.eIsland.NONE)
                return;
        }

        List<int> bossIslandIndexes = Main.TrackManager.m_SetData.GetBossRaceRunIndexes(nextIsland);
        int runCount = bossIslandIndexes.Count;
        List<cSetData.cSetObject> setObjects;
        int objectCount = 0;

        LoadSpawnablesFromPath(false, eObjectTypes.ENVIRONMENT_01, eObjectTypes.ENVIRONMENT_06);

        // Only runs from the boss race split index onward are scanned for object types.
        for (int i = Main.TrackManager.m_SetData.GetBossRaceSplitIndex(nextIsland); i < runCount; i++)
        {
            setObjects = Main.TrackManager.m_SetData.m_Sets[bossIslandIndexes[i]].m_SetObjects;
            objectCount = setObjects.Count;

            for (int j = 0; j < objectCount; j++)
            {
                // Each type is loaded once, which also keeps Dictionary.Add from throwing on a
                // repeat.
                if (m_BossIslandPoolDictionary.ContainsKey((int)setObjects[j].m_Type))
                    continue;

                // Pickups are skipped because Pop and Push route them to the current island pools.
                if (setObjects[j].m_Type >= eObjectTypes.PICKUP_GOLD_COIN_01 && setObjects[j].m_Type <= eObjectTypes.POWERUP_DOUBLE_COINS_01)
                    continue;

                // A one-type range loads just this object's prefab.
                LoadSpawnablesFromPath(false, setObjects[j].m_Type, setObjects[j].m_Type);
            }
        }

        RefreshLowQualityObjects(false, m_bLowQuality);
        m_BossIslandLoaded = nextIsland;
    }

    #endregion
}

/// <summary>
/// Holds one prefab's instances: a stack of idle ones for reuse and a list of those created by
/// Init.
/// </summary>
[System.Serializable]
public class cObjectPool
{
    public eObjectTypes m_ObjectType;

    public GameObject m_Prefab;
    public int m_nPoolCount;
    public Stack<cSpawnableObject> m_Pool;
    public List<cSpawnableObject> m_List;

    private Transform m_Parent;
    private Vector3 m_Position = new Vector3();

    /// <summary>
    /// m_Prefab and m_nPoolCount must be set first. Each call makes a new holder and m_nPoolCount
    /// inactive instances at the origin, all stacked and listed.
    /// </summary>
    public void Init(Transform parent)
    {
        m_ObjectType = m_Prefab.GetComponent<cSpawnableObject>().m_Type;

        m_Parent = new GameObject(m_ObjectType.ToString() + " Holder").transform;
        m_Parent.SetParent(parent);

        m_Pool = new Stack<cSpawnableObject>(m_nPoolCount);
        m_List = new List<cSpawnableObject>(m_nPoolCount);

        for (int i = 0; i < m_nPoolCount; i++)
        {
            GameObject temp = Object.Instantiate(m_Prefab, m_Position, Quaternion.identity, m_Parent);
            cSpawnableObject spawnable = temp.GetComponent<cSpawnableObject>();

            ReturnToPool(spawnable);
            m_List.Add(spawnable);
        }
    }

    /// <summary>
    /// Pops and activates an idle instance. If the stack is empty, it instantiates an extra one
    /// with the manager's current low-quality flag, not added to m_List.
    /// </summary>
    public cSpawnableObject GetFromPool()
    {
        if (m_Pool.Count > 0)
        {
            cSpawnableObject spawnable = m_Pool.Pop();
            spawnable.gameObject.SetActive(true);
            return spawnable;
        }

        GameObject temp = Object.Instantiate(m_Prefab, m_Position, Quaternion.identity, m_Parent);
        cSpawnableObject newSpawnable = temp.GetComponent<cSpawnableObject>();
        newSpawnable.EnableLowQuality(Main.ObjectPooling.m_bLowQuality, Main.ObjectPooling.m_bLowQuality);
        return newSpawnable;
    }

    /// <summary>
    /// Deactivates the instance and resets it to the holder's origin so it is ready for the next
    /// Pop.
    /// </summary>
    public void ReturnToPool(cSpawnableObject spawnable)
    {
        m_Pool.Push(spawnable);
        spawnable.gameObject.SetActive(false);
        spawnable.m_Transform.localPosition = m_Position;
    }

    /// <summary>
    /// m_Prefab is nulled first. The loop only runs while the stack is non-empty, so GetFromPool
    /// always pops there and never instantiates. Destroying the holder afterwards also takes any
    /// spawned children with it.
    /// </summary>
    public void DestroyPoolContents()
    {
        m_Prefab = null;

        while (m_Pool.Count > 0)
        {
            Object.Destroy(GetFromPool().gameObject);
        }

        Object.Destroy(m_Parent.gameObject);
    }
}
