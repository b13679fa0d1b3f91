using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// The chest info popup (CHEST_POPUP_SCREEN), with a start button that moves the chest into the
/// main slot and starts its timer.
/// </summary>
public class cChestPreviewPopup : MonoBehaviour, IAwake
{
	public Button m_StartButton;
	public GameObject m_StartFTUEPointer;

	public void OnAwake()
	{
		Main.ChestPreviewPopupScreen = this;
		Main.ClassInitialised( this );
	}

	void OnEnable()
	{
		// The pointer comes back only through ShowFTUE, once the page is in.
		m_StartFTUEPointer.SetActive( false );
	}

	/// <summary>
	/// During the chest tutorial only the start button can be pressed, and it is pointed at.
	/// </summary>
	public void ShowFTUE()
	{
		Main.UIManager.TryGetPage( cPage.ePage.CHEST_POPUP_SCREEN ).SetButtonsInteractable( false );
		m_StartButton.interactable = true;
		m_StartFTUEPointer.SetActive( true );
	}

	/// <summary>
	/// The chest qualities have their own terms. The tutorial chest counts as the wooden one, as it
	/// shares the common tier with it on the reward screen; other chests have no quality name.
	/// </summary>
	public string GetTranslatedChestName( Enums.eChestType chestType )
	{
		switch( chestType )
		{
		case Enums.eChestType.WOODEN:
		case Enums.eChestType.FTUE:		return ScriptLocalization.Chest_Qualities.wood;
		case Enums.eChestType.BRONZE:	return ScriptLocalization.Chest_Qualities.bronze;
		case Enums.eChestType.SILVER:	return ScriptLocalization.Chest_Qualities.silver;
		case Enums.eChestType.GOLD:		return ScriptLocalization.Chest_Qualities.gold;
		case Enums.eChestType.PLATINUM:	return ScriptLocalization.Chest_Qualities.platinum;
		default:						return string.Empty;
		}
	}
}
