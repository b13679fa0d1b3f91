using UnityEngine;
using TMPro;

/// <summary>
/// Shown when a gem purchase falls short. Purchase opens the shop; when the shop has closed and
/// the player can now pay, the purchase the popup was given runs.
/// </summary>
public class cNotEnoughGemsPopup : MonoBehaviour, IAwake
{
	public TextMeshProUGUI m_MissingGems;

	private System.Func<int> m_GetPrice;
	private System.Action m_OnSuccess;

	// Set while the shop that Purchase opened is up, then while it transitions out.
	private bool m_bWaitingForShop;
	private bool m_bShopClosing;

	public void OnAwake()
	{
		Main.NotEnoughGemsPopup = this;
		Main.ClassInitialised( this );
	}

	public void Show( System.Func<int> getPrice, System.Action onSuccess )
	{
		m_GetPrice = getPrice;
		m_OnSuccess = onSuccess;
		m_bWaitingForShop = false;
		m_bShopClosing = false;

		cGlobalData.SetFormattedNumber( m_MissingGems, getPrice() - Main.SaveDataPlayer.Gems );

		Main.PopupManager.TryShowPopup( cPopupManager.ePopup.NOT_ENOUGH_GEMS );
	}

	public void Close()
	{
		m_GetPrice = null;
		m_OnSuccess = null;
		Main.PopupManager.HidePopup( cPopupManager.ePopup.NOT_ENOUGH_GEMS );
	}

	public void Purchase()
	{
		Main.PopupManager.HidePopup( cPopupManager.ePopup.NOT_ENOUGH_GEMS );

		// Shown from inside the shop, the gem packs are already on screen.
		if( Main.UIManager.IsPageActive( cPage.ePage.SHOP_SCREEN ) )
		{
			m_GetPrice = null;
			m_OnSuccess = null;
			return;
		}

		// The shop opens over the page that asked, which stays as it is (with its selection) for the
		// retry; leaving the shop shows that page again by game state.
		m_bWaitingForShop = true;
		Main.UIManager.ShowPage( cPage.ePage.SHOP_SCREEN );
	}

	public void PageTransitionOutStarted( cPage.ePage page )
	{
		if( page == cPage.ePage.SHOP_SCREEN && m_bWaitingForShop )
		{
			m_bWaitingForShop = false;
			m_bShopClosing = true;
		}
	}

	public void PageTransitionOutEnded( cPage.ePage page )
	{
		if( page != cPage.ePage.SHOP_SCREEN || !m_bShopClosing )
		{
			return;
		}

		System.Func<int> getPrice = m_GetPrice;
		System.Action onSuccess = m_OnSuccess;
		m_bShopClosing = false;
		m_GetPrice = null;
		m_OnSuccess = null;

		// The price is read again now, after whatever the player bought in the shop.
		if( onSuccess != null && Main.SaveDataPlayer.Gems >= getPrice() )
		{
			onSuccess();
		}
	}
}
