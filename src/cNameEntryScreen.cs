using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The player-name popup. The name is typed on the soft keyboard, kept only while it is one that
/// cPlayerSettingsHelper can display, and stored in the player save on confirm.
/// </summary>
public class cNameEntryScreen : MonoBehaviour, IAwake
{
	public TextMeshProUGUI m_NameText;
	public int m_nMaxNameCharacterCount = 12;

	private TouchScreenKeyboard m_Keyboard;
	private string m_Name = string.Empty;

	public void OnAwake()
	{
		Main.NameEntryScreen = this;
		Main.ClassInitialised( this );
	}

	void OnEnable()
	{
		// Starts from the stored name, or empty while none has been entered.
		m_Name = Main.SaveDataPlayer.EnteredPlayerName;
		m_NameText.SetText( m_Name );
		OpenKeyboard();
	}

	void OnDisable()
	{
		CloseKeyboard();
	}

	void Update()
	{
		if( m_Keyboard == null )
		{
			return;
		}

		string text = m_Keyboard.text ?? string.Empty;
		if( text.Length > m_nMaxNameCharacterCount )
		{
			text = text.Substring( 0, m_nMaxNameCharacterCount );
		}

		// Text the name font or script cannot show is refused, and the keyboard goes back to the
		// last accepted name.
		if( text != m_Name && ( text.Length == 0 || Main.PlayerSettings.CanDisplayPlayerName( text ) ) )
		{
			m_Name = text;
			m_NameText.SetText( m_Name );
		}
		m_Keyboard.text = m_Name;

		if( m_Keyboard.done )
		{
			CloseKeyboard();
		}
	}

	private void OpenKeyboard()
	{
		if( m_Keyboard == null )
		{
			m_Keyboard = TouchScreenKeyboard.Open( m_Name, TouchScreenKeyboardType.Default, false, false, false, false );
		}
	}

	private void CloseKeyboard()
	{
		if( m_Keyboard != null )
		{
			m_Keyboard.active = false;
			m_Keyboard = null;
		}
	}

	public void OnTextPressed()
	{
		OpenKeyboard();
	}

	public void OnConfirmButtonPressed()
	{
		CloseKeyboard();

		// An empty name is not taken; the popup stays open.
		string name = m_Name.Trim();
		if( name == String.Empty )
		{
			return;
		}

		Main.SaveDataPlayer.EnteredPlayerName = name;
		Main.SaveDataPlayer.SetFTUETypeComplete( Enums.eFTUETypes.NAME_ENTRY, true );
		Main.SaveDataManager.SaveGame();
		Main.UIManager.RefreshText( cTextUpdater.eText.PLAYER_NAME );

		Close();
	}

	public void OnCloseButtonPressed()
	{
		CloseKeyboard();

		// Closing the first prompt also ends the NAME_ENTRY step: the title flow would otherwise
		// raise the prompt again at once, and the name can still be changed from the settings.
		Main.SaveDataPlayer.SetFTUETypeComplete( Enums.eFTUETypes.NAME_ENTRY, true );
		Main.SaveDataManager.SaveGame();

		Close();
	}

	private void Close()
	{
		Main.UIManager.HidePage( cPage.ePage.NAME_ENTRY_POPUP_SCREEN );

		// The prompt raised by the title flow may have kept the title hidden; the title flow is run
		// again to bring it back. From the settings, the settings page is still there.
		if( Main.GameManager.m_State == cGameManager.eState.TITLE_SCREEN &&
			!Main.UIManager.IsPageActive( cPage.ePage.TITLE_SCREEN ) &&
			!Main.UIManager.IsPageActive( cPage.ePage.SETTINGS_SCREEN ) )
		{
			Main.GameManager.StartState( cGameManager.eState.TITLE_SCREEN );
		}
	}
}
