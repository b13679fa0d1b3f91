using System;
using System.Collections.Generic;
using UnityEngine;
using ElneRex.ZendeNor.Service;

namespace ElneRex.ZendeNor
{
	/// <summary>
	/// The roster of social players: the local player ("me") first, then the friends the social
	/// back ends have loaded. Signed out there are no friends, so the roster is me alone. Lists can be
	/// ordered by a leaderboard's scores.
	/// </summary>
	public class cSocialPlayerManager : MonoBehaviour
	{
		/// <summary>
		/// Where the local player goes among players with the same score.
		/// </summary>
		public enum eEqualResult
		{
			ME_FIRST,
			ME_LAST,
		}

		/// <summary>
		/// How a leaderboard is run. Only leaderboards listed here are known to the roster.
		/// </summary>
		[Serializable]
		public class cLeaderboardMode
		{
			public string m_Name;
			public bool m_bWeeklyTournament;

			public bool IsWeeklyTournament
			{
				get { return m_bWeeklyTournament; }
			}
		}

		public cLeaderboardMode[] m_LeaderboardModes = new cLeaderboardMode[ 0 ];

		private cSocialPlayer m_Me = new cSocialPlayer();
		private List<cSocialPlayer> m_Players = new List<cSocialPlayer>();

		private void Awake()
		{
			Main.SocialPlayerManager = this;
			Main.ClassInitialised( this );

			m_Me.SetSocialService( eSocialType.SOCIAL_SELF, string.Empty, string.Empty );
			m_Players.Add( m_Me );
		}

		public cSocialPlayer GetMe()
		{
			return m_Me;
		}

		public int GetNumberOfSocialPlayers()
		{
			return m_Players.Count;
		}

		public cSocialPlayer GetPlayerAtIndex( int index )
		{
			return index >= 0 && index < m_Players.Count ? m_Players[ index ] : null;
		}

		public int GetNumberOfSocialPlayersForSocialService( eSocialType socialType )
		{
			int nCount = 0;
			for( int i = 0; i < m_Players.Count; ++i )
			{
				if( m_Players[ i ].IsConnectedToSocialService( socialType ) )
				{
					++nCount;
				}
			}
			return nCount;
		}

		/// <summary>
		/// The index-th player, in the current order, who is known through the service; null past
		/// the last one.
		/// </summary>
		public cSocialPlayer GetPlayerAtIndexForSocialService( int index, eSocialType socialType )
		{
			for( int i = 0; i < m_Players.Count; ++i )
			{
				if( m_Players[ i ].IsConnectedToSocialService( socialType ) && index-- == 0 )
				{
					return m_Players[ i ];
				}
			}
			return null;
		}

		public bool IsConnetedToFacebook()
		{
			return IsConnectedToSocialService( eSocialType.SOCIAL_FACEBOOK );
		}

		public bool IsConnectedToSocialService( eSocialType socialType )
		{
			return m_Me.IsConnectedToSocialService( socialType );
		}

		/// <summary>
		/// Null for a leaderboard the roster does not know.
		/// </summary>
		public cLeaderboardMode GetLeaderboardMode( string leaderboardName )
		{
			for( int i = 0; i < m_LeaderboardModes.Length; ++i )
			{
				if( m_LeaderboardModes[ i ].m_Name == leaderboardName )
				{
					return m_LeaderboardModes[ i ];
				}
			}
			return null;
		}

		/// <summary>
		/// Orders the roster by one entry of each player's score history on the leaderboard (0 is the
		/// latest), highest first. Equal scores keep their roster order, except that the local
		/// player goes before or after them as equalResult says.
		/// </summary>
		public void SortListByScore( string leaderboardName, int historyIndex, eEqualResult equalResult )
		{
			List<cSocialPlayer> unsorted = new List<cSocialPlayer>( m_Players );
			m_Players.Clear();

			// Insertion keeps it stable: each player goes after every player already placed that
			// ranks at least as high.
			for( int p = 0; p < unsorted.Count; ++p )
			{
				cSocialPlayer player = unsorted[ p ];
				int score = player.GetScore( leaderboardName, historyIndex );
				int index = m_Players.Count;
				while( index > 0 && RanksAbove( player, score, m_Players[ index - 1 ], leaderboardName, historyIndex, equalResult ) )
				{
					--index;
				}
				m_Players.Insert( index, player );
			}
		}

		private bool RanksAbove( cSocialPlayer player, int score, cSocialPlayer other, string leaderboardName, int historyIndex, eEqualResult equalResult )
		{
			int otherScore = other.GetScore( leaderboardName, historyIndex );
			if( score != otherScore )
			{
				return score > otherScore;
			}
			return equalResult == eEqualResult.ME_FIRST ? player == m_Me : other == m_Me;
		}
	}
}
