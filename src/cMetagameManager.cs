/*
 * Runs the chest-reward loop and applies speed and camera presets. Timers for the MAIN, FREE and
 * RACE chest slots are rebuilt from saved dates in Awake, and Update ticks them. An expired FREE
 * or RACE timer drops a chest into the first empty slot of its pair. Opening a chest is a two-step
 * handshake: SetSlotToOpen or OpenRaceChest records the slot and source, and ChestContentsConsumed
 * later clears that slot, restarts its timer and settles pack or coupon purchases. Chest scene
 * objects are borrowed and returned through two pools built from copies of the chest assets.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class cMetagameManager : MonoBehaviour, IResumeGame
{
    /// <summary>
    /// Copy of the JetskiData asset made in Awake, so UpdateSpeedModeSettings can change its values
    /// without touching the loaded asset.
    /// </summary>
    private cJetskiData         m_JetskiData;
    /// <summary>
    /// Speed presets. Index 0 is the fallback when the chosen index is past the end of the list.
    /// </summary>
    public List<cSpeedMode>     m_SpeedModes = new List<cSpeedMode>();
    /// <summary>
    /// Camera presets. Index 0 is the fallback in the same way as the speed presets.
    /// </summary>
    public List<cCameraMode>    m_CameraModes = new List<cCameraMode>();

    /// <summary>
    /// One timer per eChestTimer value, indexed by the enum cast to int. Awake fills every entry
    /// from saved dates before anything reads them.
    /// </summary>
    private sTimer[]            m_ChestTimers = new sTimer[(int) Enums.eChestTimer.COUNT];
    /// <summary>
    /// Fraction from 0 to 1 set by PrepareGemsAmountModifierForMainChest, so gem payouts can be
    /// scaled when the main chest is opened early.
    /// </summary>
    private float               m_ChestGemsAmountModifier = 0.0f;
    /// <summary>
    /// Carries unscaled seconds below one between frames, so Update can bump the saved play-time
    /// counter by whole seconds.
    /// </summary>
    private float               m_fGameTime = 0.0f;
    /// <summary>
    /// Holds two copies of each chest asset, one per pool pass in Awake. Lookups by type return the
    /// first-pass copy.
    /// </summary>
    private List<cChestData>    m_AllChestData = new List<cChestData>(12);
    /// <summary>
    /// Starts at 1. It rises with the upgrade levels of owned islands and is rebuilt only by
    /// RecalculateScoreMultiplier.
    /// </summary>
    private int                 m_nScoreMultiplier = 1;

    /// <summary>
    /// Slot chosen for opening. It is NOT_AVAILABLE when nothing is pending, and
    /// ChestContentsConsumed resets it to that after use.
    /// </summary>
    private Enums.eChestSlot    m_OpenChestFromSlot = Enums.eChestSlot.NOT_AVAILABLE;
    /// <summary>
    /// Source recorded with the slot. Callers read it through GetChestSource while the opening flow
    /// runs.
    /// </summary>
    private Enums.eChestSource  m_OpenChestFromSource = Enums.eChestSource.BUY;

    /// <summary>
    /// Pool of idle chest objects for the results view. It is filled by the second pass in Awake
    /// and by ReturnChestToPool.
    /// </summary>
    private List<cChestInstance> m_ChestInstancesResults    = new List<cChestInstance>(24);
	/// <summary>
	/// Pool for the celebration screen, filled by the first pass in Awake.
	/// </summary>
	private List<cChestInstance> m_ChestInstancesCelebration = new List<cChestInstance>(24);

    [HideInInspector]
    public cLeagueData	m_LeagueData = null;

    // --------------------------------------------------------------------- //

    private void Awake()
    {
        // Registers itself in the shared Main registry before any other setup, so other components
        // reach the manager through Main.MetagameManager.
        Main.MetagameManager = this;
        Main.ClassInitialised(this);

        // Load the chest timers state
        for (int c = 0; c < (int) Enums.eChestTimer.COUNT; c++)
        {
            // If there's no time set for a given chest timer - assume it's the first application run
            // and we have to set the initial time manually.
            long chestDate = Main.SaveDataPlayer.GetChestDate((Enums.eChestTimer) c);
            // A zero date means nothing was ever saved for this timer. The current time is saved
            // for it, so later runs read a real date instead of zero.
            if (chestDate == 0)
            {
                chestDate = System.DateTime.Now.ToBinary();
                Main.SaveDataPlayer.SetChestDate((Enums.eChestTimer) c, chestDate);
            }
            // Each timer is built from the saved binary DateTime, so time spent offline counts
            // against it.
            m_ChestTimers[c] = new sTimer(chestDate);
        }

        // Load the variant chest objects and check if they exist
        cChestData[] foundChestData = Resources.LoadAll<cChestData>("Chests");

		// Instantiate two of each chest type to use in celebration screen and chest info screen
		for (int chestInstanceIndex = 0; chestInstanceIndex < 2; chestInstanceIndex++)
		{
			// Runs once per asset on each of the two passes, so m_AllChestData ends with every
			// type twice. GetChestData and UpdateChestData iterate over both copies.
			for (int c = 0; c < foundChestData.Length; c++)
			{
				cChestData chestData = Instantiate(foundChestData[c]);       // Should make copies of our SO
				m_AllChestData.Add(chestData);
				 
				// The scene object gets its type from the copied data and is parked under this
				// manager's transform through Reset before it enters a pool.
				cChestInstance chestInstance = Instantiate(chestData.m_ChestObject).GetComponent<cChestInstance>();
				chestInstance.m_Type = chestData.m_Type;
				chestInstance.Reset(this.transform);

				// The first pass feeds the celebration pool and the second feeds the results pool,
				// giving each pool one ready instance per chest type.
				if (chestInstanceIndex == 0) {
					m_ChestInstancesCelebration.Add(chestInstance);
				} else {
					m_ChestInstancesResults.Add(chestInstance);
				}
			}
		}

        // Load the jetska movement stats
        m_JetskiData = Instantiate(Resources.Load<cJetskiData>("JetskiData"));

		// League data
		m_LeagueData = Instantiate(Resources.Load<cLeagueData>("LeagueData"));
		// Init runs on the instantiated copy, not on the asset, so its state is separate from the
		// loaded resource.
		m_LeagueData.Init();

		// Subscribe to resume game event
		RegisterResumeComponent();
	}

    // --------------------------------------------------------------------- //

    private void Start()
    {
        // Start runs after the Awake calls of the scene's active objects, so the save data and
        // UIManager the multiplier uses are already registered in Main.
        RecalculateScoreMultiplier();
    }

    // --------------------------------------------------------------------- //

    public void StabilizeChestSlots()
    {
        // Each successful call fills one empty slot. The loop repeats while the FREE timer stays
        // inactive and a slot is still empty. It stops once both slots hold a chest or the timer
        // becomes active again, which lets chests earned while away pile up at once.
        while (ProcessChestSlotBasedOnTimer(ref m_ChestTimers[(int) Enums.eChestTimer.FREE],
                Enums.eChestSlot.SLOT_FREE_1, Enums.eChestType.FREE)) {}

        // Same catch-up loop for the RACE slot pair and its timer.
        while (ProcessChestSlotBasedOnTimer(ref m_ChestTimers[(int) Enums.eChestTimer.RACE],
                Enums.eChestSlot.SLOT_RACE_1, Enums.eChestType.RACE)) { }

    }

    // --------------------------------------------------------------------- //

    private void Update()
    {
        // A single attempt per frame. When a timer expires during play, at most one chest per pair
        // is placed in that frame.
        ProcessChestSlotBasedOnTimer(ref m_ChestTimers[(int) Enums.eChestTimer.FREE],
                Enums.eChestSlot.SLOT_FREE_1, Enums.eChestType.FREE);

        ProcessChestSlotBasedOnTimer(ref m_ChestTimers[(int) Enums.eChestTimer.RACE],
                Enums.eChestSlot.SLOT_RACE_1, Enums.eChestType.RACE);

        // Unscaled time is used so pause or slow-motion time scales don't change the play-time
        // count.
        m_fGameTime += Time.unscaledDeltaTime;
        // Strictly greater than one second. With 0.4 s frames, the third frame reaches 1.2: one
        // second is counted and 0.2 is carried. A 3.5 s frame counts one second, and the remainder
        // drains one second per later frame.
        if(m_fGameTime > 1.0f)
        {
            m_fGameTime -= 1.0f;
            ++Main.SaveDataPlayer.GameTimeSeconds;
        }
    }

    // --------------------------------------------------------------------- //

    /// <summary>
    /// Will place a chest in a given slot if there is currently not any chest in this slot and in
    /// case if the slot is NOT_SET then only if the main chest slot is available. This method should
    /// be used ONLY for timed chests, the rest should use the TryPlaceChestInSlot method.
    /// </summary>
    /// <returns>True if the chest in question has been properly set up. False otherwise.</returns>
    private bool ProcessChestSlotBasedOnTimer(ref sTimer timer, Enums.eChestSlot slot, Enums.eChestType type)
    {
        // An active timer means the pair is still cooling down, so nothing is placed and false is
        // returned.
        if (!timer.IsActive())
        {
            // Tries the given slot first. Only when it is taken does it try the slot one enum
            // value after it, the second slot of the pair.
            if (Main.SaveDataPlayer.GetChestTypeFromSlot(slot) == Enums.eChestType.NOT_SET)
            {
                // Get a random island from available islands
                Enums.eIsland island = Main.IslandManager.GetRandomUnlockedIsland();
                // Passes true, so each successful placement is saved straight away.
                return TryPlaceChestInSlot(type, island, slot, true);
            }
            else if (Main.SaveDataPlayer.GetChestTypeFromSlot(slot + 1) == Enums.eChestType.NOT_SET)
            {
                // Get a random island from available islands
                Enums.eIsland island = Main.IslandManager.GetRandomUnlockedIsland();
                return TryPlaceChestInSlot(type, island, slot + 1, true);
            }
        }

        // Reached when the timer is running or both slots in the pair are already full.
        return false;
    }

    // --------------------------------------------------------------------- //

    /// <summary>
    /// Will grab the next chest slot available and insert a chest in it.
    /// Player: This method is mostly used to place a free/race chest when player wins a race
    /// </summary>
    /// <returns>True if a chest has been allocated, false if there wasn't any slot available.</returns>
    public bool    TryPlaceChestInAnySlot(Enums.eChestType chest, Enums.eIsland island)
    {
        // Looks only at the slots scanned by GetChestSlotAvailable. It saves every time, but it
        // doesn't touch any timer.
        Enums.eChestSlot slotAvailable = GetChestSlotAvailable();
        if (slotAvailable == Enums.eChestSlot.NOT_AVAILABLE)
        {
            return false;
        }

        // Set the slot on our save data
        Main.SaveDataPlayer.PutChestInSlot(slotAvailable, chest, island);
        // Saves unconditionally, unlike TryPlaceChestInSlot, which saves only when asked.
        Main.SaveDataManager.SaveGame();

        return true;
    }

	// --------------------------------------------------------------------- //

	/// <summary>
	/// Will place a chest in a selected chest slot. When the timer is reset
	/// or the chest gets picked up the slot will NOT be available to anyone until
	/// the source is picked up, the chest opened or overwritten.
	/// </summary>
	/// <returns>True if the chest has been accepted by the required slot.
	/// False if there wasn't any slot available or the method was rejected
	/// by other means (like room unavailable, etc).</returns>
	public bool    TryPlaceChestInSlot(Enums.eChestType chest, Enums.eIsland island, 
                        Enums.eChestSlot slot,
                        bool bSaveGame = false)
    {
        // Guard for callers that pass the result of a failed slot search.
        if (slot == Enums.eChestSlot.NOT_AVAILABLE)
        {
            return false;
        }

        // Check if any slot is available for use
        if (Main.SaveDataPlayer.GetChestTypeFromSlot(slot) != Enums.eChestType.NOT_SET)
        {
            // An occupied slot is never overwritten. The caller gets false and the save data is
            // unchanged.
            return false;
        }

        // Set the slot on our save data
        Main.SaveDataPlayer.PutChestInSlot(slot, chest, island);

        // Worked out before the branch. For the main slot it selects the MAIN timer, and for the
        // other slots it selects the timer ResetChestTimer will advance.
        Enums.eChestTimer timerType = GetTimerForSlot(slot);
		// If this is a main chest, we start the countdown immediately
		if (slot == Enums.eChestSlot.SLOT_MAIN)
        {
            cChestData chestData = GetChestData(chest);
            // The saved date and the live timer both become now plus the chest's open time, so the
            // main countdown survives a restart. Clearing the reduction keeps an earlier chest's
            // speed-up from shortening this one.
            Main.SaveDataPlayer.SetChestDate(timerType, System.DateTime.Now.AddSeconds((double)chestData.m_TimeToOpenInSeconds).ToBinary());

            Main.SaveDataPlayer.MainChestSecondsReduction = 0.0f;
            m_ChestTimers[(int)timerType].SetTimeLeft(chestData.m_TimeToOpenInSeconds);
        }
        else
        {
            // For a paired slot the timer is only advanced by one interval, and only if it isn't
            // already running.
            ResetChestTimer(timerType, false);
        }

        if (bSaveGame)
        {
            // Saving is optional here, so a batch of placements can be saved once by the caller.
            Main.SaveDataManager.SaveGame();
        }

        return true;
    }

    // --------------------------------------------------------------------- //

    /// <summary>
    /// If the timer is already decreasing the reset will be ignored but the save time will be set
    /// </summary>
    private void ResetChestTimer(Enums.eChestTimer timerType, bool fullReset)
    {
        int timerInt = (int) timerType;
        // A running timer is left untouched. Placing a chest in the second slot of a pair
        // therefore doesn't extend the cooldown already under way.
        if (m_ChestTimers[timerInt].IsActive())
        {
            return;
        }

        // Only FREE and RACE have a configured interval. For MAIN this logs an error and yields 0.
        float nextUnlockTime = GetChestOpeningTime(timerType);

        // A full reset restarts the countdown with a whole interval. Otherwise the interval is
        // added through AddSeconds, which is the path used while placing chests during the
        // catch-up loop.
        if (fullReset)
        {
		    m_ChestTimers[timerInt].SetTimeLeft(nextUnlockTime);
        }
        else
        {
		    m_ChestTimers[timerInt].AddSeconds(nextUnlockTime);
        }
		// The new target date is saved as a binary DateTime, so the restored timer in Awake
		// matches the live one.
		Main.SaveDataPlayer.SetChestDate(timerType, m_ChestTimers[timerInt].GetTargetDate().ToBinary());

		// Refreshes the chest screen only while that page is active, so the shown countdown picks
		// up the new target.
		if (Main.UIManager.IsPageActive(cPage.ePage.CHESTS_SCREEN))
		{
			Main.ChestsScreen.RefreshElements();
		}

    }

    // --------------------------------------------------------------------- //

    public float    GetChestTimeLeft(Enums.eChestType type = Enums.eChestType.NOT_SET)
    {
        // With no type given (NOT_SET) or any other type, the main chest is used. Its time left
        // has the saved speed-up subtracted.
        float chestOpeningTimeLeft = 0.0f;

        if (type == Enums.eChestType.FREE)
        {
            chestOpeningTimeLeft = m_ChestTimers[(int)Enums.eChestTimer.FREE].TimeLeftSeconds;
        }
        else if (type == Enums.eChestType.RACE)
        {
            chestOpeningTimeLeft = m_ChestTimers[(int)Enums.eChestTimer.RACE].TimeLeftSeconds;
        }
        else
        {
            // Example: 300 s left on the MAIN timer with a 120 s reduction gives 180. A 400 s
            // reduction gives -100, which is then clamped to 0.
            chestOpeningTimeLeft = m_ChestTimers[(int) Enums.eChestTimer.MAIN].TimeLeftSeconds
                                   - Main.SaveDataPlayer.MainChestSecondsReduction;
        }

        // Clamps to zero, so callers never see a negative countdown once a timer has passed its
        // target.
        if (chestOpeningTimeLeft < 0.0f)
        {
            chestOpeningTimeLeft = 0.0f;
        }

		return chestOpeningTimeLeft;
    }

    // --------------------------------------------------------------------- //

    public float    GetChestTimeToOpen(Enums.eChestType chest)
    {
        // Relies on GetChestData finding the type. A missing type logs an error and then throws on
        // the field access.
        cChestData chestData = GetChestData(chest);
        return chestData.m_TimeToOpenInSeconds;
    }

    // --------------------------------------------------------------------- //

    /// <summary>
    /// Calculates the modifier and stores it in the manager. Used in scenarios where
    /// player opens main chest before the timer runs out and have to recalculate the
    /// given amounts.
    /// </summary>
    public void     PrepareGemsAmountModifierForMainChest(Enums.eChestType chestType)
    {
        // Reads the raw MAIN timer. The saved MainChestSecondsReduction is not applied here,
        // unlike in GetChestTimeLeft.
        float chestOpeningTimeLeft = m_ChestTimers[(int)Enums.eChestTimer.MAIN].TimeLeftSeconds;
        if (chestOpeningTimeLeft < 0.0f)
        {
            chestOpeningTimeLeft = 0.0f;
        }
        // The share of the open time already elapsed. With a 3600 s chest and 900 s left the
        // modifier is 1 - 900/3600 = 0.75. An expired timer gives 1.
        Main.MetagameManager.ChestGemsAmountModifier = 1.0f - (float)(chestOpeningTimeLeft / Main.MetagameManager.GetChestTimeToOpen(chestType));
    }

    // --------------------------------------------------------------------- //

    public bool		IsMainSlotFull()
    {
        return Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN) != Enums.eChestType.NOT_SET;
    }

    // --------------------------------------------------------------------- //

    public bool     IsChestUnlocked()
    {
        // True only when the main slot holds a chest and its countdown has finished.
        return (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN) != Enums.eChestType.NOT_SET)
                && !m_ChestTimers[(int)Enums.eChestTimer.MAIN].IsActive();
    }

    // --------------------------------------------------------------------- //

    private Enums.eChestSlot GetChestSlotAvailable()
    {
        // Walks upward from SLOT_1 and stops after the slot whose enum value is 3, returning the
        // first empty one. Lower slots are therefore always filled first.
        for (Enums.eChestSlot slot = Enums.eChestSlot.SLOT_1; (int) slot <= 3; slot++)
        {
            if (Main.SaveDataPlayer.GetChestTypeFromSlot(slot) == Enums.eChestType.NOT_SET)
            {
                return slot;
            }
        }

        return Enums.eChestSlot.NOT_AVAILABLE;
    }

    // --------------------------------------------------------------------- //

    public cChestData       GetChestData(Enums.eChestType type)
    {
        // Linear search. Each type appears twice in the list, so the copy added on the first Awake
        // pass is the one returned.
        int chestDataCount = m_AllChestData.Count;
        for (int i = 0; i < chestDataCount; i++)
        {
            if (m_AllChestData[i].m_Type == type)
            {
                return m_AllChestData[i];
            }
        }

        // Returns null after logging. Callers in this class read fields straight from the result.
        Debug.LogError("No chest data available for " + type, this);
        return null;
    }

    // --------------------------------------------------------------------- //------

    public void     UpdateChestData()
    {
        // Every copy is updated, including the duplicates, so the data given to either pool stays
        // the same.
        int nNumSupportedChests = m_AllChestData.Count;
        for (int i = 0; i < nNumSupportedChests; i++)
        {
            m_AllChestData[i].UpdateData();
        }
    }

    // --------------------------------------------------------------------- //

    public cJetskiData.cJetskiSetup GetJetskiSetup(Enums.eJetski jetski)
    {
        return m_JetskiData.GetJetskiSetup(jetski);
    }

    // --------------------------------------------------------------------- //

    public cJetskiData      GetJetskiData()
    {
        return m_JetskiData;
    }

    // --------------------------------------------------------------------- //------

    public cJetskiData.sJetskiMovement  GetJetskiMovement(Enums.eAIPlayers player)
    {
        // NOT_SET and AI_3 both stand for the human player, so movement comes from the equipped
        // jetski at its saved level.
        if (player == Enums.eAIPlayers.NOT_SET || player == Enums.eAIPlayers.AI_3)
        {
            Enums.eJetski jetskiEquipped = Main.SaveDataPlayer.JetskiEquipped;
            return m_JetskiData.GetJetskiMovement(jetskiEquipped, Main.SaveDataPlayer.GetJetskiLevel(jetskiEquipped));
        }
        else
        {
            // The showdown flag stays true until the COMPETITIVE_RACING_02 tutorial step is marked
            // complete. It is passed along so the jetski data can choose its showdown movement.
            bool isCareerShowdown = !Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02);
            return m_JetskiData.GetJetskiMovement(Main.MultiplayerManager.GetPlayerData(player).jetski,
                                                  Main.MultiplayerManager.GetPlayerData(player).level,
                                                  isCareerShowdown);
        }
    }

    // --------------------------------------------------------------------- //

    public Enums.eJetskiAbilities   GetPlayerJetskiAbility(Enums.eAIPlayers player)
    {
        // The same human mapping as GetJetskiMovement. Other values read the AI player's jetski
        // from the multiplayer data.
        if (player == Enums.eAIPlayers.NOT_SET || player == Enums.eAIPlayers.AI_3)
        {
            Enums.eJetski jetskiEquipped = Main.SaveDataPlayer.JetskiEquipped;
            return GetJetskiSetup(jetskiEquipped).m_Ability;
        }
        else
        {
            Enums.eJetski aiJetski = Main.MultiplayerManager.GetPlayerData(player).jetski;
            return GetJetskiSetup(aiJetski).m_Ability;
        }

    }

    // --------------------------------------------------------------------- //

    public void ResumeGame()
    {
        // Called through the resume registration made in Awake. It refreshes the chest screen only
        // when that screen's object is active, so timers shown after resuming reflect the time
        // spent away.
        if (Main.ChestsScreen.gameObject.activeInHierarchy)
        {
            Main.ChestsScreen.RefreshElements();
        }
    }
	
    // --------------------------------------------------------------------- //

    private float GetChestOpeningTime(Enums.eChestTimer timerType)
    {
        // Only FREE and RACE have tweakable intervals. Any other timer logs an error and returns
        // 0.
        float chestOpeningTime = 0.0f;

        if (timerType == Enums.eChestTimer.FREE)
        {
            chestOpeningTime = Main.TweakablesManager.m_FreeChestTimerSeconds;
        }
        else if (timerType == Enums.eChestTimer.RACE)
        {
            chestOpeningTime = Main.TweakablesManager.m_RaceChestTimerSeconds;
        }
        else
        {
            Debug.LogError("This method shouldn't be used for chest type " + timerType);
        }

        return chestOpeningTime;
    }

    // --------------------------------------------------------------------- //

    public void RegisterResumeComponent()
    {
        // Called from Awake, so resume events reach ResumeGame for as long as the manager exists.
        Main.TimeManager.RegisterResumeComponent(this);
    }

    // --------------------------------------------------------------------- //

    public bool IsAnyFreeChestAvailable()
    {
        // True if either free slot holds a chest. It checks occupancy only, not timers.
        bool hasSlot1 = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_FREE_1) != Enums.eChestType.NOT_SET;
        bool hasSlot2 = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_FREE_2) != Enums.eChestType.NOT_SET;

        return hasSlot1 || hasSlot2;
    }

    // --------------------------------------------------------------------- //

    public bool IsFreeChestAvailable(Enums.eChestSlot slot)
    {
        // Logs an error and returns false for any slot that isn't one of the two free slots, so a
        // wrong slot reads as "no chest".
        if (slot != Enums.eChestSlot.SLOT_FREE_1 && slot != Enums.eChestSlot.SLOT_FREE_2)
        {
            Debug.LogError("Trying to check if free chest in slot " + slot + " is available!");
            return false;
        }

        return Main.SaveDataPlayer.GetChestTypeFromSlot(slot) != Enums.eChestType.NOT_SET;
    }

    // --------------------------------------------------------------------- //

    public bool IsAnyRaceChestAvailable()
    {
        // Race-slot version of IsAnyFreeChestAvailable.
        bool hasSlot1 = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_RACE_1) != Enums.eChestType.NOT_SET;
        bool hasSlot2 = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_RACE_2) != Enums.eChestType.NOT_SET;

        return hasSlot1 || hasSlot2;
    }

    // --------------------------------------------------------------------- //

    public bool IsRaceChestAvailable(Enums.eChestSlot slot)
    {
        // Logs an error and returns false for slots outside the race pair.
        if (slot != Enums.eChestSlot.SLOT_RACE_1 && slot != Enums.eChestSlot.SLOT_RACE_2)
        {
            Debug.LogError("Trying to check if race chest in slot " + slot + " is available!");
            return false;
        }

        return Main.SaveDataPlayer.GetChestTypeFromSlot(slot) != Enums.eChestType.NOT_SET;
    }

    // --------------------------------------------------------------------- //

    public void RecalculateScoreMultiplier()
    {
        // Rebuilt from scratch each call, so calling it again after an upgrade never counts a
        // level twice.
        m_nScoreMultiplier = 1;
        // Checks island ids 0 through 4. Only owned islands count.
        for (int islandId = 0; islandId < 5; islandId++)
        {
            if (Main.SaveDataPlayer.GetIslandOwned((Enums.eIsland) islandId))
            {
                Enums.eIslandUpgrade houseUpgrade = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel((Enums.eIsland) islandId);
                Enums.eIslandUpgrade propUpgrade = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel((Enums.eIsland) islandId);

                // Example: owned islands with house 2 and props 1, and with house 1 and props 0,
                // give 1 + 3 + 1 = 5.
                m_nScoreMultiplier += (int) houseUpgrade + (int) propUpgrade;
            }
        }

        // The new value is pushed to the UI text straight away, so callers don't need to refresh
        // it themselves.
        Main.UIManager.UpdateText(cTextUpdater.eText.SCORE_MULTIPLIER, m_nScoreMultiplier);
    }

    // --------------------------------------------------------------------- //

    public int GetScoreMultiplier()
    {
        return m_nScoreMultiplier;
    }

    #region Open Chest variables

    /// <summary>
    /// This is used to retrieve amount of gems when opening a main chest.
    /// Because if player opens it before the timer runs out, there'll be
    /// more gems to receive, up to the maximum amount.
    /// </summary>
    public float ChestGemsAmountModifier
    {
        get { return m_ChestGemsAmountModifier; }
        set { m_ChestGemsAmountModifier = value; }
    }

    /// <summary>
    /// First step of opening a chest. The stored slot drives GetChestTypeToOpen,
    /// GetChestIslandToOpen and the cleanup in ChestContentsConsumed.
    /// </summary>
    public void SetSlotToOpen(Enums.eChestSlot type, Enums.eChestSource source)
    {
        m_OpenChestFromSlot = type;
		m_OpenChestFromSource = source;
    }

    public Enums.eChestType   GetChestTypeToOpen()
    {
        // Reads from save data on each call. After ChestContentsConsumed clears the slot, this
        // looks up NOT_AVAILABLE.
        return Main.SaveDataPlayer.GetChestTypeFromSlot(m_OpenChestFromSlot);
    }

    public Enums.eIsland   GetChestIslandToOpen()
    {
        return Main.SaveDataPlayer.GetChestIslandFromSlot(m_OpenChestFromSlot);
    }

    public Enums.eChestSource GetChestSource()
    {
        return m_OpenChestFromSource;
    }

    /// <summary>
    /// Sets the source first, so it is recorded as RACE even when no race chest is found and only
    /// an error is logged.
    /// </summary>
    public void    OpenRaceChest()
    {
        m_OpenChestFromSource = Enums.eChestSource.RACE;

        if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_RACE_1) != Enums.eChestType.NOT_SET)
        {
            // RACE_1 is opened before RACE_2 whenever both hold a chest.
            m_OpenChestFromSlot = Enums.eChestSlot.SLOT_RACE_1;
            Main.UIManager.HidePage(cPage.ePage.CHESTS_SCREEN);
            Main.UIManager.ShowPage(cPage.ePage.CELEBRATION_SCREEN);
        }
        else if (Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_RACE_2) != Enums.eChestType.NOT_SET)
        {
            m_OpenChestFromSlot = Enums.eChestSlot.SLOT_RACE_2;
            Main.UIManager.HidePage(cPage.ePage.CHESTS_SCREEN);
            Main.UIManager.ShowPage(cPage.ePage.CELEBRATION_SCREEN);
        }
        else
        {
            Debug.LogError("trying to open race chest, but it's not available!");
        }
    }

    private bool IsSlotTimed(Enums.eChestSlot slot)
    {
        // Only these four slots have cooldown timers. The main slot's timer is set when a chest is
        // placed, not when one is consumed.
        return slot == Enums.eChestSlot.SLOT_FREE_1 ||
               slot == Enums.eChestSlot.SLOT_FREE_2 ||
               slot == Enums.eChestSlot.SLOT_RACE_1 ||
               slot == Enums.eChestSlot.SLOT_RACE_2;
    }

    /// <summary>
    /// Must follow SetSlotToOpen or OpenRaceChest. It uses the stored slot to reset timers, clear
    /// the slot and settle purchases, and then forgets that slot.
    /// </summary>
    public void ChestContentsConsumed()
    {
        // Reset the timer first
        bool consumePackPurchase = (m_OpenChestFromSlot == Enums.eChestSlot.SLOT_PACK);
        // Both checks are taken before the stored slot is cleared below, because after that the
        // pack and coupon branches could no longer be detected.
        bool consumeCoupon = (m_OpenChestFromSlot == Enums.eChestSlot.SLOT_COUPON);

        if (IsSlotTimed(m_OpenChestFromSlot))
        {
            Enums.eChestTimer timerType = GetTimerForSlot(m_OpenChestFromSlot);
            // Full reset restarts the pair's cooldown, unless the timer is already running and
            // ResetChestTimer ignores it.
            ResetChestTimer(timerType, true);

            if (m_OpenChestFromSlot == Enums.eChestSlot.SLOT_RACE_1
                || m_OpenChestFromSlot == Enums.eChestSlot.SLOT_RACE_2)
            {
                // Opening a race chest sets the saved Flags value back to 0.
                Main.SaveDataPlayer.Flags = 0;
            }
        }

        // Remove the chest from the slot on our save data
        Main.SaveDataPlayer.RemoveChestFromSlot(m_OpenChestFromSlot);
		// Clearing here means a second call without a new SetSlotToOpen acts on NOT_AVAILABLE
		// instead of the chest just opened.
		m_OpenChestFromSlot = Enums.eChestSlot.NOT_AVAILABLE;

        // If the opened chest was from an IAP pack, consume the purchase now
        if (consumePackPurchase)
        {
            // The pack purchase is consumed only after its chest is removed from the slot.
            Main.IAPHelper.ConsumePackPurchase();
        }

        //  If the opened chest was a coupon chest, then consume the queued reward
        if (consumeCoupon)
        {
            // Consumes the first queued coupon reward, matching the coupon chest just opened.
            Main.CouponHelper.ConsumeFirstQueuedReward();
        }

        // Refreshes the chest screen only if it is showing, so the emptied slot and new timer
        // appear there.
        if (Main.UIManager.IsPageActive(cPage.ePage.CHESTS_SCREEN))
        {
            Main.ChestsScreen.RefreshElements();
        }
    }

	public cChestInstance      GetChestFromPool(Enums.eChestType type, bool bChestOpeningScreen)
	{
		cChestInstance chestInstance = null;
		// True selects the celebration pool and false the results pool. Each pool keeps its own
		// instances.
		List<cChestInstance> poolToUse = bChestOpeningScreen ? m_ChestInstancesCelebration : m_ChestInstancesResults;

		int chestCount = poolToUse.Count;
		for (int i = 0; i < chestCount; i++)
		{
			// Takes the first idle instance of the requested type out of the pool, so the same
			// object can't be handed out twice.
			if (poolToUse[i].m_Type == type)
			{
				chestInstance = poolToUse[i];
				poolToUse.RemoveAt(i);
				break;
			}
		}

		// An empty pool for this type doesn't fail. A fresh instance is made from the chest data.
		// Unlike pooled ones, it hasn't been through Reset.
		if (chestInstance == null)
		{
		    cChestData chestData = GetChestData(type);
			chestInstance = Instantiate(chestData.m_ChestObject).GetComponent<cChestInstance>();
			chestInstance.m_Type = type;
		}

		return chestInstance;
	}

	public void      ReturnChestToPool(cChestInstance chestInstance, bool bChestOpeningScreen)
	{
        // A null instance is ignored, so callers may return whatever they hold.
        if (chestInstance == null)
        {
            return;
        }

        // Reset runs before the instance rejoins a pool, so the next GetChestFromPool gets it
        // already parked under this manager.
        chestInstance.Reset(this.transform);

		// Returned instances join the pool named by the flag. Extra instances created on demand
		// make that pool grow.
		if (bChestOpeningScreen) {
			m_ChestInstancesCelebration.Add(chestInstance);
		} else {
			m_ChestInstancesResults.Add(chestInstance);
		}
	}

    /// <summary>
    /// Gets a random chest type based on the weight of each of it.
    /// Amounts left are stored in player data, if a chest couldn't
    /// be granted, then it won't from every source (at least for
    /// a given group count).
    /// </summary>
    public Enums.eChestType GetRandomChest()
    {
        Enums.eChestType chestType = Enums.eChestType.NOT_SET;

        int bronze = 0;
        int silver = 0;
        int golden = 0;
        // The counts act as a deck saved in player data, so draws continue across sessions until
        // every count reaches zero.
        Main.SaveDataPlayer.GetChestCardsLeft(ref bronze, ref silver, ref golden);

        // If our chest "deck" has run out, let's reload it
        if (bronze == 0 && silver == 0 && golden == 0)
        {
            // Refills from the tweakable amounts only once the whole deck is empty, not when just
            // one type runs out.
            bronze = Main.TweakablesManager.m_BronzeChestAmount;
            silver = Main.TweakablesManager.m_SilverChestAmount;
            golden = Main.TweakablesManager.m_GoldenChestAmount;
            Main.SaveDataPlayer.SetChestCardsLeft(bronze, silver, golden);
        }

        // cRandomWeightedValue is used statically. Reset clears weights left by any earlier caller
        // before the three counts are added in bronze, silver, gold order.
        cRandomWeightedValue.Reset();
        cRandomWeightedValue.AddWeighting(bronze);
        cRandomWeightedValue.AddWeighting(silver);
        cRandomWeightedValue.AddWeighting(golden);
        // The result indexes the weights in the order they were added. A type with zero cards left
        // is passed a weight of 0.
        int chestPick = cRandomWeightedValue.GetRandomItem();
        
        if (chestPick == 0)
        {
            chestType = Enums.eChestType.BRONZE;
        }
        else if (chestPick == 1)
        {
            chestType = Enums.eChestType.SILVER;
        }
        else if (chestPick == 2)
        {
            chestType = Enums.eChestType.GOLD;
        }
        
        // The drawn card is removed and saved, so the next draw sees one fewer of that type. If
        // the pick matched none of the three indices, the type passed is NOT_SET.
        Main.SaveDataPlayer.RemoveChestCard(chestType);

        return chestType;
    }

    public Enums.eChestTimer    GetTimerForSlot(Enums.eChestSlot slot)
    {
        // COUNT is the "no timer" result. Slots such as SLOT_1, pack or coupon end up here, and an
        // error is logged.
        Enums.eChestTimer type = Enums.eChestTimer.COUNT;
        if (slot == Enums.eChestSlot.SLOT_MAIN)
        {
            type = Enums.eChestTimer.MAIN;
        }
        else if (slot == Enums.eChestSlot.SLOT_FREE_1 || slot == Enums.eChestSlot.SLOT_FREE_2)
        {
            type = Enums.eChestTimer.FREE;
        }
        else if (slot == Enums.eChestSlot.SLOT_RACE_1 || slot == Enums.eChestSlot.SLOT_RACE_2)
        {
            type = Enums.eChestTimer.RACE;
        }

        if (type == Enums.eChestTimer.COUNT)
        {
            Debug.LogError("Could not get timer for slot: " + slot);
        }

        return type;
    }

	#endregion

    /// <summary>
    /// Applies speed settings while we determine the correct maths.
    /// </summary>
    public void UpdateSpeedModeSettings(int forceIndex = -1)
    {
        // Preset 0 is the default, used whenever the chosen index is past the end of the list.
        cSpeedMode speedMode = m_SpeedModes[0];

        // Tweakables
        int index = Main.TweakablesManager.m_SpeedMode;
        // A super-speed race overrides the tweakable and uses preset 1.
        if(Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SUPER_SPEED)
        {
            index = 1;
        }

        // A non-negative forceIndex beats both the tweakable and the race-type choice.
        if(forceIndex >= 0)
        {
            index = forceIndex;
        }

        // Apply
        if(index < m_SpeedModes.Count)
        {
            speedMode = m_SpeedModes[index];
        }

        // Max speed
        m_JetskiData.m_JetskiMovement_Standard.m_fMaxHorizontalSpeed = speedMode.m_JetskiMovement.m_fMaxHorizontalSpeed;
        // Standard and AI_FTUE movement get the same values, so both sets follow the chosen
        // preset.
        m_JetskiData.m_JetskiMovement_AI_FTUE.m_fMaxHorizontalSpeed = speedMode.m_JetskiMovement.m_fMaxHorizontalSpeed;

        // Start speed
        m_JetskiData.m_JetskiMovement_Standard.m_fMinimumSpeed = speedMode.m_JetskiMovement.m_fMinimumSpeed;
        m_JetskiData.m_JetskiMovement_AI_FTUE.m_fMinimumSpeed = speedMode.m_JetskiMovement.m_fMinimumSpeed;

        // Speed range
        m_JetskiData.m_JetskiMovement_Standard.m_MaximumSpeedRange = speedMode.m_JetskiMovement.m_MaximumSpeedRange;
        m_JetskiData.m_JetskiMovement_AI_FTUE.m_MaximumSpeedRange = speedMode.m_JetskiMovement.m_MaximumSpeedRange;

        // Acceleration
        m_JetskiData.m_JetskiMovement_Standard.m_AccelerationRange = speedMode.m_JetskiMovement.m_AccelerationRange;
        m_JetskiData.m_JetskiMovement_AI_FTUE.m_AccelerationRange = speedMode.m_JetskiMovement.m_AccelerationRange;

        // Steering
        m_JetskiData.m_JetskiMovement_Standard.m_fMaxSteeringSpeedLoss = speedMode.m_JetskiMovement.m_fMaxSteeringSpeedLoss;
        m_JetskiData.m_JetskiMovement_AI_FTUE.m_fMaxSteeringSpeedLoss = speedMode.m_JetskiMovement.m_fMaxSteeringSpeedLoss;

        // Abilities
        m_JetskiData.m_AbilityModifiers.m_Dragster_MaxSteeringSpeedLoss.m_fDefault = speedMode.m_Dragster_MaxSteeringSpeedLoss.m_fDefault;
        m_JetskiData.m_AbilityModifiers.m_Dragster_MaxSteeringSpeedLoss.m_fModifier = speedMode.m_Dragster_MaxSteeringSpeedLoss.m_fModifier;

        m_JetskiData.m_AbilityModifiers.m_Balloon_Multiplier.m_fDefault = speedMode.m_Balloon_Multiplier.m_fDefault;
        m_JetskiData.m_AbilityModifiers.m_Balloon_Multiplier.m_fModifier = speedMode.m_Balloon_Multiplier.m_fModifier;

        // Powerups
        Main.TweakablesManager.m_fSubmarineSpeed = speedMode.m_fSubmarineSpeed;
        // Powerup spacing is written to the race manager as well, so the preset also controls
        // where powerups appear.
        Main.RaceManager.m_nMinimumPowerupStartingUnits = speedMode.m_nMinimumPowerupStartingUnits;
        Main.RaceManager.m_nMaximumPowerupUnitsFromFinish = speedMode.m_nMaximumPowerupUnitsFromFinish;
        Main.RaceManager.m_nMinimumUnitsBetweenPowerups = speedMode.m_nMinimumUnitsBetweenPowerups;
    }

    public void UpdateCameraModeSettings(int forceIndex = -1)
    {
        // Same selection rules as the speed presets: tweakable index, then forceIndex if
        // non-negative, with index 0 as fallback. No race type overrides it.
        cCameraMode cameraMode = m_CameraModes[0];

        // Tweakables
        int index = Main.TweakablesManager.m_CameraMode;
        if (forceIndex >= 0)
        {
            index = forceIndex;
        }

        // Apply
        if (index < m_CameraModes.Count)
        {
            cameraMode = m_CameraModes[index];
        }

        // Every camera setting is copied from the preset, replacing whatever was there before.
        Main.Camera.m_CameraPositionOffset = cameraMode.m_CameraPositionOffset;
        Main.Camera.m_CameraRotationOffset = cameraMode.m_CameraRotationOffset;
        Main.Camera.m_FOV = cameraMode.m_FOV;
        Main.Camera.m_iPhoneX_FOV_InGame = cameraMode.m_iPhoneX_FOV_InGame;
        Main.Camera.m_iPhoneX_FOV_CurvedWorld = cameraMode.m_iPhoneX_FOV_CurvedWorld;
        Main.Camera.m_FinishLineCameraPositionOffset = cameraMode.m_FinishLineCameraPositionOffset;
        Main.Camera.m_FinishLineCameraRotationOffset = cameraMode.m_FinishLineCameraRotationOffset;
        Main.Camera.m_FinishLineTransitionCurve = cameraMode.m_FinishLineTransitionCurve;
        Main.Camera.m_RacingIntro_StartLineAnimation = cameraMode.m_RacingIntro_StartLineAnimation;
        Main.Camera.m_StartLineAnimation = cameraMode.m_StartLineAnimation;
    }
}
