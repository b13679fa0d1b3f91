namespace ElneRex
{
	/// <summary>
	/// Decides when to ask the player to rate the app. The first ask comes after a tweakable number
	/// of house upgrades, the second after a larger one; the show count in the stats save says how
	/// many asks have been made, and a full count (after "never" or after rating) stops them.
	/// </summary>
	public class cRateMeManager : UnityEngine.MonoBehaviour
	{
		private void Awake()
		{
			Main.RateMeManager = this;
			Main.ClassInitialised( this );
		}

		/// <summary>
		/// True when the next ask is due. The caller then counts the ask in the stats save, which
		/// clears this condition until the next threshold is reached.
		/// </summary>
		public bool TryShowRateMePopupAndClearConditions()
		{
			int nUpgradesRequired;
			switch( Main.SaveDataStats.GetRateMeShowCount() )
			{
			case 0:		nUpgradesRequired = Main.TweakablesManager.m_NumberOfHouseUpgradesForFirstRateMe;	break;
			case 1:		nUpgradesRequired = Main.TweakablesManager.m_NumberOfHouseUpgradesForSecondRateMe;	break;
			default:	return false;
			}

			return GetNumberOfHouseUpgrades() >= nUpgradesRequired;
		}

		public void PlayerResponse_DoRateMe()
		{
			// Rated: no more asks, and the tweakable reward (none by default) is paid once.
			Main.SaveDataStats.MaxRateMeShowCount();
			if( Main.TweakablesManager.m_RateMeRewardAmount > 0 )
			{
				Main.SaveDataPlayer.Coins += Main.TweakablesManager.m_RateMeRewardAmount;
				Main.UIManager.UpdateText( cTextUpdater.eText.OVERALL_COINS, Main.SaveDataPlayer.Coins );
			}
			Main.SaveDataManager.SaveGame();

			VALVATOR.openRateThisApp();
		}

		public void PlayerResponse_DontRateMe()
		{
			// The ask was already counted when it was shown ("never" has also maxed the count);
			// keep that count.
			Main.SaveDataManager.SaveGame();
		}

		/// <summary>
		/// House upgrades bought over every island: each island's house starts at UPGRADE_1 (0).
		/// </summary>
		private int GetNumberOfHouseUpgrades()
		{
			int nUpgrades = 0;
			for( int island = 0; island < ( int )Enums.eIsland.COUNT; ++island )
			{
				nUpgrades += ( int )Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( ( Enums.eIsland )island );
			}
			return nUpgrades;
		}
	}
}
