/*
 * Runs the chests screen, which shows the free chest, the race chest, the main chest and three
 * waiting slots from save data and the metagame manager, and guides a new player through opening
 * chests. OnAwake registers the instance as Main.ChestsScreen and hooks up the buttons. OnEnable
 * calls RefreshElements, and so does the end of each slot-to-main animation; it switches holders
 * on or off only where their state differs. Update keeps timers and the free-chest buttons current
 * and steps the nested cChestSlotAssign animation, which flies a chest icon from a waiting slot to
 * the main slot. The FTUE methods dim the page with a foreground and raise one control above it,
 * keeping at most one tracked raised canvas and one swapped animator at a time.
 */
using O7.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class cChestsScreen : MonoBehaviour, IAwake
{
    /// <summary>
    /// Reward item requested when the free chest is opened through a rewarded video; the readiness
    /// check in UpdateFreeChestOpenButton names the same enum value directly.
    /// </summary>
    const cAdvertsManager.VideoRewardItem CHEST_OPEN_VIDEO = cAdvertsManager.VideoRewardItem.CHEST_OPEN;

    [Header("Free Chest")]
    public Button m_FreeChestOpenButton;
    public Button m_FreeChestOpenWithVideoButton;
    public TextMeshProUGUI m_FreeChestTimerText;
    public GameObject m_FreeChestChestHolder;
    public GameObject m_FreeChestUnavailableHolder;
    public GameObject m_FreeChestComingSoonHolder;
    public Image m_FreeChestOneSprite;
    public Image m_FreeChestTwoSprite;

    [Header("Race Chest")]
    public GameObject m_RaceChestAvailableHolder;
    public GameObject m_RaceChestUnavailableHolder;
    public GameObject m_RaceChestNotEnoughFlagsHolder;
    public Button m_RaceChestOpenButton;
    public TextMeshProUGUI m_RaceChestTimerText;
    public GameObject m_RaceChestProgressBarHolder;
    public cProgressBar m_ProgressBar;

    [Header("Main Chest")]
    public Animation m_MainChestKeyAnimation;
    public Animation m_MainChestPulseAnimation;
    public cChestSlotUI m_MainChestSlot;

    [Header("Slots")]
    public cChestSlotUI[] m_ChestSlots;
    public GameObject m_MainChestUnlockedEffect;
    public GameObject m_MainChestSilhouette;

    [Header("Chest Slot Assign")]
    public int m_nConsecutiveCTADisplays = 0;

    [Header("FTUE")]
    public Button m_ChestSlot1OpenButton;
    public Button m_ChestSlot2OpenButton;
    public Button m_ChestSlot3OpenButton;
    public Button m_MainChestOpenButton;
    public Button m_MainChestSkipButton;
    public GameObject m_FreeChestOpenFTUEPointer;
    public GameObject m_RaceChestOpenFTUEPointer;
    public GameObject m_Foreground;
    /// <summary>
    /// Canvas currently given overrideSorting so it draws above m_Foreground; SetHighlightedObject
    /// and RemoveHighlightedObject keep this to at most one at a time.
    /// </summary>
    Canvas m_HighlightedObjectCanvas = null;

    [Header("Chest Slot Assign")]
    public cChestSlotAssign m_ChestSlotAssign;
    /// <summary>
    /// Set by the first exit that TryExitScreen blocks, so the next exit attempt goes through;
    /// cleared each time the screen is enabled.
    /// </summary>
    bool m_bExitAttempted = false;
    public Animation[] m_ExitWobbleAnimations;

    /// <summary>
    /// Waiting slot chosen by ShowChestInfo; StartChestTimer moves the chest out of this slot and
    /// GetChestToPreview reads from it.
    /// </summary>
    Enums.eChestSlot m_ChestSlotPreview = Enums.eChestSlot.NOT_AVAILABLE;

    /// <summary>
    /// Button animator whose controller has been swapped for the FTUE controller, kept so it can be
    /// handed back the shared controller later.
    /// </summary>
    Animator m_CurrentFTUEAnimator = null;

    /// <summary>
    /// Besides registering the instance, this adds the click listeners, so a second call would
    /// attach each handler twice and a press would run it twice.
    /// </summary>
    public void OnAwake()
    {
        // Cache off the pointer to this script for instant global access.
        Main.ChestsScreen = this;
        // Mark this class as successfully initialised.
        Main.ClassInitialised(this);

        m_FreeChestOpenButton.onClick.AddListener(FreeChestOpenButtonPressed);
        m_FreeChestOpenWithVideoButton.onClick.AddListener(FreeChestOpenWithVideoButtonPressed);
        m_RaceChestOpenButton.onClick.AddListener(RaceChestOpenButtonPressed);

        m_ProgressBar.Initialise();
    }


    /// <summary>
    /// Each visit starts with a fresh exit attempt and freshly drawn elements, then clears the
    /// shared FTUE leftovers: the free and race pointers, the flying icon, the raised canvas, the
    /// foreground and the swapped animator.
    /// </summary>
    void OnEnable()
    {
        m_bExitAttempted = false;

        RefreshElements();
        // Turn off the FTUE pointer if it's on.
        if (m_FreeChestOpenFTUEPointer.activeSelf)
            m_FreeChestOpenFTUEPointer.SetActive(false);
        if (m_RaceChestOpenFTUEPointer.activeSelf)
            m_RaceChestOpenFTUEPointer.SetActive(false);

        // Just in case.
        m_ChestSlotAssign.m_Holder.gameObject.SetActive(false);
        RemoveHighlightedObject();
        m_Foreground.gameObject.SetActive(false);
        ClearCurrentFTUEAnimator();
    }


    /// <summary>
    /// Reverses the overrideSorting that ShowOpenSlot1FTUE sets on the main chest icon; that canvas
    /// is not tracked in m_HighlightedObjectCanvas, so RemoveHighlightedObject leaves it raised.
    /// </summary>
    void DisableMainChestSlotCanvas()
    {
        m_MainChestSlot.m_ChestIcon.GetComponent<Canvas>().overrideSorting = false;
    }
    /// <summary>
    /// Leaving the screen breaks the run of consecutive CTA displays.
    /// </summary>
    void OnDisable()
    {
        m_nConsecutiveCTADisplays = 0;
    }

    /// <summary>
    /// Per-frame work depends on which holders are visible, so the matching Refresh method must
    /// have run to choose the right state.
    /// </summary>
    void Update()
    {
        m_MainChestSlot.UpdateMainChestTimer();

        // The video button swaps in or out as ad readiness changes, even when no refresh happens.
        if (m_FreeChestChestHolder.activeSelf)
            UpdateFreeChestOpenButton();

        if (m_FreeChestUnavailableHolder.activeSelf)
            cGlobalData.SetFormattedTime(m_FreeChestTimerText, Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.FREE),
                Enums.eTimeFormat.FREE_CHEST_TIMER);
        // The race timer is written whenever the available holder is hidden, which covers both the
        // unavailable and the not-enough-flags states.
        if (!m_RaceChestAvailableHolder.activeSelf)
            cGlobalData.SetFormattedTime(m_RaceChestTimerText, Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.RACE),
                Enums.eTimeFormat.FREE_CHEST_TIMER);

        // Does nothing until PrepareAnimation has made the holder active.
        m_ChestSlotAssign.ProcessAnimation();
    }


    /// <summary>
    /// Keeps exactly one of the plain open button and the video open button visible, choosing the
    /// video button when a rewarded video is ready. For example, when a video becomes ready, the
    /// plain button is active (true == true), so it is hidden; the video button is inactive, so it
    /// is shown; and the layout is rebuilt once.
    /// </summary>
    void UpdateFreeChestOpenButton()
    {
        bool bVideoReady = Main.AdvertsManager.IsReadyToShowRewardedVideo(cAdvertsManager.VideoRewardItem.CHEST_OPEN);
        bool bRebuildLayout = false;

        // Equal states mean the plain button is showing in the wrong case, since it should be
        // active only when no video is ready.
        if (m_FreeChestOpenButton.gameObject.activeSelf == bVideoReady)
        {
            m_FreeChestOpenButton.gameObject.SetActive(!bVideoReady);
            bRebuildLayout = true;
        }
        if (m_FreeChestOpenWithVideoButton.gameObject.activeSelf != bVideoReady)
        {
            m_FreeChestOpenWithVideoButton.gameObject.SetActive(bVideoReady);
            bRebuildLayout = true;
        }

        // Marking the holder lets its layout recompute positions after a child button has appeared
        // or disappeared.
        if (bRebuildLayout)
        {
            RectTransform rectTransform = m_FreeChestChestHolder.transform as RectTransform;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }

    /// <summary>
    /// Show all of the chest information based on the save data.
    /// </summary>
    public void RefreshElements()
    {
        RefreshChestSlots();
        RefreshMainChest();
        RefreshFreeChest();
        RefreshRaceChest();
    }

    /// <summary>
    /// The coming-soon holder is shown until COMPETITIVE_RACING_02 is complete. It is set
    /// independently of the chest and unavailable holders, which follow whether any free chest is
    /// available.
    /// </summary>
    void RefreshFreeChest()
    {
        if (m_FreeChestComingSoonHolder.activeSelf == Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02))
            m_FreeChestComingSoonHolder.SetActive(!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02));

        bool bAnyAvailable = Main.MetagameManager.IsAnyFreeChestAvailable();

        if (m_FreeChestChestHolder.activeSelf != bAnyAvailable)
            m_FreeChestChestHolder.SetActive(bAnyAvailable);
        if (m_FreeChestUnavailableHolder.activeSelf == bAnyAvailable)
            m_FreeChestUnavailableHolder.SetActive(!bAnyAvailable);

        if (bAnyAvailable)
        {
            // A chest in the second free slot switches the art from the one-chest sprite to the
            // two-chest sprite.
            bool bSecondSlotAvailable = Main.MetagameManager.IsFreeChestAvailable(Enums.eChestSlot.SLOT_FREE_2);
            
            if (m_FreeChestOneSprite.gameObject.activeSelf == bSecondSlotAvailable)
                m_FreeChestOneSprite.gameObject.SetActive(!bSecondSlotAvailable);
            if (m_FreeChestTwoSprite.gameObject.activeSelf != bSecondSlotAvailable)
                m_FreeChestTwoSprite.gameObject.SetActive(bSecondSlotAvailable);

            UpdateFreeChestOpenButton();
        }
        else
        {
            // With no free chest both buttons are hidden; Update stops maintaining them, because
            // the chest holder is now inactive.
            if (m_FreeChestOpenButton.gameObject.activeSelf)
                m_FreeChestOpenButton.gameObject.SetActive(false);
            if (m_FreeChestOpenWithVideoButton.gameObject.activeSelf)
                m_FreeChestOpenWithVideoButton.gameObject.SetActive(false);
        }
    }

    void RefreshChestSlots()
    {
        for (int i = 0; i < m_ChestSlots.Length; i++)
            m_ChestSlots[i].Refresh();
    }

    /// <summary>
    /// Draws the main chest as empty (silhouette only) or occupied; an occupied chest shows the
    /// unlocked effect once its remaining time reaches zero.
    /// </summary>
    void RefreshMainChest()
    {
        m_MainChestSlot.Refresh();

        // Show the lock and length of time it is.
        Enums.eChestType chestType = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN);

        if(chestType != Enums.eChestType.NOT_SET)
        {
            m_MainChestKeyAnimation.enabled = false;
            m_MainChestKeyAnimation.enabled = true;
            m_MainChestPulseAnimation.enabled = false;
            m_MainChestPulseAnimation.enabled = true;

            // Time left is asked for with NOT_SET; every main-chest unlock check in this class
            // uses the same call, and zero means unlocked.
            bool bUnlocked = Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET) == 0;

            if (m_MainChestUnlockedEffect.activeSelf != bUnlocked)
                m_MainChestUnlockedEffect.SetActive(bUnlocked);

            if (m_MainChestSilhouette.activeSelf == bUnlocked)
                m_MainChestSilhouette.SetActive(!bUnlocked);
        }
        else
        {
            if (!m_MainChestSilhouette.activeSelf)
                m_MainChestSilhouette.SetActive(true);

            if (m_MainChestUnlockedEffect.activeSelf)
                m_MainChestUnlockedEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Picks one of three race-chest states from availability and flags. For example, with 3 flags
    /// and 5 needed, the progress bar and the not-enough-flags holder show and the open button is
    /// hidden. With 5 of 5 the open button and available holder show instead. When no race chest is
    /// available, the unavailable holder and progress bar show and Update keeps the timer running.
    /// </summary>
    void RefreshRaceChest()
    {
        int currentFlags = Main.SaveDataPlayer.Flags;
        int flagsNeeded = Main.TweakablesManager.m_RaceChestFlagsForChest;

        // The bar is updated in every state, because the progress bar holder remains visible in
        // both the not-enough-flags and unavailable cases.
        m_ProgressBar.UpdateBar(currentFlags, flagsNeeded);

        if (Main.MetagameManager.IsAnyRaceChestAvailable())
        {
            if (m_RaceChestUnavailableHolder.activeSelf)
                m_RaceChestUnavailableHolder.SetActive(false);

            if (currentFlags >= flagsNeeded)
            {
                // Show the holder to open the chest.
                if (!m_RaceChestOpenButton.gameObject.activeSelf)
                    m_RaceChestOpenButton.gameObject.SetActive(true);
                if (m_RaceChestProgressBarHolder.activeSelf)
                    m_RaceChestProgressBarHolder.SetActive(false);
                if (!m_RaceChestAvailableHolder.activeSelf)
                    m_RaceChestAvailableHolder.SetActive(true);
                if(m_RaceChestNotEnoughFlagsHolder.activeSelf)
                    m_RaceChestNotEnoughFlagsHolder.SetActive(false);
            }
            else
            {
                // Show the holder to tell them they don't have enough to open the chest.
                if (m_RaceChestOpenButton.gameObject.activeSelf)
                    m_RaceChestOpenButton.gameObject.SetActive(false);
                if(!m_RaceChestProgressBarHolder.activeSelf)
                    m_RaceChestProgressBarHolder.SetActive(true);

                if (m_RaceChestAvailableHolder.activeSelf)
                    m_RaceChestAvailableHolder.SetActive(false);
                if (!m_RaceChestNotEnoughFlagsHolder.activeSelf)
                    m_RaceChestNotEnoughFlagsHolder.SetActive(true);
            }
        }
        else
        {
            if (m_RaceChestOpenButton.gameObject.activeSelf)
                m_RaceChestOpenButton.gameObject.SetActive(false);
            if (!m_RaceChestProgressBarHolder.activeSelf)
                m_RaceChestProgressBarHolder.SetActive(true);

            if (m_RaceChestAvailableHolder.activeSelf)
                m_RaceChestAvailableHolder.SetActive(false);
            if (m_RaceChestNotEnoughFlagsHolder.activeSelf)
                m_RaceChestNotEnoughFlagsHolder.SetActive(false);
            if (!m_RaceChestUnavailableHolder.activeSelf)
                m_RaceChestUnavailableHolder.SetActive(true);
        }
    }


    /// <summary>
    /// Hands the chosen slot and source to the metagame manager before switching pages.
    /// </summary>
    public void OpenChest(Enums.eChestSlot slot, Enums.eChestSource source)
    {
        // Set the slot to be opened by the reward screen.
        Main.MetagameManager.SetSlotToOpen(slot, source);

        // Hide this page and show the reward.
        Main.UIManager.HidePage(cPage.ePage.CHESTS_SCREEN);
        Main.UIManager.ShowPage(cPage.ePage.CELEBRATION_SCREEN);
    }


    /// <summary>
    /// Runs when the player picks a waiting slot. It starts the flying-icon animation, moves the
    /// chest into the main slot if that slot is empty, redraws the waiting slots, and logs a
    /// chest-placed event with the previewed type and the contents of slots 1 to 3.
    /// </summary>
    public void ShowChestInfo(Enums.eChestSlot slot)
    {
        Enums.eChestType chestType = Main.SaveDataPlayer.GetChestTypeFromSlot(slot);

        m_ChestSlotPreview = slot;
        // Must run before StartChestTimer, because PrepareAnimation reads the chest type from the
        // slot that StartChestTimer then empties.
        m_ChestSlotAssign.PrepareAnimation(slot);

        Main.ChestsScreen.StartChestTimer();

        int nLen = m_ChestSlots.Length;
        for (int i = 0; i < nLen; i++)
            m_ChestSlots[i].Refresh();

        // Built after the transfer, so it reflects slot contents after the move. For example,
        // previewing slot 2 with an empty main slot and chests of type FTUE in slot 2 only gives
        // [null, null, null], while chestType still holds FTUE.
        string slots = "[";
        // Casts 1, 2 and 3 to eChestSlot as the three waiting slots, matching the slot - 1
        // indexing in PrepareAnimation.
        for (int i = 1; i <= 3; i++)
        {
            Enums.eChestType type = Main.SaveDataPlayer.GetChestTypeFromSlot((Enums.eChestSlot)i);
            if (i > 1)
                slots += ", ";
            if (type != Enums.eChestType.NOT_SET)
                slots += type.ToString();
            else
                slots += "null";
        }
        slots += "]"; 

        VALVATOR.addEvent("chest-placed", "chest", null, chestType.ToString(), null, null, null, null, slots);
    }


    /// <summary>
    /// Moves the previewed chest into the main slot and empties its old slot. The placement is made
    /// with bSaveGame false and the removal follows, so the single SaveGame records both changes
    /// together. If the main slot already holds a chest, nothing changes.
    /// </summary>
    public void StartChestTimer()
    {
        // Only do this if the main chest slot is empty;
        Enums.eChestType mainChestType = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN);
        if (mainChestType != Enums.eChestType.NOT_SET)
            return;

        // Transfer the chest to the main chest slot.
        Enums.eChestType chestTypeToTransfer = Main.SaveDataPlayer.GetChestTypeFromSlot(m_ChestSlotPreview);
        Enums.eIsland chestIslandToTransfer = Main.SaveDataPlayer.GetChestIslandFromSlot(m_ChestSlotPreview);

        if (Main.MetagameManager.TryPlaceChestInSlot(chestTypeToTransfer,
                                                           chestIslandToTransfer,
                                                           Enums.eChestSlot.SLOT_MAIN,
                                                           bSaveGame : false))
        {
            // Empty the slot we transfered from.
            Main.SaveDataPlayer.RemoveChestFromSlot(m_ChestSlotPreview);

            // Save the game.
            Main.SaveDataManager.SaveGame();

            // Check the FTUE HERE to see if we need to enable the button.
            if (HasActiveFTUE())
            {
                if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST))
                {
                    ShowSkipMainChestFTUE();
                }
                else
                {
                    Main.UIManager.TryGetPage(cPage.ePage.CHESTS_SCREEN).SetButtonsInteractable(true);
                }
            }
        }
        else
        {
            // Reached when placement fails; the chest then stays in its waiting slot.
            Debug.LogError("This shoudn't happen :(", this);
        }
    }

    /// <summary>
    /// Reads through m_ChestSlotPreview, which StartChestTimer may already have emptied by moving
    /// the chest to the main slot.
    /// </summary>
    public Enums.eChestType GetChestToPreview()
    {
        return Main.SaveDataPlayer.GetChestTypeFromSlot(m_ChestSlotPreview);
    }

    void FreeChestOpenButtonPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON);
        OpenFreeChest();
    }


    /// <summary>
    /// Only starts the video; this handler does not itself open the chest.
    /// </summary>
    void FreeChestOpenWithVideoButtonPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON);
        Main.AdvertsManager.ShowRewardedVideo(CHEST_OPEN_VIDEO);
    }


    /// <summary>
    /// Prefers SLOT_FREE_2 over SLOT_FREE_1. If neither holds a chest, no slot is set but the pages
    /// still switch.
    /// </summary>
    public void OpenFreeChest()
    {
        // Set the free chest to 'open', so that the reward screen will be ready for it.
        if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_FREE_2) != Enums.eChestType.NOT_SET)
            Main.MetagameManager.SetSlotToOpen(Enums.eChestSlot.SLOT_FREE_2, Enums.eChestSource.FREE);
        else if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_FREE_1) != Enums.eChestType.NOT_SET)
            Main.MetagameManager.SetSlotToOpen(Enums.eChestSlot.SLOT_FREE_1, Enums.eChestSource.FREE);

        // Hide this screen and return to the reward screen.
        Main.UIManager.HidePage(cPage.ePage.CHESTS_SCREEN);
        Main.UIManager.ShowPage(cPage.ePage.CELEBRATION_SCREEN);
    }

    /// <summary>
    /// Opening is left to the metagame manager; this handler does not change pages itself.
    /// </summary>
    void RaceChestOpenButtonPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON);

        Main.MetagameManager.OpenRaceChest();
    }

    /// <summary>
    /// Checks if a race, free or unlocked main chest can be opened right now.
    /// </summary>
    public bool IsAnyChestReadyToOpen()
    {
        if (Main.MetagameManager.IsAnyRaceChestAvailable() &&
                Main.SaveDataPlayer.Flags >= Main.TweakablesManager.m_RaceChestFlagsForChest &&
                Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02)
            )
            return true;

        if (Main.MetagameManager.IsAnyFreeChestAvailable() && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02))
            return true;

        Enums.eChestType mainChestType = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN);
        if (mainChestType != Enums.eChestType.NOT_SET && Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET) == 0)
            return true;

        return false;
    }
    #region FTUE

    /// <summary>
    /// Checks if there is an active chest FTUE to be shown.
    /// </summary>
    /// <returns>True in the event the FTUE is still active. Also returns true in the event the CTA is being still being displayed.</returns>
    public bool HasActiveFTUE()
    {
        if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST) ||
            !Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST_PROMPT) && m_nConsecutiveCTADisplays >= Main.TweakablesManager.m_nChestButton_MaxCtaViewsBeforePrompt)
            return true;

        return false;
    }


    /// <summary>
    /// Shows the FTUE if one is still to be shown.
    /// </summary>
    /// <returns>True if the FTUE is to be shown and it has been.</returns>
    public bool CheckForFTUE()
    {
        if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST))
        {
            // Place chest in a free slot.
            if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN) == Enums.eChestType.NOT_SET &&
                Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_1) == Enums.eChestType.NOT_SET)
            {
                Main.MetagameManager.TryPlaceChestInAnySlot(Enums.eChestType.FTUE, Main.SaveDataPlayer.IslandSelected);
                RefreshChestSlots();
            }

            return true;
        }
        else if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST_PROMPT) && m_nConsecutiveCTADisplays >= Main.TweakablesManager.m_nChestButton_MaxCtaViewsBeforePrompt)
        {
            // Check if we have anything available to be opened.
            if (Main.MetagameManager.IsAnyRaceChestAvailable() &&
                    Main.SaveDataPlayer.Flags >= Main.TweakablesManager.m_RaceChestFlagsForChest &&
                    Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02)
                )
                return true;

            Enums.eChestType mainChestType = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN);
            if (mainChestType != Enums.eChestType.NOT_SET && Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET) == 0)
                return true;

            if (Main.MetagameManager.IsAnyFreeChestAvailable() && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02))
                return true;

            if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_1) != Enums.eChestType.NOT_SET ||
                    Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_2) != Enums.eChestType.NOT_SET ||
                    Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_3) != Enums.eChestType.NOT_SET)
                return true;
        }

        return false;
    }

    /// <summary>
    /// In the chest FTUE the step follows the main slot: empty means open slot 1 to move the chest
    /// in, unlocked means open it, and still locked means skip the timer. In the prompt FTUE the
    /// first match wins, in the order race chest, unlocked main chest, free chest, then slots 1, 2
    /// and 3.
    /// </summary>
    public void ShowFTUE()
    {
        if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST))
        {
            if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN) == Enums.eChestType.NOT_SET)
            {
                if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_1) == Enums.eChestType.NOT_SET)
                {
                    // Expected only if CheckForFTUE did not place the FTUE chest in slot 1, for
                    // example when it went into a different slot.
                    Debug.LogError("Chest Slot 1 is empty. FTUE chest was expected!");
                    return;
                }

                ShowOpenSlot1FTUE();
            }
            else if (Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET) == 0)
            {
                ShowOpenMainChestFTUE();
            }
            else
            {
                ShowSkipMainChestFTUE();
            }
        }
        else if(!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST_PROMPT) && m_nConsecutiveCTADisplays >= Main.TweakablesManager.m_nChestButton_MaxCtaViewsBeforePrompt)
        {
            // Check if we have anything available to be opened.
            if (Main.MetagameManager.IsAnyRaceChestAvailable() &&
                    Main.SaveDataPlayer.Flags >= Main.TweakablesManager.m_RaceChestFlagsForChest &&
                    Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02)
                )
            {
                ShowRaceChestFTUE();
                return;
            }

            Enums.eChestType mainChestType = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN);
            if (mainChestType != Enums.eChestType.NOT_SET && Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET) == 0)
            {
                ShowOpenMainChestFTUE();
                return;
            }

            if (Main.MetagameManager.IsAnyFreeChestAvailable() && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02))
            {
                ShowFreeChestFTUE();
                return;
            }

            if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_1) != Enums.eChestType.NOT_SET)
            {
                ShowOpenSlot1FTUE();
                return;
            }

            if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_2) != Enums.eChestType.NOT_SET)
            {
                ShowOpenSlot2FTUE();
                return;
            }

            if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_3) != Enums.eChestType.NOT_SET)
            {
                ShowOpenSlot3FTUE();
                return;
            }
        }
    }

    /// <summary>
    /// Shared FTUE pattern: turn off every page button, turn one back on, give it the FTUE
    /// animation, show its pointer, raise its canvas and show the foreground.
    /// </summary>
    void ShowOpenSlot1FTUE()
    {
        Main.UIManager.TryGetPage(cPage.ePage.CHESTS_SCREEN).SetButtonsInteractable(false);
        m_ChestSlot1OpenButton.interactable = true;
        SetButtonFTUEController(m_ChestSlot1OpenButton.animator);
        m_ChestSlots[0].m_OpenFTUEPointer.SetActive(true);
        SetHighlightedObject(m_ChestSlots[0].gameObject.GetComponent<Canvas>());
        m_Foreground.SetActive(true);
        // Also raises the main chest icon, where the flying icon lands; this is separate from the
        // tracked highlight, so OnEnable does not reset it.
        m_MainChestSlot.m_ChestIcon.GetComponent<Canvas>().overrideSorting = true;
    }

    /// <summary>
    /// Uses index 1 as slot 2, so m_ChestSlots needs at least three entries in inspector order.
    /// </summary>
    void ShowOpenSlot2FTUE()
    {
        Main.UIManager.TryGetPage(cPage.ePage.CHESTS_SCREEN).SetButtonsInteractable(false);
        m_ChestSlot2OpenButton.interactable = true;
        SetButtonFTUEController(m_ChestSlot2OpenButton.animator);
        m_ChestSlots[1].m_OpenFTUEPointer.SetActive(true);
        SetHighlightedObject(m_ChestSlots[1].gameObject.GetComponent<Canvas>());
        m_Foreground.SetActive(true);
    }

    void ShowOpenSlot3FTUE()
    {
        Main.UIManager.TryGetPage(cPage.ePage.CHESTS_SCREEN).SetButtonsInteractable(false);
        m_ChestSlot3OpenButton.interactable = true;
        SetButtonFTUEController(m_ChestSlot3OpenButton.animator);
        m_ChestSlots[2].m_OpenFTUEPointer.SetActive(true);
        SetHighlightedObject(m_ChestSlots[2].gameObject.GetComponent<Canvas>());
        m_Foreground.SetActive(true);
    }

    public void ShowOpenMainChestFTUE()
    {
        Main.UIManager.TryGetPage(cPage.ePage.CHESTS_SCREEN).SetButtonsInteractable(false);
        m_MainChestOpenButton.interactable = true;
        SetButtonFTUEController(m_MainChestOpenButton.animator);
        m_MainChestSlot.m_OpenFTUEPointer.SetActive(true);
        SetHighlightedObject(m_MainChestSlot.m_OpenButton.gameObject.GetComponent<Canvas>());
        m_Foreground.SetActive(true);
    }

    /// <summary>
    /// Both the skip button and the main open button are made usable and get pointers, but only the
    /// skip button is raised and animated.
    /// </summary>
    public void ShowSkipMainChestFTUE()
    {
        Main.UIManager.TryGetPage(cPage.ePage.CHESTS_SCREEN).SetButtonsInteractable(false);
        m_MainChestSlot.m_SkipForFreeButton.interactable = true;
        SetButtonFTUEController(m_MainChestSlot.m_SkipForFreeButton.animator);
        m_MainChestSlot.m_SkipFTUEPointer.SetActive(true);
        m_MainChestOpenButton.interactable = true;
        m_MainChestSlot.m_OpenFTUEPointer.SetActive(true);
        SetHighlightedObject(m_MainChestSlot.m_SkipForFreeButton.gameObject.GetComponent<Canvas>());
        m_Foreground.SetActive(false);
        // We need to ensure the RectTransform is updated before setting the Foreground to active otherwise the Greyed out effect won't show.
        m_Foreground.SetActive(true);
    }

    /// <summary>
    /// The race and free FTUEs show a pointer and the foreground without raising a canvas through
    /// SetHighlightedObject.
    /// </summary>
    void ShowRaceChestFTUE()
    {
        Main.UIManager.TryGetPage(cPage.ePage.CHESTS_SCREEN).SetButtonsInteractable(false);
        m_RaceChestOpenButton.interactable = true;
        SetButtonFTUEController(m_RaceChestOpenButton.animator);
        m_RaceChestOpenFTUEPointer.SetActive(true);
        m_Foreground.SetActive(true);
    }

    void ShowFreeChestFTUE()
    {
        Main.UIManager.TryGetPage(cPage.ePage.CHESTS_SCREEN).SetButtonsInteractable(false);
        m_FreeChestOpenButton.interactable = true;
        SetButtonFTUEController(m_FreeChestOpenButton.animator);
        m_FreeChestOpenFTUEPointer.SetActive(true);
        m_Foreground.SetActive(true);
    }

    /// <summary>
    /// Lowers any previously raised canvas first, so at most one tracked canvas draws above the
    /// foreground.
    /// </summary>
    void SetHighlightedObject(Canvas canvas)
    {
        RemoveHighlightedObject();

        m_HighlightedObjectCanvas = canvas;
        m_HighlightedObjectCanvas.overrideSorting = true;
    }

    void RemoveHighlightedObject()
    {
        if (m_HighlightedObjectCanvas != null)
        {
            m_HighlightedObjectCanvas.overrideSorting = false;
            m_HighlightedObjectCanvas = null;
        }
    }

    /// <summary>
    /// Hands the previous button back the shared controller before swapping, so only one button
    /// runs the FTUE animation.
    /// </summary>
    void SetButtonFTUEController(Animator animator)
    {
        if(m_CurrentFTUEAnimator != null)
            ClearCurrentFTUEAnimator();

        m_CurrentFTUEAnimator = animator;
        m_CurrentFTUEAnimator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
    }

    /// <summary>
    /// Restores the shared button controller, whatever controller the animator held before the
    /// swap.
    /// </summary>
    void ClearCurrentFTUEAnimator()
    {
        if (m_CurrentFTUEAnimator == null)
            return;

        m_CurrentFTUEAnimator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
        m_CurrentFTUEAnimator = null;
    }
    #endregion

    /// <summary>
    /// Checks if we should enable the CTA since we're approaching the screen for the first time.
    /// </summary>
    public bool DisplayChestButtonCTA()
    {
        if (Main.MetagameManager.IsAnyRaceChestAvailable() &&
                Main.SaveDataPlayer.Flags >= Main.TweakablesManager.m_RaceChestFlagsForChest &&
                Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02)
            )
        {
            ++m_nConsecutiveCTADisplays;
            return true;
        }

        if (Main.MetagameManager.IsAnyFreeChestAvailable() && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02))
        {
            ++m_nConsecutiveCTADisplays;
            return true;
        }

        if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN) != Enums.eChestType.NOT_SET)
        {
            if (Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET) == 0)
            {
                ++m_nConsecutiveCTADisplays;
                return true;
            }
        }
        else
        {
            if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_1) != Enums.eChestType.NOT_SET ||
                    Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_2) != Enums.eChestType.NOT_SET ||
                    Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_3) != Enums.eChestType.NOT_SET)
            {
                ++m_nConsecutiveCTADisplays;
                return true;
            }
        }

        m_nConsecutiveCTADisplays = 0;

        return false;
    }

    /// <summary>
    /// Covers only the three waiting slots; the main slot is not considered.
    /// </summary>
    public bool AllChestSlotsFull()
    {
        if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_1) != Enums.eChestType.NOT_SET &&
                Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_2) != Enums.eChestType.NOT_SET &&
                Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_3) != Enums.eChestType.NOT_SET)
            return true;

        return false;
    }

    /// <summary>
    /// Lets the screen close, unless a chest still wants attention on the first attempt; then the exit buttons wobble instead.
    /// </summary>
    /// <returns>True if the screen may be exited.</returns>
    public bool TryExitScreen()
    {
        if (m_bExitAttempted)
            return true;

        if (!DisplayChestButtonCTA())
            return true;

        m_bExitAttempted = true;

        // Only wobbles whose objects are active in the hierarchy are played.
        for (int i = 0; i < m_ExitWobbleAnimations.Length; i++)
        {
            if (m_ExitWobbleAnimations[i].gameObject.activeInHierarchy)
                m_ExitWobbleAnimations[i].Play();
        }

        return false;
    }

    /// <summary>
    /// Inspector-serialised helper that flies a chest icon from a waiting slot to the main slot,
    /// using curves for position and scale.
    /// </summary>
    [System.Serializable]
    public class cChestSlotAssign
    {
        public RectTransform m_Holder;
        public Image m_Sprite;
        public AnimationCurve m_Scale;
        public AnimationCurve m_Position;

        Vector2 m_TargetPosition;
        Vector2 m_SourcePosition;
        Vector2 m_SourceSize;
        Vector2 m_TargetSize;
        float m_fTimer;

        /// <summary>
        /// Measures both ends of the flight in the holder's own parent space. SetParent keeps world
        /// position by default, so parking the holder at a target's anchor and then returning it to
        /// its parent leaves an anchoredPosition that gives the target's place in that space.
        /// </summary>
        public void PrepareAnimation(Enums.eChestSlot slot)
        {
            m_fTimer = 0f;
            m_Holder.gameObject.SetActive(true);

            Enums.eChestType chestType = Main.SaveDataPlayer.GetChestTypeFromSlot(slot);
            m_Sprite.overrideSprite = Main.MetagameManager.GetChestData(chestType).GetIconSprite();

            Transform transformParent = m_Holder.parent;

            RectTransform targetRectTransform = Main.ChestsScreen.m_MainChestSlot.m_ChestIcon.rectTransform;
            m_Holder.SetParent(targetRectTransform);
            m_Holder.anchoredPosition = Vector2.zero;
            m_TargetSize = targetRectTransform.sizeDelta;
            m_Holder.SetParent(transformParent);
            m_TargetPosition = m_Holder.anchoredPosition;

            // Slot values 1 to 3 map to m_ChestSlots[0] to m_ChestSlots[2].
            int index = (int)slot - 1;
            RectTransform sourceRectTransform = Main.ChestsScreen.m_ChestSlots[index].m_ChestIcon.rectTransform;
            m_Holder.SetParent(sourceRectTransform);
            m_Holder.anchoredPosition = Vector2.zero;
            m_SourceSize = sourceRectTransform.sizeDelta;
            m_Holder.SetParent(transformParent);
            m_SourcePosition = m_Holder.anchoredPosition;

            m_Holder.SetParent(transformParent);
        }

        /// <summary>
        /// The timer advances by twice the frame time, so a flight lasts half a second; at 60
        /// frames per second each step adds about 0.033, which takes about 30 frames. Position
        /// follows the m_Position curve, size changes linearly and scale follows m_Scale.
        /// </summary>
        public void ProcessAnimation()
        {
            if (!m_Holder.gameObject.activeSelf)
                return;

            m_fTimer += Time.deltaTime * 2;

            // Clamping to exactly 1 lets the equality test below end the flight.
            if (m_fTimer > 1)
                m_fTimer = 1;

            m_Holder.anchoredPosition = m_SourcePosition + (m_TargetPosition - m_SourcePosition) * m_Position.Evaluate(m_fTimer);
            m_Holder.sizeDelta = m_SourceSize + (m_TargetSize - m_SourceSize) * m_fTimer;

            float fScale = m_Scale.Evaluate(m_fTimer);
            m_Holder.transform.localScale = new Vector3(fScale, fScale, 1f);

            // Hiding the holder stops further steps, and the full refresh redraws the slots in
            // their post-move state.
            if (m_fTimer == 1)
            {
                m_Holder.gameObject.SetActive(false);
                Main.ChestsScreen.RefreshElements();
            }
        }
    }
}
