using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace O7.Core
{
	/// <summary>
	/// One chest slot on the chests screen: the main (timed) slot or one of the queued slots 1 to 3.
	/// It shows the chest the save holds in its slot. Tapping a queued chest moves it to the main
	/// slot, which starts its timer; the main chest opens once its timer has run out. During the chest
	/// tutorial the main slot offers a free skip of the timer.
	/// </summary>
	public class cChestSlotUI : MonoBehaviour
	{
		public Enums.eChestSlot m_Slot;
		public Image m_ChestIcon;
		public Button m_OpenButton;
		public GameObject m_OpenFTUEPointer;

		// Main slot only
		public TextMeshProUGUI m_TimerText;
		public Button m_SkipForFreeButton;
		public GameObject m_SkipFTUEPointer;

		private bool m_bLocked;

		void Awake()
		{
			m_OpenButton.onClick.AddListener(OnOpenButtonPressed);
			if (m_SkipForFreeButton != null)
				m_SkipForFreeButton.onClick.AddListener(OnSkipForFreeButtonPressed);
		}

		/// <summary>
		/// Shows the chest in this slot, or nothing when it is empty. The main slot also shows its
		/// timer while locked.
		/// </summary>
		public void Refresh()
		{
			Enums.eChestType chestType = Main.SaveDataPlayer.GetChestTypeFromSlot(m_Slot);
			bool bHasChest = chestType != Enums.eChestType.NOT_SET;

			if (bHasChest)
				m_ChestIcon.sprite = Main.MetagameManager.GetChestData(chestType).GetIconSprite();
			m_ChestIcon.gameObject.SetActive(bHasChest);
			m_OpenButton.gameObject.SetActive(bHasChest);

			if (m_Slot != Enums.eChestSlot.SLOT_MAIN)
				return;

			// GetChestTimeLeft with NOT_SET reads the main chest's timer.
			m_bLocked = bHasChest && Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET) > 0;

			m_TimerText.gameObject.SetActive(m_bLocked);
			m_SkipForFreeButton.gameObject.SetActive(m_bLocked && !Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST));

			UpdateMainChestTimer();
		}

		/// <summary>
		/// Called every frame for the main slot: counts the timer down and refreshes once it ends.
		/// </summary>
		public void UpdateMainChestTimer()
		{
			if (!m_bLocked)
				return;

			float timeLeft = Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET);
			if (timeLeft > 0)
				cGlobalData.SetFormattedTime(m_TimerText, timeLeft, Enums.eTimeFormat.HOURS_AND_MINUTES_AND_SECONDS);
			else
				Main.ChestsScreen.RefreshElements();
		}

		void OnOpenButtonPressed()
		{
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON);

			Enums.eChestType chestType = Main.SaveDataPlayer.GetChestTypeFromSlot(m_Slot);
			if (chestType == Enums.eChestType.NOT_SET)
				return;

			// A queued chest can only move while the main slot is empty.
			if (m_Slot != Enums.eChestSlot.SLOT_MAIN)
			{
				if (Main.MetagameManager.IsMainSlotFull())
					return;

				m_OpenFTUEPointer.SetActive(false);
				Main.ChestsScreen.ShowChestInfo(m_Slot);
				return;
			}

			if (Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET) > 0)
				return;

			m_OpenFTUEPointer.SetActive(false);

			// The gem reward is scaled by how much of the wait has passed, so it must be worked out
			// before the celebration screen opens the chest.
			Main.MetagameManager.PrepareGemsAmountModifierForMainChest(chestType);
			Main.ChestsScreen.OpenChest(Enums.eChestSlot.SLOT_MAIN, Enums.eChestSource.TIMEOUT);
		}

		/// <summary>
		/// Ends the main chest's timer at no cost, using the same reduction that jetski abilities use.
		/// </summary>
		void OnSkipForFreeButtonPressed()
		{
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON);

			m_SkipFTUEPointer.SetActive(false);

			Main.SaveDataPlayer.MainChestSecondsReduction += Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET);
			Main.SaveDataManager.SaveGame();

			Main.ChestsScreen.RefreshElements();
		}
	}
}
