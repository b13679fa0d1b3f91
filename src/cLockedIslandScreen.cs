using UnityEngine;
using TMPro;

/// <summary>
/// The page over an island the player does not own yet: its name and the gem price to unlock it.
/// </summary>
public class cLockedIslandScreen : MonoBehaviour, IAwake
{
	public TextMeshProUGUI m_IslandName;
	public TextMeshProUGUI m_Price;

	public void OnAwake()
	{
		Main.LockedIslandScreen = this;
		Main.ClassInitialised( this );
	}

	public void Refresh()
	{
		// The island shown is the one cIslandManager just selected; its price is the same entry
		// TryPurchaseIsland charges.
		Enums.eIsland island = Main.IslandManager.m_CurrentIsland.m_IslandType;
		m_IslandName.text = Main.IslandManager.GetIslandName( island, true );
		cGlobalData.SetFormattedNumber( m_Price, Main.TweakablesManager.m_IslandBuyPrices[ ( int )island ] );
	}
}
