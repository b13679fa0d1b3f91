namespace ElneRex.ZendeNor
{
	/// <summary>
	/// Shared settings of the native social back ends.
	/// </summary>
	public static class cNativeSocialManager
	{
		/// <summary>
		/// Which players a leaderboard lists: everyone, or the player's friends.
		/// </summary>
		public enum eLeaderboardPlayerScope
		{
			COLLECTION_GLOBAL,
			COLLECTION_FRIENDS,
		}
	}
}
