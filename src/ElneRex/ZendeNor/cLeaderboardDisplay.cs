namespace ElneRex.ZendeNor
{
	/// <summary>
	/// Leaderboard display settings shared by the avatar rows.
	/// </summary>
	public class cLeaderboardDisplay
	{
		/// <summary>
		/// SOCIAL_HIGHSCORES_ONLY shows each player's high score, SOCIAL_SCORE_HISTORY one entry of
		/// their score history.
		/// </summary>
		public enum eLeaderboardDisplayType
		{
			SOCIAL_HIGHSCORES_ONLY,
			SOCIAL_SCORE_HISTORY,
		}
	}
}
