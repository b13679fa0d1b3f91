/*
 * Groups flag slots from several sources into one index space and keeps their flag sprites loaded
 * or unloaded to match the player's settings. Each cCluster exposes a slot count plus delegates
 * that read a slot's country code, read its sprite and write its sprite. AddCluster rebuilds a
 * cManifold over every cluster added so far, and SynchronizeSprites walks that combined range.
 * When the player can choose a country, sprites are loaded from Resources under "IconFlags/" plus
 * the code; otherwise they are unloaded. GameWillBeWiped drops all clusters, and the manager does
 * nothing until a cluster is added again.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class cCountryFlagManager
{
	/// <summary>
	/// Declared as cCluster but holds a cManifold. It is null until the first AddCluster and again
	/// after GameWillBeWiped, and while it is null SynchronizeSprites returns without doing
	/// anything.
	/// </summary>
	private cCluster m_Manifold;
	private List<cCluster> m_Clusters = new List<cCluster>();

	public void GameWillBeWiped()
	{
		m_Clusters.Clear();
		m_Manifold = null;
	}

	public void AddCluster( cCluster cluster )
	{
		m_Clusters.Add( cluster );
		// The manifold copies the list into an array and fixes its index breaks when it is built,
		// so it has to be rebuilt on every add.
		m_Manifold = new cManifold( m_Clusters );
	}

	public void SynchronizeSprites()
	{
		if ( m_Manifold != null && Main.PlayerSettings != null )
		{
			// Only the player needs to be able to customise (cast vote) the country flag.
			if ( Main.PlayerSettings.CanChooseCountry )
			{
				LoadRequiredSprites();
			}
			else
			{
				UnloadSprites();
			}
		}
	}

	private void LoadRequiredSprites()
	{
		// Example: codes [FR, GB, FR] with sprites [FR, null, DE]. The FR sprite matches slots 0
		// and 2. DE matches no code, so it is cleared and unloaded. The second pass loads GB for
		// slot 1, and the last loop writes all three slots.
		int count = m_Manifold.count;

		Sprite[] array = new Sprite[ count ];
		for ( int i=0; i<count; ++i )
		{
			Sprite sprite = m_Manifold.spriteGetter( i );
			if ( sprite != null )
			{
				bool match = false;
				for ( int j=0; j<count; ++j )
				{
					if ( m_Manifold.codeGetter( j ) == sprite.name )
					{
						array[ j ] = sprite;
						match = true;
					}
				}
				if ( !match )
				{
					// Scanning from i is enough, because an earlier slot holding this same sprite
					// would already have cleared this one.
					for ( int j=i; j<count; ++j )
					{
						if ( m_Manifold.spriteGetter( j ) == sprite )
						{
							m_Manifold.spriteSetter( j, null );
						}
					}
					Resources.UnloadAsset( sprite );
				}
			}
		}
		for ( int i=0; i<count; ++i )
		{
			if ( array[ i ] == null )
			{
				string code = m_Manifold.codeGetter( i );
				Sprite sprite = Resources.Load< Sprite >( "IconFlags/" + code );
				// Each missing code is loaded once and then shared by every later slot with the
				// same code.
				for ( int j=i; j<count; ++j )
				{
					if ( m_Manifold.codeGetter( j ) == code )
					{
						array[ j ] = sprite;
					}
				}
			}
		}
		for ( int i=0; i<count; ++i )
		{
			m_Manifold.spriteSetter( i, array[ i ] );
		}
	}

	private void UnloadSprites()
	{
		int count = m_Manifold.count;
		for ( int i=0; i<count; ++i )
		{
			Sprite sprite = m_Manifold.spriteGetter( i );
			if ( sprite != null )
			{
				for ( int j=i; j<count; ++j )
				{
					if ( m_Manifold.spriteGetter( j ) == sprite )
					{
						m_Manifold.spriteSetter( j, null );
					}
					Resources.UnloadAsset( sprite );
				}
			}
		}
	}

	public class cCluster
	{
		public int count;
		public System.Func<int, string> codeGetter;
		public System.Func<int, Sprite> spriteGetter;
		public System.Action<int, Sprite> spriteSetter;
	}

	private class cManifold : cCluster
	{
		public cManifold( System.Collections.Generic.List< cCountryFlagManager.cCluster > clusters )
		{
			this.m_Clusters = clusters.ToArray();
			this.m_Breaks = new System.Int32[ 1 + m_Clusters.Length ];
			count = 0;
			for ( int i=0; i<m_Clusters.Length; ++i )
			{
				m_Breaks[ i ] = count;
				count += m_Clusters[ i ].count;
			}
			m_Breaks[ m_Clusters.Length ] = count;

			codeGetter = ( i ) =>
			{
				cCountryFlagManager.cCluster cluster = locate( ref i );
				string code = cluster.codeGetter( i );
				// A null or empty code reads as GB, so that slot still gets a flag.
				return string.IsNullOrEmpty( code ) ? "GB" : code;
			};
			spriteGetter = ( i ) =>
			{
				cCountryFlagManager.cCluster cluster = locate( ref i );
				return cluster.spriteGetter( i );
			};
			spriteSetter = ( i, s ) =>
			{
				cCountryFlagManager.cCluster cluster = locate( ref i );
				cluster.spriteSetter( i, s );
			};

			clusterIndex = 0;
		}
		/// <summary>
		/// Caches the last cluster so that ascending scans stay cheap. Example: counts 3 and 2 give
		/// breaks [0,3,5]. Index 4 moves past break 3 into cluster 1 and becomes local index 1. A
		/// lower index first resets the cache to cluster 0, and empty clusters are skipped because
		/// their breaks are equal.
		/// </summary>
		private cCountryFlagManager.cCluster locate( ref int index )
		{
			if ( index < m_Breaks[ clusterIndex ] )
			{
				clusterIndex = 0;
			}
			while ( index >= m_Breaks[ clusterIndex + 1 ] )
			{
				clusterIndex++;
			}
			index -= m_Breaks[ clusterIndex ];
			return m_Clusters[ clusterIndex ];
		}

		private readonly cCountryFlagManager.cCluster[] m_Clusters;
		private readonly int[] m_Breaks;
		private int clusterIndex;
	}
}
