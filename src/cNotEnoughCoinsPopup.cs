using UnityEngine;
using TMPro;

/// <summary>
/// Shown when a coin purchase falls short. Purchase buys the missing coins with gems at the
/// tweakable gems-to-coins rate and retries the purchase; without enough gems it hands over to the
/// not-enough-gems popup, which offers the shop and comes back here once the gems are there.
/// </summary>
public class cNotEnoughCoinsPopup : MonoBehaviour, IAwake
{
	public TextMeshProUGUI m_MissingCoins;
	public TextMeshProUGUI m_GemPrice;

	private int m_nShortfall;
	private System.Action m_Retry;

	public void OnAwake()
	{
		Main.NotEnoughCoinsPopup = this;
		Main.ClassInitialised( this );
	}

	public void Show( int shortfall, System.Action retry )
	{
		m_nShortfall = shortfall;
		m_Retry = retry;

		cGlobalData.SetFormattedNumber( m_MissingCoins, shortfall );
		cGlobalData.SetFormattedNumber( m_GemPrice, GetGemPrice( shortfall ) );

		Main.PopupManager.TryShowPopup( cPopupManager.ePopup.NOT_ENOUGH_CURRENCY );
	}

	public void Close()
	{
		m_Retry = null;
		Main.PopupManager.HidePopup( cPopupManager.ePopup.NOT_ENOUGH_CURRENCY );
	}

	public void Purchase()
	{
		int shortfall = m_nShortfall;
		System.Action retry = m_Retry;

		Close();
		BuyCoinsWithGems( shortfall, retry );
	}

	private void BuyCoinsWithGems( int shortfall, System.Action retry )
	{
		int gemsLeft = Main.SaveDataPlayer.Gems - GetGemPrice( shortfall );
		if( gemsLeft >= 0 )
		{
			Main.SaveDataPlayer.Gems = gemsLeft;
			Main.SaveDataPlayer.Coins += shortfall;
			Main.SaveDataManager.SaveGame();

			Main.UIManager.UpdateText( cTextUpdater.eText.OVERALL_GEMS, Main.SaveDataPlayer.Gems );
			Main.UIManager.UpdateText( cTextUpdater.eText.OVERALL_COINS, Main.SaveDataPlayer.Coins );

			// The coins now cover the price, so the original purchase goes through.
			if( retry != null )
			{
				retry();
			}
		}
		else
		{
			Main.NotEnoughGemsPopup.Show( () => GetGemPrice( shortfall ), () => BuyCoinsWithGems( shortfall, retry ) );
		}
	}

	/// <summary>
	/// Gems needed for the coins, rounded up: at 10 coins a gem, 25 coins cost 3 gems.
	/// </summary>
	private int GetGemPrice( int coins )
	{
		return Mathf.CeilToInt( coins / Main.TweakablesManager.m_fGemsToCoins );
	}
}
