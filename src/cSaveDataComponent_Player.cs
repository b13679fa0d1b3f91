using System;
using System.Collections.Generic;
using UnityEngine;
using ElneRex.SaveData;

/// <summary>
/// This class stores the player's profile: currencies, progression, FTUE flags and settings.
/// The setters only change the data; callers save with Main.SaveDataManager.SaveGame() or LocalAndCloudSave().
/// </summary>
[RequireComponent(typeof(cSaveDataManager))]
public class cSaveDataComponent_Player : cSaveDataComponent
{
    #region Enums

    /// <summary>
    /// On/off settings of the player. The values index the saved array, so new entries go before COUNT.
    /// </summary>
    public enum ePlayerSettings
    {
        PLAYER_HAS_PURCHASED,
        PLAYER_HAS_DISBLED_AUDIO,
        PLAYER_HAS_DISBLED_SFX,
        PLAYER_HAS_DISBLED_FPS,
        PLAYER_HAS_ENABLED_REPLAYKIT,
        PLAYER_HAS_ENABLED_PRERENDERED_OCEAN,
        COUNT,
    }

    #endregion

    /// <summary>
    /// Set by the first TryColdStartCloudSave of this run; not part of the save file.
    /// </summary>
    private bool m_bColdStartCloudSaveTried = false;

    #region Unity Functions

    private void Awake()
    {
        Main.SaveDataComponentPlayer = this;
        Main.ClassInitialised(this);
        m_SaveData = new cSaveDataPlayer();
    }

    #endregion

    #region Public Class Functions

    public cSaveDataPlayer GetSaveData()
    {
        return (cSaveDataPlayer)m_SaveData;
    }

    #endregion

    #region Virtual Functions From cSaveDataComponent

    protected override void BeforeSave()
    {

    }

    protected override void BeforeDelete()
    {
        GetSaveData().ResetToDefault();
    }

    public override void AfterLoad()
    {
        GetSaveData().FixSaveData();
    }

    protected override void AfterDelete()
    {

    }

    public override void ObjectToSaveData(object obj)
    {
        m_SaveData = (cSaveDataPlayer)obj;
    }

    #endregion

    #region Save Data Class

    [System.Serializable]
    public class cSaveDataPlayer : cSaveDataComponent.cSaveData
    {
        /// <summary>
        /// Size of the arrays whose enum has no SAVE_DATA_COUNT, with room for new entries.
        /// </summary>
        private const int SAVE_DATA_COUNT = 32;

        /// <summary>
        /// How many recent race results are kept, newest first.
        /// </summary>
        private const int RACE_RESULTS_COUNT = 10;

        /// <summary>
        /// An unowned jetski has this level; owning one starts it at level 0 (shown as level 1).
        /// </summary>
        private const int JETSKI_NOT_OWNED = -1;

        // Currencies and counters
        public int Coins { get; set; }
        public int Gems { get; set; }
        public int UnconfirmedGems { get; set; }
        public int SprayCans { get; set; }
        public int Flags { get; set; }
        public int NumberOfRaces { get; set; }
        public int NumberOfRaceSuccess { get; set; }
        public int FinishesInARow { get; set; }
        public int DNFInARow { get; set; }
        public int RacesSinceNonNormalRaceType { get; set; }
        public int TrackDifficulty { get; set; }
        public int AIJetskiLoadoutOffset { get; set; }
        public int GameTimeSeconds { get; set; }
        public float MainChestSecondsReduction { get; set; }

        // Rotation indexes of the local notifications
        public int LastMainChestWaitingNotificationIndex { get; set; }
        public int LastMainChestEmptyNotificationIndex { get; set; }
        public int LastMainChestUnlockedNotificationIndex { get; set; }
        public int LastFreeChestWaitingNotificationIndex { get; set; }
        public int LastFreeChestUnlockedNotificationIndex { get; set; }
        public int LastDefaultReengagementNotificationIndex { get; set; }

