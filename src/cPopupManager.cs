/*
 * Tracks the one popup currently up and maps each popup to a page that the UI manager shows or
 * hides. Showing a popup remembers the game manager's state and switches it to SHOWING_POPUP.
 * Hiding restores that state and then takes the next request from the queue. TryShowPopup is the
 * entry point that queues: a request made while another popup is up waits its turn, while a repeat
 * of the current popup is dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class cPopupManager : MonoBehaviour
{
	public enum ePopup
	{
		NOT_SHOWN,
		RATE_ME_SCREEN_TITLE,
		ALLOW_NOTIFICATIONS,
		OFFER_WALL_GEMS,
		NOT_ENOUGH_CURRENCY,
		JETSKI_INFO,
		CHEST_INFO,
		NOT_ENOUGH_GEMS
	}

	/// <summary>
	/// Overwritten by every ShowPopup. A queued popup shown from HidePopup records the state that
	/// was just restored, so the chain of popups ends back at the original state.
	/// </summary>
	private ePopup m_CurrentPopup = ePopup.NOT_SHOWN;
	private cGameManager.eState m_PreviousState = cGameManager.eState.NONE;
	private Queue<ePopup> m_PopupQueue = new Queue<ePopup>();

	private void Awake()
	{
		Main.PopupManager = this;

		Main.ClassInitialised(this);
	}

	public bool IsAnyPopupShown()
	{
		return (m_CurrentPopup != ePopup.NOT_SHOWN);
	}

	public bool IsPopupShown(ePopup popup)
	{
		return (m_CurrentPopup == popup);
	}

	/// <summary>
	/// Does no check for a popup that is already up. It replaces m_CurrentPopup outright.
	/// </summary>
	public void ShowPopup(ePopup popup)
	{
		m_CurrentPopup = popup;

		m_PreviousState = Main.GameManager.m_State;

		switch (popup)
		{
		case ePopup.RATE_ME_SCREEN_TITLE:
			Main.UIManager.ShowPage(cPage.ePage.RATE_ME_SCREEN);
			break;
		case ePopup.ALLOW_NOTIFICATIONS:
			Main.UIManager.ShowPage(cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN);
			break;
		// Shows no page, but still marks the popup as current and sets SHOWING_POPUP.
		case ePopup.OFFER_WALL_GEMS:
			break;
		case ePopup.NOT_ENOUGH_CURRENCY:
			Main.UIManager.ShowPage(cPage.ePage.NOT_ENOUGH_COINS_SCREEN);
			break;
		case ePopup.JETSKI_INFO:
			Main.UIManager.ShowPage(cPage.ePage.JETSKI_POPUP_SCREEN);
			break;
		case ePopup.CHEST_INFO:
			Main.UIManager.ShowPage(cPage.ePage.CHEST_POPUP_SCREEN);
			break;
		case ePopup.NOT_ENOUGH_GEMS:
            // Logs a screen-exit event through VALVATOR, carrying the last page's name, before the
            // gems page opens.
            VALVATOR.addEvent("screen-exit", "screen-iap", null, Main.ScreenEventHelper.LastPage.ToString(), null, null);
            Main.UIManager.ShowPage(cPage.ePage.NOT_ENOUGH_GEMS_SCREEN);
			break;
		}
		
		Main.GameManager.m_State = cGameManager.eState.SHOWING_POPUP;
	}

	public void HidePopup(ePopup popup)
	{
		// On a mismatch only an error is logged, yet the state is still restored and the queue
		// still advances below.
		if (m_CurrentPopup == popup)
		{
			m_CurrentPopup = ePopup.NOT_SHOWN;

			switch (popup)
			{
			case ePopup.RATE_ME_SCREEN_TITLE:
				Main.UIManager.HidePage(cPage.ePage.RATE_ME_SCREEN);
				break;
			case ePopup.ALLOW_NOTIFICATIONS:
				Main.UIManager.HidePage(cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN);
				break;
			case ePopup.OFFER_WALL_GEMS:
				break;
			case ePopup.NOT_ENOUGH_CURRENCY:
				Main.UIManager.HidePage(cPage.ePage.NOT_ENOUGH_COINS_SCREEN);
				break;
			case ePopup.JETSKI_INFO:
				Main.UIManager.HidePage(cPage.ePage.JETSKI_POPUP_SCREEN);
				break;
			case ePopup.CHEST_INFO:
				Main.UIManager.HidePage(cPage.ePage.CHEST_POPUP_SCREEN);
				break;
			case ePopup.NOT_ENOUGH_GEMS:
                    VALVATOR.addEvent("screen-exit", "screen-iap");
                Main.UIManager.HidePage(cPage.ePage.NOT_ENOUGH_GEMS_SCREEN);
				break;
			}
		}
		else
		{
			Debug.LogError("Trying to hide popup " + popup + ", but it's not being shown!", this);
		}

		Main.GameManager.m_State = m_PreviousState;

		// One queued popup is taken per hide. For example, with [CHEST_INFO, JETSKI_INFO] queued,
		// hiding the current popup shows CHEST_INFO and leaves JETSKI_INFO waiting.
		if (m_PopupQueue.Count > 0)
		{
			TryShowPopup(m_PopupQueue.Dequeue());
		}
	}

	public bool TryShowPopup(ePopup popup)
	{
		// A request for the popup already up is dropped rather than queued. The queue itself can
		// still hold duplicates.
		if (popup == m_CurrentPopup)
		{
			return false;
		}
		else if (m_CurrentPopup != ePopup.NOT_SHOWN)
		{
			m_PopupQueue.Enqueue(popup);
			return false;
		}
		else
		{
			bool _showPopup = false;

			_showPopup = true;

			if (_showPopup)
			{
				ShowPopup(popup);
			}

			return _showPopup;
		}
	}
}
