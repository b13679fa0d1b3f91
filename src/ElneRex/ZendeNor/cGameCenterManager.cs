using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.ZendeNor
{
	/// <summary>
	/// The Game Center back end of the native social layer. Game Center is Apple's service: this
	/// Android build has no Game Center to sign in to, so the player stays signed out, and with that
	/// nothing is shown, submitted or loaded. Leaderboards asked for by name are still kept, empty.
	/// </summary>
	public class cGameCenterManager : MonoBehaviour, NativeSocialAgent
	{
		private bool m_bLoggedIn;
		private List<cNativeSocialLeaderboard> m_Leaderboards = new List<cNativeSocialLeaderboard>();

		private void Awake()
		{
			Main.GameCenterManager = this;
#if UNITY_IOS
			cNativeSocial.Agent = this;
#endif
		}

		public string SocialName
		{
			get { return "Game Center"; }
		}

		public bool IsLoggedIn()
		{
			return m_bLoggedIn;
		}

		public bool IsBusy()
		{
			return false;
		}

		public void DoLogInButtonAction()
		{
			Debug.Log( "[Game Center] Sign-in is not available on this platform." );
		}

		public void DoLogOutButtonAction()
		{
			m_bLoggedIn = false;
		}

		// Game Center's own screens need a signed-in player.
		public void ShowGame()
		{
		}

		public void ShowLeaderboard( string leaderboard )
		{
		}

		public void ShowAchievements()
		{
		}

		public void ClearAllLoadedLeaderboards()
		{
			m_Leaderboards.Clear();
		}

		public void ClearGlobalLoadedLeaderboards()
		{
			m_Leaderboards.RemoveAll( leaderboard => leaderboard.m_PlayerScope == cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL );
		}

		public void ClearLoadedLeaderboard( string name, bool reload )
		{
			m_Leaderboards.RemoveAll( leaderboard => leaderboard.m_Name == name );
			if( reload )
			{
				GetLeaderboardScores( GetLeaderboardWithName( name ) );
			}
		}

		/// <summary>
		/// The loaded leaderboard with that name (and scope, when filtered), made on first request.
		/// </summary>
		public cNativeSocialLeaderboard GetLeaderboardWithName( string name, bool useScopeFilter = false, cNativeSocialManager.eLeaderboardPlayerScope scopeFilter = cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL )
		{
			cNativeSocialLeaderboard found = m_Leaderboards.Find( leaderboard => leaderboard.m_Name == name && ( !useScopeFilter || leaderboard.m_PlayerScope == scopeFilter ) );
			if( found == null )
			{
				found = new cGameCenterLeaderboard();
				found.m_Name = name;
				found.m_PlayerScope = scopeFilter;
				m_Leaderboards.Add( found );
			}
			return found;
		}

		// Scores and achievements travel only for a signed-in player.
		public void GetLeaderboardScores( cNativeSocialLeaderboard leaderboard )
		{
		}

		public void SubmitScore( string name, int score, int additionalData )
		{
		}

		public void SubmitAchievement( string achievementId, double percentageComplete, bool showNotification = false )
		{
		}

		public void SubmitAchievements( Dictionary<string, double> achievementProgress, bool showNotification = false )
		{
		}

		public void ResetAchievements()
		{
		}
	}
}