        // Selections
        public Enums.eIsland IslandSelected { get; set; }
        public Enums.eIsland TitleIslandSelected { get; set; }
        public Enums.eIsland RecentDefeatedBoss { get; set; }
        public Enums.eCharacter CharacterEquipped { get; set; }
        public Enums.eCharacter LastUnlockedCharacter { get; set; }
        public bool CharacterSelectCTA { get; set; }
        public Enums.eJetski JetskiEquipped { get; set; }
        public Enums.eRaceTypes NextRaceType { get; set; }

        public string EnteredPlayerName { get; set; }
        public string WhatsNewVersion { get; set; }

        /// <summary>
        /// The race type of the next race: the chosen NextRaceType once race types are unlocked
        /// and enough normal races have passed since the last special one, otherwise NORMAL.
        /// </summary>
        public Enums.eRaceTypes CurrentRaceType
        {
            get
            {
                if (NumberOfRaceSuccess >= Main.TweakablesManager.m_nSuccessfulRacesForRaceTypes &&
                    RacesSinceNonNormalRaceType >= Main.TweakablesManager.m_NormalRacesBeforeRaceType)
                {
                    return NextRaceType;
                }
                return Enums.eRaceTypes.NORMAL;
            }
        }

        /// <summary>
        /// Races played since the save was last handed on by LocalAndCloudSave.
        /// </summary>
        public int NumberOfRacesSinceAcknowledgedCloudSave
        {
            get { return NumberOfRaces - m_NumberOfRacesAtCloudSave; }
        }

        [SerializeField]
        private int m_NumberOfRacesAtCloudSave;

        [SerializeField]
        private bool[] m_FTUEComplete = new bool[SAVE_DATA_COUNT];
        [SerializeField]
        private bool[] m_PlayerSettings = new bool[SAVE_DATA_COUNT];

        // Islands, indexed by Enums.eIsland
        [SerializeField]
        private bool[] m_IslandOwned = new bool[(int)Enums.eIsland.SAVE_DATA_COUNT];
        [SerializeField]
        private bool[] m_IslandUnlockShown = new bool[(int)Enums.eIsland.SAVE_DATA_COUNT];
        [SerializeField]
        private Enums.eIslandUpgrade[] m_IslandHouseUpgrade = new Enums.eIslandUpgrade[(int)Enums.eIsland.SAVE_DATA_COUNT];
        [SerializeField]
        private Enums.eIslandUpgrade[] m_IslandPropsUpgrade = new Enums.eIslandUpgrade[(int)Enums.eIsland.SAVE_DATA_COUNT];
        [SerializeField]
        private bool[] m_BossDefeated = new bool[(int)Enums.eIsland.SAVE_DATA_COUNT];
        [SerializeField]
        private int[] m_LeagueStanding = new int[(int)Enums.eIsland.SAVE_DATA_COUNT];

        // Characters, indexed by Enums.eCharacter
        [SerializeField]
        private bool[] m_CharacterOwned = new bool[(int)Enums.eCharacter.SAVE_DATA_COUNT];

        // Jetskis, indexed by Enums.eJetski; customisation by jetski * eCustomisationType.SAVE_DATA_COUNT + type
        [SerializeField]
        private int[] m_JetskiLevel = new int[(int)Enums.eJetski.SAVE_DATA_COUNT];
        [SerializeField]
        private int[] m_JetskiCards = new int[(int)Enums.eJetski.SAVE_DATA_COUNT];
        [SerializeField]
        private bool[] m_JetskiViewed = new bool[(int)Enums.eJetski.SAVE_DATA_COUNT];
        [SerializeField]
        private int[] m_JetskiCustomisationLevel = new int[(int)Enums.eJetski.SAVE_DATA_COUNT * (int)Enums.eCustomisationType.SAVE_DATA_COUNT];
        [SerializeField]
        private Enums.eCutomisationLevel[] m_JetskiCustomisationEquipped = new Enums.eCutomisationLevel[(int)Enums.eJetski.SAVE_DATA_COUNT * (int)Enums.eCustomisationType.SAVE_DATA_COUNT];

        // Card deck
        [SerializeField]
        private int m_CurrentCardIndex;
        [SerializeField]
        private int m_NewJetskiCardIndex;

