/*
 * Keeps one pool of reusable effect instances for each eEffectsType, built from prefabs in
 * Resources for the selected island. ReloadIslandEffects runs on Start and again when the island
 * changes. It has the player's and both AI jetskis hand back their effects, destroys every pool,
 * and loads the shared folder and then the island folder. It then re-initialises the jetskis and
 * applies the current quality level. Callers take instances with Pop and give them back with Push.
 * cEffectsPool holds the prefab, a holder object, a stack of idle instances and a list of the
 * instances made up front.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class cEffectsManager : MonoBehaviour
{
	[HideInInspector] public Enums.eIsland m_IslandLoaded;
	[HideInInspector] public bool m_bLowQuality;
	
	public GameObject m_GliderPrefab;
	public GameObject m_SubmarinePrefab;
	public GameObject m_MagnetPrefab;

	private List<cEffectsPool> m_EffectsPools;
	private Dictionary<int, cEffectsPool> m_EffectPoolsDictionary;

	private int m_nDefaultPoolSize;
	private Dictionary<eEffectsType, int> m_EffectPoolSizes;

	/// <summary>
	/// Runs when Unity creates the component, before Awake. Types missing from m_EffectPoolSizes
	/// get 3 instances.
	/// </summary>
	public cEffectsManager()
	{
		m_IslandLoaded = Enums.eIsland.NONE;

		m_EffectsPools = new List<cEffectsPool>(64);
		m_EffectPoolsDictionary = new Dictionary<int, cEffectsPool>(64);
		m_nDefaultPoolSize = 3;

		m_EffectPoolSizes = new Dictionary<eEffectsType, int>()
		{
			{ eEffectsType.WATER_RIPPLE, 50 },
			{ eEffectsType.WATER_RIPPLE_SQUARE, 10 },
			{ eEffectsType.COIN_COLLECT, 48 },
			{ eEffectsType.FRUIT_GLOW, 16 },
			{ eEffectsType.LUGGAGE_GLOW, 10 },
			{ eEffectsType.INFLATABLE_GLOW, 16 },
			{ eEffectsType.DRAGSTER, 3 },
			{ eEffectsType.PREDATOR, 3 }
		};
	}

//-------------------------------------- INITIALISATION --------------------------------------//
	void Awake()
	{
		Main.EffectsManager = this;
		Main.ClassInitialised( this );
	}

	void Start()
	{
		ReloadIslandEffects();
	}

	public void ReloadIslandEffects()
	{
		// m_IslandLoaded starts as NONE, so the first call loads unless the selected island is
		// NONE.
		if ( Main.SaveDataPlayer.IslandSelected == m_IslandLoaded ) return;
		m_IslandLoaded = Main.SaveDataPlayer.IslandSelected;

		// Jetski effects go back to their pools before those pools are destroyed.
		if ( Main.RaceManager.m_PlayerController.m_Jetski != null ) Main.RaceManager.m_PlayerController.m_Jetski.ReturnEffects();

		if ( Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_1 ).m_Jetski != null ) Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_1 ).m_Jetski.ReturnEffects();

		if ( Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_2 ).m_Jetski != null ) Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_2 ).m_Jetski.ReturnEffects();

		for ( int i = m_EffectsPools.Count, j = 0; j < i; ++j )
		{
			m_EffectsPools[j].DestroyPoolContents();
		}
		m_EffectsPools.Clear();

		m_EffectPoolsDictionary.Clear();

		// Duplicate types are skipped, so a prefab in Island_All wins over one of the same type in
		// the island folder.
		LoadEffectsFromResources( "Effects/Island_All" );

		LoadEffectsFromResources( "Effects/Island_" + m_IslandLoaded.ToString() );

		// Jetskis are initialised only after the new pools exist, so that they can Pop from them.
		if ( Main.RaceManager.m_PlayerController.m_Jetski != null ) Main.RaceManager.m_PlayerController.m_Jetski.Initialise();
		if ( Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_1 ).m_Jetski != null ) Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_1 ).m_Jetski.Initialise();
		if ( Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_2 ).m_Jetski != null ) Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_2 ).m_Jetski.Initialise();
		
		cQualityManager.eQuality q = Main.QualityManager.GetQualityLevel();
		RefreshLowQualityEffects( q == cQualityManager.eQuality.LOW );
	}

	void LoadEffectsFromResources( string path )
	{
		UnityEngine.Object[] tmpEffects = Resources.LoadAll( path );
		for ( int i = 0, j = tmpEffects.Length; i < j; ++i )
		{
			// The cast assumes every asset in the folder is a GameObject.
			GameObject effectPrefab = (GameObject)tmpEffects[i];
			cEffect effect = effectPrefab.GetComponent<cEffect>();

			if ( effect == null )
			{
				Debug.LogError( "cEffect script is missing on " + effectPrefab.name, effectPrefab );
				continue;
			}

			eEffectsType type = effect.m_Type;

			if ( m_EffectPoolsDictionary.ContainsKey( (int)type ) )
			{
				Debug.LogError( "Duplicate found: " + type + " used in " + effectPrefab.name + ", also used in " + m_EffectPoolsDictionary[(int)type].m_Prefab.name );
				continue;
			}

			cEffectsPool tmpPool = new cEffectsPool();
			tmpPool.m_Prefab = effectPrefab;
			tmpPool.m_EffectsType = type;
			if ( m_EffectPoolSizes.ContainsKey( type ) )
			{
				tmpPool.m_nPoolCount = m_EffectPoolSizes[ type ];
			}
			else
			{
				tmpPool.m_nPoolCount = m_nDefaultPoolSize;
			}
			tmpPool.Init( transform );

			m_EffectsPools.Add( tmpPool );
			m_EffectPoolsDictionary.Add( (int)type, tmpPool );
		}
	}

//----------------------------------------- ACCESSORS ----------------------------------------//
	public cEffect Pop( eEffectsType effectType )
	{
		// Returns null for a type with no pool, so callers must handle null.
		if ( m_EffectPoolsDictionary.ContainsKey( (int)effectType ) )
		{
			return m_EffectPoolsDictionary[(int)effectType].GetFromPool();
		}
		else 
		{
			Debug.LogErrorFormat( "Missing effect: {0}", effectType );
			return null;
		}
	}

	public void Push( cEffect effect )
	{
		// The effect's type must have a pool, because the dictionary indexer throws for a missing
		// key.
		m_EffectPoolsDictionary[(int)effect.m_Type].ReturnToPool( effect );
	}

	public void RefreshLowQualityEffects( bool bLowQuality )
	{
		// Only instances made in Init are listed here. Overflow instances read m_bLowQuality when
		// they are created, which is why the flag is stored.
		for ( int i = m_EffectsPools.Count, j = 0; j < i; ++j )
		{
			for ( int k = m_EffectsPools[j].m_List.Count, l = 0; l < k; ++l )
			{
				m_EffectsPools[j].m_List[l].EnableLowQuality( bLowQuality );
			}
		}

		m_bLowQuality = bLowQuality;
	}
}

[Serializable]
public class cEffectsPool
{
	public eEffectsType m_EffectsType;
	public GameObject m_Prefab;
	public int m_nPoolCount;

	public Stack<cEffect> m_Pool;
	public List<cEffect> m_List;

	private Transform m_Parent;

	private readonly Vector3 m_InitialPosition = new Vector3( 0, 0, 0 );
	private readonly Quaternion m_InitialRotation = Quaternion.identity;

	public void Init( Transform parent )
	{
		// Each pool gets its own holder object under the manager, named after the effect type.
		m_Parent = new GameObject( m_EffectsType.ToString() + " Holder" ).transform;
		m_Parent.SetParent( parent );

		m_Pool = new Stack<cEffect>( m_nPoolCount );
		m_List = new List<cEffect>( m_nPoolCount );

		for ( int i = 0; i < m_nPoolCount; ++i )
		{
			// Instantiated under the manager, then ReturnToPool moves each one into the holder and
			// deactivates it.
			GameObject obj = (GameObject)GameObject.Instantiate( m_Prefab, m_InitialPosition, m_InitialRotation, parent );
			cEffect effect = obj.GetComponent<cEffect>();
			ReturnToPool( effect );
			m_List.Add( effect );
		}
	}

	public cEffect GetFromPool()
	{
		if ( m_Pool.Count > 0 )
		{
			cEffect effect = m_Pool.Pop();
			effect.gameObject.SetActive( true );
			return effect;
		}
		else
		{
			// When the stack is empty, an extra instance is made under the holder. It is left out
			// of m_List, but it joins the stack once it is returned, so the pool grows.
			GameObject obj = (GameObject)GameObject.Instantiate( m_Prefab, m_InitialPosition, m_InitialRotation, m_Parent  );
			cEffect effect = obj.GetComponent<cEffect>();
			effect.EnableLowQuality( Main.EffectsManager.m_bLowQuality );
			return effect;
		}
	}

	public void ReturnToPool( cEffect effect )
	{
		m_Pool.Push( effect );
		// Only the local position is reset, not the rotation.
		effect.m_Transform.SetParent( m_Parent );
		effect.m_Transform.localPosition = m_InitialPosition;
		effect.gameObject.SetActive( false );
	}

	public void DestroyPoolContents()
	{
		m_Prefab = null;

		// Destroys the idle instances. Destroying the holder also removes anything still parented
		// under it.
		while ( m_Pool.Count > 0 )
		{
			GameObject.Destroy( GetFromPool().gameObject );
		}
		m_Pool.Clear();

		GameObject.Destroy( m_Parent.gameObject );
	}
}
