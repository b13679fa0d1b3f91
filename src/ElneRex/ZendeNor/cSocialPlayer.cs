using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.ZendeNor.Service
{
	/// <summary>
	/// One player of the social roster: a name and avatar for each social service the player is
	/// known through, and scores per leaderboard. The local player is always known through
	/// SOCIAL_SELF.
	/// </summary>
	public class cSocialPlayer
	{
		private class cServiceData
		{
			public string m_FirstName;
			public string m_LastName;
			public Texture2D m_Avatar;
		}

		private class cLeaderboardScores
		{
			public int m_Highscore;
			// Latest score first.
			public List<int> m_History = new List<int>();
		}

		private readonly Dictionary<eSocialType, cServiceData> m_Services = new Dictionary<eSocialType, cServiceData>();
		private readonly Dictionary<string, cLeaderboardScores> m_Scores = new Dictionary<string, cLeaderboardScores>();

		/// <summary>
		/// Records the player's identity on a service.
		/// </summary>
		public void SetSocialService( eSocialType socialType, string firstName, string lastName, Texture2D avatar = null )
		{
			cServiceData data = new cServiceData();
			data.m_FirstName = firstName ?? string.Empty;
			data.m_LastName = lastName ?? string.Empty;
			data.m_Avatar = avatar;
			m_Services[ socialType ] = data;
		}

		public bool IsConnectedToSocialService( eSocialType socialType )
		{
			return m_Services.ContainsKey( socialType );
		}

		public int GetNumberOfSocialServices()
		{
			return m_Services.Count;
		}

		public string GetFirstName( eSocialType socialType )
		{
			cServiceData data;
			return m_Services.TryGetValue( socialType, out data ) ? data.m_FirstName : string.Empty;
		}

		public string GetLastName( eSocialType socialType )
		{
			cServiceData data;
			return m_Services.TryGetValue( socialType, out data ) ? data.m_LastName : string.Empty;
		}

		public string GetFullName( eSocialType socialType )
		{
			return ( GetFirstName( socialType ) + " " + GetLastName( socialType ) ).Trim();
		}

		/// <summary>
		/// False, leaving avatar as it is, when the service has no picture of the player.
		/// </summary>
		public bool GetAvatar( eSocialType socialType, ref Texture2D avatar )
		{
			cServiceData data;
			if( m_Services.TryGetValue( socialType, out data ) && data.m_Avatar != null )
			{
				avatar = data.m_Avatar;
				return true;
			}
			return false;
		}

		public int GetHighscore( string leaderboard )
		{
			cLeaderboardScores scores;
			return m_Scores.TryGetValue( leaderboard, out scores ) ? scores.m_Highscore : 0;
		}

		/// <summary>
		/// Index 0 is the latest score; 0 when there is no entry that far back.
		/// </summary>
		public int GetScore( string leaderboard, int historyIndex )
		{
			cLeaderboardScores scores;
			if( m_Scores.TryGetValue( leaderboard, out scores ) && historyIndex >= 0 && historyIndex < scores.m_History.Count )
			{
				return scores.m_History[ historyIndex ];
			}
			return 0;
		}

		/// <summary>
		/// Forgets the scores and every service but SOCIAL_SELF, as for a newly wiped local player.
		/// </summary>
		public void ResetAllData()
		{
			cServiceData self;
			bool bHasSelf = m_Services.TryGetValue( eSocialType.SOCIAL_SELF, out self );
			m_Services.Clear();
			m_Scores.Clear();
			if( bHasSelf )
			{
				m_Services.Add( eSocialType.SOCIAL_SELF, self );
			}
		}
	}
}