        // Chests, slots indexed by Enums.eChestSlot and dates by Enums.eChestTimer
        [SerializeField]
        private Enums.eChestType[] m_ChestSlotType = new Enums.eChestType[(int)Enums.eChestSlot.SAVE_DATA_COUNT];
        [SerializeField]
        private Enums.eIsland[] m_ChestSlotIsland = new Enums.eIsland[(int)Enums.eChestSlot.SAVE_DATA_COUNT];
        [SerializeField]
        private long[] m_ChestDate = new long[SAVE_DATA_COUNT];
        [SerializeField]
        private int m_BronzeChestsLeft;
        [SerializeField]
        private int m_SilverChestsLeft;
        [SerializeField]
        private int m_GoldenChestsLeft;

        // Daily play
        [SerializeField]
        private int m_DailyPlayDay;
        [SerializeField]
        private long m_NextDailyPlayDate;

        // Race types, indexed by Enums.eRaceTypes (NORMAL is never stored)
        [SerializeField]
        private bool[] m_RaceTypeViewed = new bool[(int)Enums.eRaceTypes.SAVE_DATA_COUNT];
        [SerializeField]
        private bool[] m_RaceTypeUsed = new bool[(int)Enums.eRaceTypes.SAVE_DATA_COUNT];
        [SerializeField]
        private int[] m_RaceResults = new int[RACE_RESULTS_COUNT];

        [SerializeField]
        private List<string> m_PacksPurchased = new List<string>();
        [SerializeField]
        private bool m_ShownIntroScene;


        public cSaveDataPlayer()
        {
            ResetToDefault();
        }

        /// <summary>
        /// Sets the state of a first run: the first island, character and jetski owned and selected,
        /// no currency, empty chest slots.
        /// </summary>
        public void ResetToDefault()
        {
            Coins = 0;
            Gems = 0;
            UnconfirmedGems = 0;
            SprayCans = 0;
            Flags = 0;
            NumberOfRaces = 0;
            NumberOfRaceSuccess = 0;
            FinishesInARow = 0;
            DNFInARow = 0;
            RacesSinceNonNormalRaceType = 0;
            TrackDifficulty = 0;
            AIJetskiLoadoutOffset = 0;
            GameTimeSeconds = 0;
            MainChestSecondsReduction = 0.0f;
            m_NumberOfRacesAtCloudSave = 0;

            // -1 so the first notification sent is entry 0
            LastMainChestWaitingNotificationIndex = -1;
            LastMainChestEmptyNotificationIndex = -1;
            LastMainChestUnlockedNotificationIndex = -1;
            LastFreeChestWaitingNotificationIndex = -1;
            LastFreeChestUnlockedNotificationIndex = -1;
            LastDefaultReengagementNotificationIndex = -1;

            IslandSelected = Enums.eIsland.TOM;
            TitleIslandSelected = Enums.eIsland.TOM;
            RecentDefeatedBoss = Enums.eIsland.NONE;
            CharacterEquipped = Enums.eCharacter.TOM;
            LastUnlockedCharacter = Enums.eCharacter.TOM;
            CharacterSelectCTA = false;
            JetskiEquipped = Enums.eJetski.JETSKI_1;
            NextRaceType = Enums.eRaceTypes.NORMAL;

            EnteredPlayerName = string.Empty;
            WhatsNewVersion = string.Empty;

            Array.Clear(m_FTUEComplete, 0, m_FTUEComplete.Length);
            Array.Clear(m_PlayerSettings, 0, m_PlayerSettings.Length);

            for (int i = 0; i < m_IslandOwned.Length; ++i)
            {
                m_IslandOwned[i] = false;
                m_IslandUnlockShown[i] = false;
                m_IslandHouseUpgrade[i] = Enums.eIslandUpgrade.UPGRADE_1;
                m_IslandPropsUpgrade[i] = Enums.eIslandUpgrade.UPGRADE_1;
                m_BossDefeated[i] = false;
                m_LeagueStanding[i] = -1;       // not yet placed in this league
            }
            m_IslandOwned[(int)Enums.eIsland.TOM] = true;
            m_IslandUnlockShown[(int)Enums.eIsland.TOM] = true;

            Array.Clear(m_CharacterOwned, 0, m_CharacterOwned.Length);
            m_CharacterOwned[(int)Enums.eCharacter.TOM] = true;

            for (int i = 0; i < m_JetskiLevel.Length; ++i)
            {
                m_JetskiLevel[i] = JETSKI_NOT_OWNED;
                m_JetskiCards[i] = 0;
                m_JetskiViewed[i] = false;
            }
            m_JetskiLevel[(int)Enums.eJetski.JETSKI_1] = 0;
            m_JetskiViewed[(int)Enums.eJetski.JETSKI_1] = true;
            Array.Clear(m_JetskiCustomisationLevel, 0, m_JetskiCustomisationLevel.Length);
            Array.Clear(m_JetskiCustomisationEquipped, 0, m_JetskiCustomisationEquipped.Length);

            m_CurrentCardIndex = 0;
            m_NewJetskiCardIndex = 0;

            for (int i = 0; i < m_ChestSlotType.Length; ++i)
            {
                m_ChestSlotType[i] = Enums.eChestType.NOT_SET;
                m_ChestSlotIsland[i] = Enums.eIsland.NONE;
            }
            Array.Clear(m_ChestDate, 0, m_ChestDate.Length);   // 0 makes cMetagameManager start the timer
            m_BronzeChestsLeft = 0;
            m_SilverChestsLeft = 0;
            m_GoldenChestsLeft = 0;

            m_DailyPlayDay = 0;
            m_NextDailyPlayDate = 0;

            Array.Clear(m_RaceTypeViewed, 0, m_RaceTypeViewed.Length);
            Array.Clear(m_RaceTypeUsed, 0, m_RaceTypeUsed.Length);
            for (int i = 0; i < m_RaceResults.Length; ++i)
            {
                m_RaceResults[i] = -1;          // no race recorded
            }

            m_PacksPurchased.Clear();
            m_ShownIntroScene = false;
        }

