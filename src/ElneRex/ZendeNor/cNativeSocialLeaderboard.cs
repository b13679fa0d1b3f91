using System;

namespace ElneRex.ZendeNor
{
	/// <summary>
	/// A leaderboard loaded from a native social back end: its name and the players it covers.
	/// </summary>
	[Serializable]
	public class cNativeSocialLeaderboard
	{
		public string m_Name;
		public cNativeSocialManager.eLeaderboardPlayerScope m_PlayerScope;
	}
}