        public void FixSaveData()
        {

        }

        #region FTUE and Settings

        public bool IsFTUETypeComplete(Enums.eFTUETypes type)
        {
            return m_FTUEComplete[(int)type];
        }

        public void SetFTUETypeComplete(Enums.eFTUETypes type, bool complete = true)
        {
            m_FTUEComplete[(int)type] = complete;
        }

        public bool GetPlayerSetting(ePlayerSettings setting)
        {
            return m_PlayerSettings[(int)setting];
        }

        /// <summary>
        /// Sets a setting and saves the game, as the settings screen saves nothing itself.
        /// </summary>
        public void SetPlayerSetting(ePlayerSettings setting, bool value)
        {
            m_PlayerSettings[(int)setting] = value;
            Main.SaveDataManager.SaveGame();
        }

        #endregion

        #region Islands and Characters

        public bool GetIslandOwned(Enums.eIsland island)
        {
            return m_IslandOwned[(int)island];
        }

        public void SetIslandOwned(bool owned, Enums.eIsland island)
        {
            m_IslandOwned[(int)island] = owned;
        }

        public bool GetIslandUnlockShown(Enums.eIsland island)
        {
            return m_IslandUnlockShown[(int)island];
        }

        public void SetIslandUnlockShown(bool shown, Enums.eIsland island)
        {
            m_IslandUnlockShown[(int)island] = shown;
        }

        public Enums.eIslandUpgrade GetIslandHouseUpgradeLevel(Enums.eIsland island)
        {
            return m_IslandHouseUpgrade[(int)island];
        }

        public Enums.eIslandUpgrade GetIslandPropsUpgradeLevel(Enums.eIsland island)
        {
            return m_IslandPropsUpgrade[(int)island];
        }

        public void SetIslandHouseUpgrade(Enums.eIsland island, Enums.eIslandUpgrade level)
        {
            m_IslandHouseUpgrade[(int)island] = level;
        }

        public void SetIslandPropsUpgrade(Enums.eIsland island, Enums.eIslandUpgrade level)
        {
            m_IslandPropsUpgrade[(int)island] = level;
        }

        public bool IsBossDefeated(Enums.eIsland island)
        {
            return m_BossDefeated[(int)island];
        }

        public void SetBossDefeated(Enums.eIsland island, bool defeated)
        {
            m_BossDefeated[(int)island] = defeated;
        }

        /// <summary>
        /// The player's place in the island's league, 1 being first; -1 before the first race there.
        /// </summary>
        public int GetLeagueStanding(Enums.eIsland island)
        {
            return m_LeagueStanding[(int)island];
        }

        public void SetLeagueStanding(Enums.eIsland island, int standing)
        {
            m_LeagueStanding[(int)island] = standing;
        }

        public bool GetCharacterOwned(Enums.eCharacter character)
        {
            return m_CharacterOwned[(int)character];
        }

        /// <summary>
        /// A newly owned character becomes LastUnlockedCharacter and turns on the character select
        /// call to action, which moves the character select screen to it.
        /// </summary>
        public void SetCharacterOwned(bool owned, Enums.eCharacter character)
        {
            if (owned && !m_CharacterOwned[(int)character])
            {
                LastUnlockedCharacter = character;
                CharacterSelectCTA = true;
            }
            m_CharacterOwned[(int)character] = owned;
        }

        #endregion

        #region Jetskis

        public bool IsJetskiOwned(Enums.eJetski jetski)
        {
            return m_JetskiLevel[(int)jetski] != JETSKI_NOT_OWNED;
        }

        /// <summary>
        /// The jetski's level from 0 to cJetskiData.MAX_JETSKI_LEVEL, or -1 when it is not owned.
        /// </summary>
        public int GetJetskiLevel(Enums.eJetski jetski)
        {
            return m_JetskiLevel[(int)jetski];
        }

        public void SetJetskiLevel(Enums.eJetski jetski, int level)
        {
            m_JetskiLevel[(int)jetski] = level;
        }

        /// <summary>
        /// Raises the level by one; on an unowned jetski this unlocks it at level 0.
        /// </summary>
        public void IncreaseJetskiLevel(Enums.eJetski jetski)
        {
            m_JetskiLevel[(int)jetski]++;
        }

        public int GetJetskiCards(Enums.eJetski jetski)
        {
            return m_JetskiCards[(int)jetski];
        }

        public void AddJetskiCard(Enums.eJetski jetski, int amount)
        {
            m_JetskiCards[(int)jetski] += amount;
        }

        public void RemoveJetskiCards(Enums.eJetski jetski, int amount)
        {
            m_JetskiCards[(int)jetski] -= amount;
        }

        public bool GetJetskiViewed(Enums.eJetski jetski)
        {
            return m_JetskiViewed[(int)jetski];
        }

        public void SetJetskiViewed(Enums.eJetski jetski, bool viewed)
        {
            m_JetskiViewed[(int)jetski] = viewed;
        }

        public int GetJestkiCustomisationLevel(Enums.eJetski jetski, Enums.eCustomisationType type)
        {
            return m_JetskiCustomisationLevel[CustomisationIndex(jetski, type)];
        }

        public void SetJetskiCustomisationLevel(Enums.eJetski jetski, Enums.eCustomisationType type, Enums.eCutomisationLevel level)
        {
            m_JetskiCustomisationLevel[CustomisationIndex(jetski, type)] = (int)level;
        }

        public Enums.eCutomisationLevel GetEquippedJestkiCustomisation(Enums.eJetski jetski, Enums.eCustomisationType type)
        {
            return m_JetskiCustomisationEquipped[CustomisationIndex(jetski, type)];
        }

        public void SetEquippedJestkiCustomisation(Enums.eJetski jetski, Enums.eCustomisationType type, Enums.eCutomisationLevel level)
        {
            m_JetskiCustomisationEquipped[CustomisationIndex(jetski, type)] = level;
        }

        private static int CustomisationIndex(Enums.eJetski jetski, Enums.eCustomisationType type)
        {
            return (int)jetski * (int)Enums.eCustomisationType.SAVE_DATA_COUNT + (int)type;
        }

        public int GetCurrentCardIndex()
        {
            return m_CurrentCardIndex;
        }

        public void SetCurrentCardIndex(int index)
        {
            m_CurrentCardIndex = index;
        }

        public int GetNewJetskiCardIndex()
        {
            return m_NewJetskiCardIndex;
        }

        public void SetNewJetskiCardIndex(int index)
        {
            m_NewJetskiCardIndex = index;
        }

        #endregion

        #region Chests

        public Enums.eChestType GetChestTypeFromSlot(Enums.eChestSlot slot)
        {
            return m_ChestSlotType[(int)slot];
        }

        public Enums.eIsland GetChestIslandFromSlot(Enums.eChestSlot slot)
        {
            return m_ChestSlotIsland[(int)slot];
        }

        public void PutChestInSlot(Enums.eChestSlot slot, Enums.eChestType chest, Enums.eIsland island)
        {
            m_ChestSlotType[(int)slot] = chest;
            m_ChestSlotIsland[(int)slot] = island;
        }

        public void RemoveChestFromSlot(Enums.eChestSlot slot)
        {
            m_ChestSlotType[(int)slot] = Enums.eChestType.NOT_SET;
            m_ChestSlotIsland[(int)slot] = Enums.eIsland.NONE;
        }

        /// <summary>
        /// The timer's target date as DateTime.ToBinary(), 0 when never set.
        /// </summary>
        public long GetChestDate(Enums.eChestTimer timer)
        {
            return m_ChestDate[(int)timer];
        }

        public void SetChestDate(Enums.eChestTimer timer, long date)
        {
            m_ChestDate[(int)timer] = date;
        }

        /// <summary>
        /// The bronze, silver and golden chests left in the current chest deck.
        /// </summary>
        public void GetChestCardsLeft(ref int bronze, ref int silver, ref int golden)
        {
            bronze = m_BronzeChestsLeft;
            silver = m_SilverChestsLeft;
            golden = m_GoldenChestsLeft;
        }

        public void SetChestCardsLeft(int bronze, int silver, int golden)
        {
            m_BronzeChestsLeft = bronze;
            m_SilverChestsLeft = silver;
            m_GoldenChestsLeft = golden;
        }

        /// <summary>
        /// Takes one chest of the type out of the deck; types other than bronze, silver and gold are not in it.
        /// </summary>
        public void RemoveChestCard(Enums.eChestType chest)
        {
            if (chest == Enums.eChestType.BRONZE)
            {
                m_BronzeChestsLeft--;
            }
            else if (chest == Enums.eChestType.SILVER)
            {
                m_SilverChestsLeft--;
            }
            else if (chest == Enums.eChestType.GOLD)
            {
                m_GoldenChestsLeft--;
            }
        }

        #endregion

        #region Daily Play

        public int GetDailyPlayDay()
        {
            return m_DailyPlayDay;
        }

        public void SetDailyPlayDay(int day)
        {
            m_DailyPlayDay = day;
        }

        /// <summary>
        /// When the next daily reward is due, as DateTime.ToBinary(); 0 (due at once) before the first.
        /// </summary>
        public long GetNextDailyPlayDate()
        {
            return m_NextDailyPlayDate;
        }

        /// <summary>
        /// The next daily reward is due at the coming midnight, as the daily play screen's timer shows.
        /// </summary>
        public void SetNextDailyPlayDate()
        {
            m_NextDailyPlayDate = DateTime.Today.AddDays(1).ToBinary();
        }

        #endregion

        #region Race Types and Results

        /// <summary>
        /// NORMAL needs no announcement, so it always counts as viewed.
        /// </summary>
        public bool HasRaceTypeBeenViewed(Enums.eRaceTypes raceType)
        {
            if (raceType == Enums.eRaceTypes.NORMAL)
            {
                return true;
            }
            return m_RaceTypeViewed[(int)raceType];
        }

        public void SetRaceTypeBeenViewed(Enums.eRaceTypes raceType)
        {
            if (raceType != Enums.eRaceTypes.NORMAL)
            {
                m_RaceTypeViewed[(int)raceType] = true;
            }
        }

        public void UseRaceType(Enums.eRaceTypes raceType)
        {
            if (raceType != Enums.eRaceTypes.NORMAL)
            {
                m_RaceTypeUsed[(int)raceType] = true;
            }
        }

        /// <summary>
        /// Fills the list with the special race types not used since the last ResetRaceTypesUsed.
        /// </summary>
        public void GetUnusedRaceTypes(ref List<Enums.eRaceTypes> raceTypes)
        {
            raceTypes.Clear();
            for (int i = 0; i < (int)Enums.eRaceTypes.COUNT; ++i)
            {
                if (!m_RaceTypeUsed[i])
                {
                    raceTypes.Add((Enums.eRaceTypes)i);
                }
            }
        }

        public void ResetRaceTypesUsed()
        {
            Array.Clear(m_RaceTypeUsed, 0, m_RaceTypeUsed.Length);
        }

        /// <summary>
        /// The recent finish positions, newest first: 1 to 3 for a place, 0 for a DNF, -1 where no race was recorded.
        /// </summary>
        public int[] GetRaceResults()
        {
            return m_RaceResults;
        }

        public void SetRaceResult(int position)
        {
            Array.Copy(m_RaceResults, 0, m_RaceResults, 1, m_RaceResults.Length - 1);
            m_RaceResults[0] = position;
        }

        #endregion

        #region Purchases and Flags

        public bool HasPackBeenPurchased(string packID)
        {
            return m_PacksPurchased.Contains(packID);
        }

        public void PackHasBeenPurcahsed(string packID)
        {
            if (!m_PacksPurchased.Contains(packID))
            {
                m_PacksPurchased.Add(packID);
            }
        }

        public bool HasShownIntroScene()
        {
            return m_ShownIntroScene;
        }

        public void SetShownIntroScene()
        {
            m_ShownIntroScene = true;
        }

        public bool HasShownWhatsNew(string version)
        {
            return WhatsNewVersion == version;
        }

        #endregion

        #region Saving

        /// <summary>
        /// Applies a cloud save conflict the player has settled (the cloud copy's coins and gems
        /// replace the local ones when the cloud copy was chosen), saves every save file and sends the
        /// coins and gems to the cloud save service.
        /// </summary>
        public void LocalAndCloudSave()
        {
            cCloudSaveDataManager cloudSaveDataManager = Main.CloudSaveDataManager;
            if (cloudSaveDataManager != null && cloudSaveDataManager.IsUserChoiceConfirmed())
            {
                if (cloudSaveDataManager.ShouldUseBackEndData())
                {
                    int cloudCoins;
                    int cloudGems;
                    cloudSaveDataManager.GetCloudData(out cloudCoins, out cloudGems);
                    Coins = cloudCoins;
                    Gems = cloudGems;
                }
                cloudSaveDataManager.UserStateRestored();
            }

            m_NumberOfRacesAtCloudSave = NumberOfRaces;
            Main.SaveDataManager.SaveGame();

            // The cloud copy holds the values the conflict dialog reads back ("cs", "gs"); the
            // answer arrives through the user state monitor (cCloudSaveDataManager.OnResponse).
            if (cloudSaveDataManager != null)
            {
                cloudSaveDataManager.ResponseExpected = true;
                cloudSaveDataManager.PayloadAcknowledged = false;
                string payload = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "cs", Coins }, { "gs", Gems } });
                VALVATOR.restoreStateForApp("YOUR_CLOUD_SAVE_ENDPOINT", "YOUR_CLOUD_SAVE_SECRET", "", payload);
            }
        }

        /// <summary>
        /// The first call of a run hands the save on once through LocalAndCloudSave; later calls do nothing.
        /// </summary>
        public void TryColdStartCloudSave()
        {
            cSaveDataComponent_Player component = Main.SaveDataComponentPlayer;
            if (component.m_bColdStartCloudSaveTried)
            {
                return;
            }
            component.m_bColdStartCloudSaveTried = true;
            LocalAndCloudSave();
        }

        #endregion
    }

    #endregion
}
