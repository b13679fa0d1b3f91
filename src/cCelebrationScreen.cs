/*
    cCelebrationScreen.cs

    The celebration screen is shown after each chest opening.
    It has three stages of revealing the chest contents to the player. 
    Gold - gems - jetski card.
*/
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using I2.Loc;

public class cCelebrationScreen : MonoBehaviour, IAwake
{
    private const string ANIM_REWARD_IN = "Celebration_In";
    private const string ANIM_REWARD_OUT = "Celebration_Out";

    private const string ANIM_CHEST_SHOW_REWARD = "Chest_Cards";
    private const string ANIM_CHEST_OPEN = "Chest_Open";
    private const string ANIM_CHEST_PFX = "PFX_On";
    private const string ANIM_JETSKI_IDLE = "Jetski_Idle_TitleScreen";

    //progress bar
    private const float PROGRESS_BAR_MIN_WIDTH = 60f;
    private const float PROGRESS_BAR_MAX_WIDTH = 506f;

    [System.Serializable]
    public class cPopup
    {
        public GameObject m_PopupHolder;
        
        public Enums.eChestReward m_RewardType;

        public TMPro.TextMeshProUGUI m_OverallAmountText;
        public TMPro.TextMeshProUGUI m_AwardedAmountText;

        public int m_Amount;

        public cPopup() { }
    }

    private enum eState
    {
        TAP_TO_OPEN,    // wait for input 
        CHEST_OPENING,  // chest animation playing, waiting for the animation complete callback
        READY_TO_SHOW_REWARDS,    // chest animation complete, rewards can be shown

        // popups in correct order without ready to shows
        SHOW_GOLD,
        SHOW_GEMS,
        SHOW_JETSKI,

        FINISHED
    }

    private struct sJetskiCard
    {
        public Enums.eJetski type;
        public bool isNew;
        public int amount;
    }

    [Header("Reset component to assing values automatically")]
    public Animation m_Animation;
    public cPopup m_GoldPopup = new cPopup();
    public cPopup m_GemPopup = new cPopup();
    public Transform m_ChestHolder;    // A set of chest objects that can be enabled/disabled to show different chest prefabs in the same position

    public cCelebrationJetskiOffset m_JetskiDuplicateOffset;

    [Header("Jetski Popup")]
    public GameObject m_JetskiPopupHolder; // holds the panels for explaining the jetskis
    public GameObject m_NewJetskiHolder; // holds the panels for explaining the jetskis

    public Animator m_NewJetskiHolderAnimator;

    public TMPro.TextMeshProUGUI[] m_JetskiNameText; // where we put the name of the character on the different panels
    public Transform m_JetskiPrefabHolderDuplicate; // the duplicate jetski explanation panel
    public Transform m_JetskiPrefabHolderNew; // the first jetski explanation panel
    public TMPro.TextMeshProUGUI m_JetskiLevelText; // where we put the level of the jetski on different explanation windows
    public TMPro.TextMeshProUGUI m_JetskiProgressText; // note how many cards there are in the progress bar
    public cProgressBar m_JetskiGreenProgressBar; // note how many cards there are in the progress bar
    public cProgressBar m_JetskiProgressBar; // a progress bar that wraps around the curves for an upgrade available bar
    public TMPro.TextMeshProUGUI m_CardsAmountText; // how many cards in total
    public GameObject m_JetskiUpgradeAvaialbleText; // indicates if you have enough cards to upgrade
    public GameObject m_JetskiUpgradeAvailableIcon; // indicates if you have enough cards to upgrade
    public GameObject m_NewJetskiCommonText; // indicates that the rarity is common
    public GameObject m_NewJetskiRareText; // indicates that the rarity is rare
    public GameObject m_NewJetskiEpicText; // indicates that the rarity is epic
    public cNormalisedImage m_StarImage; // the stars for decoration in the progress
    public GameObject m_JetskiCommonFrame; // indicates that the rarity is common
    public GameObject m_JetskiRareFrame; // indicates that the rarity is rare
    public GameObject m_JetskiEpicFrame; // indicates that the rarity is epic

    private eState m_State = eState.TAP_TO_OPEN;
    private eState m_TargetState = eState.TAP_TO_OPEN;

    private bool m_bShowGoldPopup = true;    // no gold, don't show
    private bool m_bShowGemsPopup = true;
    private bool m_CardIncoming;

    // can be referenced from title screen when player elects not to open chest.
    public bool m_ChestOpenedThisSession;   // false first time we open this session
    public bool m_NonFTUEChestOpened;   // false if we have opened a before-level or after-level chest

    private cJetski m_JetskiInstance;

    private cChestInstance m_ChestInstance;

    private Dictionary<Enums.eChestSource, string> m_ChestSourceToString = new Dictionary<Enums.eChestSource, string>()
    {
        { Enums.eChestSource.NOT_SET, "not set" },
        { Enums.eChestSource.BUY, "buy" },
        { Enums.eChestSource.SKIP, "buy" },    // eChestSource.SKIP only for debug, no event for this.
        { Enums.eChestSource.FREE, "free" },
        { Enums.eChestSource.RACE, "race" },
        { Enums.eChestSource.TIMEOUT, "timeout" },
    };

    private List<sJetskiCard> m_JetskiCardsAwarded = new List<sJetskiCard>(8);  // for this chest
    private List<Enums.eJetski> m_JetskiVariations = new List<Enums.eJetski>(8);   // determines the number of jetski cards awarded (number of variations)
    private List<Enums.eJetski> m_JetskiCardsDrawn = new List<Enums.eJetski>(16); // list of drawn cards (caps at max number of jetskis available so variations cant exceed that)
    private HashSet<Enums.eJetski> m_ForbiddenJetski = new HashSet<Enums.eJetski>();

    private int m_CardsForMaxJetskiLevel;
    public cUIFinger m_Pointer;
    private List<Enums.eJetski> m_PotentialRewards = new List<Enums.eJetski>(8);

    public void OnAwake()
    {
        // set the singleton..
        Main.CelebrationScreen = this;
        Main.ClassInitialised(this);

        m_JetskiProgressBar.Initialise(PROGRESS_BAR_MIN_WIDTH, PROGRESS_BAR_MAX_WIDTH);
        m_JetskiGreenProgressBar.Initialise(PROGRESS_BAR_MIN_WIDTH, PROGRESS_BAR_MAX_WIDTH);
    }

    private void OnEnable()
    {
        OpenChest();
    }

    public void OpenChest()
    {
        // When the object was inactive OnEnable fires during activation with this false, so
        // rewards and save data still update but UI, chest instance and state are left alone; the
        // call from an already-active screen sets up the display.
        var wasActive = gameObject.activeInHierarchy;

        // The first countdown to a new jetski is seeded once per install, random from 4 up to but
        // not including the cycle length, and guarded by a PlayerPrefs flag.
        if (!PlayerPrefs.HasKey("prefs_key_new_jetski_index"))
        {
            int maxCardsPerJetski = GetNumberOfCardsForNewJetski();
            Main.SaveDataPlayer.SetNewJetskiCardIndex(UnityEngine.Random.Range(4, maxCardsPerJetski));

            PlayerPrefs.SetInt("prefs_key_new_jetski_index", 1);
            PlayerPrefs.Save();
        }

        // Total cards from nothing to level 7: one for the first level plus each step cost for
        // levels 0..6. Computed once and reused by ReachedMaxCardsLimit.
        if ( m_CardsForMaxJetskiLevel == 0 )
        {
            // 0 at start, cache it it's avaialble now
            // first level is available for 1 card, add 1 card for that
            m_CardsForMaxJetskiLevel = 1;
            for( int eJetskiLevel=0; eJetskiLevel<7; eJetskiLevel++ )
            {
                m_CardsForMaxJetskiLevel += Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(eJetskiLevel);
            }
        }

        // start state transition only if the celebration screen is already active
        var firstFTUEChest = false;

        if (wasActive)
        {
            // it's been revealed so we can now store if it's the first FTUE chest..
            if (Main.ChestsScreen.HasActiveFTUE())
            {
                Main.UIManager.TryGetPage(cPage.ePage.CHESTS_SCREEN).SetButtonsInteractable(true);
                if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST))
                {
                    firstFTUEChest = true;
                    Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.CHEST, true);
                }
            }
            else
            {
                m_NonFTUEChestOpened = true;
            }

            m_State = eState.TAP_TO_OPEN;
            m_TargetState = eState.TAP_TO_OPEN;
            m_ChestOpenedThisSession = true;
        }

        Enums.eChestSource source = Main.MetagameManager.GetChestSource();
        Enums.eChestType type = Main.MetagameManager.GetChestTypeToOpen();
        cChestData chestData = Main.MetagameManager.GetChestData(type);

        // The previous chest instance goes back to the pool before a fresh one is taken, so each
        // opening holds exactly one.
        if (wasActive)
        {
            Main.MetagameManager.ReturnChestToPool(m_ChestInstance, true);
            m_ChestInstance = Main.MetagameManager.GetChestFromPool(chestData.m_Type, bChestOpeningScreen: true);
            m_ChestInstance.Reset(parent: m_ChestHolder, isSelected: true, isUI: true);
        }
        
        int rewardGold = chestData.GetRandomCoinsReward();
        if (wasActive)
        {
            m_GoldPopup.m_Amount = rewardGold;
            // The total shown is computed before the coins are added to the save below; reversing
            // the order would count the reward twice.
            cGlobalData.SetFormattedNumber(m_GoldPopup.m_OverallAmountText, rewardGold + Main.SaveDataPlayer.Coins);
            cGlobalData.SetFormattedNumber(m_GoldPopup.m_AwardedAmountText, rewardGold);
        }

        // Coins are saved whether or not the screen is active, so the reward is granted even if
        // nothing is displayed.
        Main.SaveDataPlayer.Coins += rewardGold;

        m_GemPopup.m_Amount = chestData.GetRandomGemsReward();

        m_JetskiCardsAwarded.Clear();
        m_JetskiVariations.Clear();
        m_JetskiCardsDrawn.Clear();

        var cardsForChest = chestData.GetNumberOfCards();
        // ...but daily play is special
        // The player must get variations of a jetski in the Draft Deck (not acquired), on lower tiers
        // once the player has acquired all of the Draft Deck chests, they should all alow the player to upgrade jetskis one at a time on lower tiers.
        if (type == Enums.eChestType.DAILY_PLAY)
        {
            List<Enums.eJetski> draftDeckFreeJetski = new List<Enums.eJetski>();

            // make sure the player hasn't got all of the jetskis
            bool canAwardDraftJetskiLevelUp = false;
            // 27 is the jetski count used in every loop here; a deck drop rate below zero keeps a
            // jetski out of the daily draft pool.
            for (int i = 0; i < 27; i++)
            {
                if (!Main.SaveDataPlayer.IsJetskiOwned((Enums.eJetski)i))
                {
                    var dropRate = Main.MetagameManager.GetJetskiData().GetJetskiSetup((Enums.eJetski)i).m_DropRateDeck;
                    if (dropRate >= 0)
                    {
                        draftDeckFreeJetski.Add((Enums.eJetski)i);
                    }
                }
                else
                {
                    if (!canAwardDraftJetskiLevelUp && Main.SaveDataPlayer.GetJetskiLevel((Enums.eJetski)i) < 7)
                    {
                        canAwardDraftJetskiLevelUp = true;
                    }
                }
            }

            // Daily play grants one unowned draft jetski, or the tweakable duplicate card count
            // when all draft jetskis are owned but some owned one is under level 7, or only the
            // tweakable gems when neither.
            if (draftDeckFreeJetski.Count > 0)
            {
                var iRandomJetski = UnityEngine.Random.Range(0, draftDeckFreeJetski.Count);
                var jetskiCardScored = draftDeckFreeJetski[iRandomJetski];
                m_JetskiCardsDrawn.Add(jetskiCardScored);
                m_JetskiVariations.Add(jetskiCardScored);
                cardsForChest--;
            }
            else if (canAwardDraftJetskiLevelUp)
            {
                cardsForChest = Main.TweakablesManager.m_DailyPlayDay7DuplicateCards;
            }
            else
            {
                m_GemPopup.m_Amount = Main.TweakablesManager.m_DailyPlayDay7Gems;
            }
        }
        else if (type == Enums.eChestType.JETSKI_PACK || type == Enums.eChestType.COUPON)
        {
            var jetskiCardsScored = chestData.GetJetskiCards();
            for (int i = 0; i < jetskiCardsScored.Count; i++)
            {
                var jetskiCardScored = jetskiCardsScored[i];

                m_JetskiCardsDrawn.Add(jetskiCardScored);
                if (!m_JetskiVariations.Contains(jetskiCardScored))
                {
                    m_JetskiVariations.Add(jetskiCardScored);
                }
            }
            
            // Pack and coupon chests award exactly their listed cards, so no random draws follow
            // except the island and FTUE extras below.
            cardsForChest = 0;
        }

        if (wasActive)
        {
            //only applies multiplier if chest is opened from skip ad or timeout (not FTUE chests)
            if (source == Enums.eChestSource.SKIP || source == Enums.eChestSource.TIMEOUT)
            {
                if (firstFTUEChest == false)
                {
                    // The multiplied result is truncated to an int, e.g. 15 gems times 1.5 gives
                    // 22.
                    m_GemPopup.m_Amount = (int)((m_GemPopup.m_Amount) * Main.MetagameManager.ChestGemsAmountModifier);
                }
            }

            cGlobalData.SetFormattedNumber(m_GemPopup.m_OverallAmountText, m_GemPopup.m_Amount + Main.SaveDataPlayer.Gems);
            cGlobalData.SetFormattedNumber(m_GemPopup.m_AwardedAmountText, m_GemPopup.m_Amount);

            // A hidden popup is skipped by GoToNextReward; ChestAnimationComplete skips on its own
            // amounts checks.
            m_bShowGoldPopup = (!(m_GoldPopup.m_Amount == 0)); // dont display gems if the amount is zero. dont say "+0 gems!"
            m_bShowGemsPopup = (!(m_GemPopup.m_Amount == 0));
        }

        Main.SaveDataPlayer.Gems += m_GemPopup.m_Amount;

        // Events are sent after saving so the balance reported includes this reward.
        SendChestRewardEvent("coins", m_ChestSourceToString[source], rewardGold, Main.SaveDataPlayer.Coins);
        SendChestRewardEvent("gems", m_ChestSourceToString[source], m_GemPopup.m_Amount, Main.SaveDataPlayer.Gems);


        // jetski slide in on top of title screen, shouldn't be there now
        if (wasActive)
        {
            if ( m_JetskiInstance != null )
            {
                ReleaseJetskiInstance();
            }
        }

        if (type == Enums.eChestType.WOODEN || type == Enums.eChestType.SILVER ||
            type == Enums.eChestType.GOLD || type == Enums.eChestType.PLATINUM)
        {
            var unownedIslands = 0;
            // Index 0 is skipped; the loop counts owned islands among 1..4, despite the variable
            // name, and each adds the tweakable extra cards.
            for (int i = 0; i < 5; i++)
            {
                var island = (Enums.eIsland)i;
                if (i == 0)
                {
                    continue;
                }
                if (Main.SaveDataPlayer.GetIslandOwned(island))
                {
                    unownedIslands += 1;
                }
            }
            cardsForChest += unownedIslands * Main.TweakablesManager.m_AdditionalCardsPerIsland;
        }

        bool firstChestAfterFTUEComplete = !Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.WIN_NEW_JETSKI) &&
            Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.UPGRADE_JETSKI);
        // Always false here, so only the first branch below runs and JETSKI_5 is always given.
        bool firstOutractedPlayerChestJetskiChosen = false;
        if (firstChestAfterFTUEComplete)
        {
            if (!firstOutractedPlayerChestJetskiChosen)
            {
                m_JetskiVariations.Add(Enums.eJetski.JETSKI_5);
                m_JetskiCardsDrawn.Add(Enums.eJetski.JETSKI_5);
                firstOutractedPlayerChestJetskiChosen = true;
                cardsForChest--;
            }
            else
            {
                // add another starter jetski to incentivise them to level that one up next
                Enums.eJetski jetskiTypeOfSecondFTUETuneUp = UnityEngine.Random.value < 0.5f ? Enums.eJetski.JETSKI_1 : Enums.eJetski.JETSKI_4;
                m_JetskiCardsDrawn.Add(jetskiTypeOfSecondFTUETuneUp);
                m_JetskiVariations.Add(jetskiTypeOfSecondFTUETuneUp);
                cardsForChest--;
            }
        }
        

        // Forbidden jetskis are the owned, not fully upgradable ones whose point value at their
        // potential level equals the highest such value, so draws avoid feeding the strongest.
        m_ForbiddenJetski.Clear();
        // Draw jetski cards that won't backfire if we discount owning the highest levelled one..

        // Get total owned characters first so we can see if any are max level
        var nOwnedJetski = 0;
        var nMaxLevel = 0;
        var nMaxLevelOwnedJetski = 0;
        for (int i = 0; i < 27; i++)
        {
            var jetskiType = (Enums.eJetski)i;
            if (Main.SaveDataPlayer.IsJetskiOwned(jetskiType))
            {
                var jetskiLevelCap = GetPotentialJetskiLevel(jetskiType);
                if (jetskiLevelCap < 7)
                {
                    var iMaxLevelJetski = Main.MetagameManager.GetJetskiData().GetJetskiSetup(jetskiType).m_PointValue[jetskiLevelCap];
                    if (iMaxLevelJetski > nMaxLevel)
                    {
                        nMaxLevel = iMaxLevelJetski;
                    }
                    nMaxLevelOwnedJetski += 1;
                }
            }
            else
            {
                // Counts unowned jetskis despite its name.
                nOwnedJetski += 1;
            }
        }
        
        // Add maximum level jetski..
        for (int i = 0; i < 27; i++)
        {
            var jetskiType = (Enums.eJetski)i;
            if (!Main.SaveDataPlayer.IsJetskiOwned(jetskiType))
            {
                continue;
            }
            var potentialLevel = GetPotentialJetskiLevel(jetskiType);

            if (potentialLevel == 7)
            {
                continue;
            }

            var thisJetskisPowerLevel = Main.MetagameManager.GetJetskiData().GetJetskiSetup(jetskiType).m_PointValue[potentialLevel];
            if (thisJetskisPowerLevel == nMaxLevel)
            {
                m_ForbiddenJetski.Add(jetskiType);
            }
        }
        // The restriction is dropped when it would leave nothing or too little: only one
        // candidate, all candidates forbidden, more than two tied, or no unowned jetskis with
        // fewer than three candidates.
        if (nMaxLevelOwnedJetski == 1 || m_ForbiddenJetski.Count == nMaxLevelOwnedJetski || m_ForbiddenJetski.Count > 2 || (nOwnedJetski == 0 && nMaxLevelOwnedJetski < 3))
        {
            m_ForbiddenJetski.Clear();
        }
        
        DrawJetskiCards(cardsForChest);
        // repeated - determine the variations of jetski and how many of each we have gotten
        while (m_JetskiCardsDrawn.Count > 0)
        {
            int l = m_JetskiCardsDrawn.Count - 1;
            var jetskiCardScored = m_JetskiCardsDrawn[l];
            m_JetskiCardsDrawn.RemoveAt(l);

            if (jetskiCardScored != Enums.eJetski.NOT_SET)
            {
                // get count of owned jetskis and their rarity.
                var wasNew = !Main.SaveDataPlayer.IsJetskiOwned(jetskiCardScored);
                if (wasActive)
                {
                    // find the jetski card in the rewards and add one to the amount
                    bool bJetskiAlreadyAwarded = false;
                    var nJetskiCardsAwarded = m_JetskiCardsAwarded.Count;
                    for (int i2 = 0; i2 < nJetskiCardsAwarded; i2++)
                    {
                        if (m_JetskiCardsAwarded[i2].type == jetskiCardScored)
                        {
                            var cardStruct = m_JetskiCardsAwarded[i2];
                            cardStruct.amount += 1;
                            m_JetskiCardsAwarded[i2] = cardStruct;
                            bJetskiAlreadyAwarded = true;
                            break;
                        }
                    }

                    if (bJetskiAlreadyAwarded == false)
                    {
                        var newJetskiCard = new sJetskiCard();
                        newJetskiCard.amount = 1;
                        newJetskiCard.type = jetskiCardScored;
                        newJetskiCard.isNew = wasNew;
                        m_JetskiCardsAwarded.Add(newJetskiCard);
                    }
                }

                // A first card unlocks the jetski through a level increase instead of adding a
                // card; later copies of the same jetski in this chest then count as owned
                // duplicates.
                if (wasNew)
                {
                    Main.SaveDataPlayer.IncreaseJetskiLevel(jetskiCardScored);

                    VALVATOR.addEvent("card-unlocked", "cards", jetskiCardScored.ToString(), type.ToString());
                }
                // or existing
                else
                {
                    Main.SaveDataPlayer.AddJetskiCard(jetskiCardScored, 1);

                    int cardAmount = Main.SaveDataPlayer.GetJetskiCards(jetskiCardScored);
                    Enums.eJetski jetski = jetskiCardScored;
                    int jetskiLevelCurrent = Main.SaveDataPlayer.GetJetskiLevel(jetski);
                    int cardsRequiredToLevelUp = Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(jetskiLevelCurrent);

                    VALVATOR.addEvent("card-received", "cards", jetskiCardScored.ToString(), null, cardAmount, cardsRequiredToLevelUp, jetskiLevelCurrent.ToString());
                }
            }
        }
        
        if (firstChestAfterFTUEComplete)
        {
            Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.WIN_NEW_JETSKI, true);
        }

        if (wasActive)
        {
            ActivatePopupsBasedOnState();
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.CHEST_FALL, allowDuplicates: true);

            m_Pointer.m_fEnableTime = 5.0f;
            m_Pointer.transform.gameObject.SetActive(true);

            m_NewJetskiHolder.SetActive(false);
        }

        // Called last so the chest source and type read above are still valid.
        Main.MetagameManager.ChestContentsConsumed();

    }

    // Optional chest granular control
    private void RemoveForbiddenJetski()
    {
        if (m_ForbiddenJetski.Count > 0)
        {
            int iJetski = 0;
            while (iJetski < m_PotentialRewards.Count)
            {
                if (m_ForbiddenJetski.Contains(m_PotentialRewards[iJetski]))
                {
                    m_PotentialRewards.RemoveAt(iJetski);
                }
                else
                {
                    iJetski++;
                }
            }
        }
    }

    private void SendChestRewardEvent(string currency, string source, int currencyChange, int currencyBalance)
    {
        VALVATOR.addEvent(
            "chest",
            "gc",
            currency,
            source, 
            currencyChange,
            currencyBalance
            );
    }

    private void Update()
    {
        if (Main.UIManager.IsTransitioning() || Main.GameManager.IsTransitioning())
        {
            return;
        }

        if ( m_State == eState.TAP_TO_OPEN && InputDetected() )
        {
            m_ChestInstance.m_Animator.SetTrigger(ANIM_CHEST_OPEN);
            m_ChestInstance.m_Animator.SetTrigger(ANIM_CHEST_PFX);
            m_State = eState.CHEST_OPENING;

            Main.AudioManager.TryPlaySound(cAudioManager.eSound.CHEST_OPEN, allowDuplicates: true);

            m_Pointer.transform.gameObject.SetActive(false);
            // Remove the Fish
            m_ChestInstance.m_FishFlock.FishAway();
        }   
        
        if ( m_State == eState.TAP_TO_OPEN || m_State == eState.CHEST_OPENING )
        {
            // Waiting for input or the chest animation to complete...
            return;
        }

        if ( m_State == eState.FINISHED )
        {
            bool bCloseCelebrationScreen = true;

            // The chests screen is reopened when the main slot holds a chest with time left or the
            // chests screen asks for its button call to action; otherwise the title screen
            // transition closes this page itself.
            bool displayChestButtonCTA = Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN) != Enums.eChestType.NOT_SET && Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.NOT_SET) > 0;

            Main.ScreenEventHelper.LastButton = null;

            if (Main.GameManager.m_State == cGameManager.eState.CHESTS_SCREEN)
            {
                if (Main.ChestsScreen.DisplayChestButtonCTA() || displayChestButtonCTA)
                {
                    Main.GameManager.StartState(cGameManager.eState.CHESTS_SCREEN);
                }
                else
                {
                    Main.GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
                    bCloseCelebrationScreen = false;
                }
            }
            else if (m_ChestInstance.m_Type == Enums.eChestType.DAILY_PLAY)
            {
                Main.GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
                bCloseCelebrationScreen = false;
            }
            // we only transition to title screen if we were in level complete (post race) or on a pack/coupon chest.
            else if (Main.GameManager.m_State == cGameManager.eState.LEVEL_COMPLETE || // Post Race
                        m_ChestInstance.m_Type == Enums.eChestType.JETSKI_PACK ||
                        m_ChestInstance.m_Type == Enums.eChestType.COUPON)
            {
                Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
            }
            else if (Main.GameManager.m_State == cGameManager.eState.TITLE_SCREEN)
            {
                Main.UIManager.ShowPage(cPage.ePage.SHOP_SCREEN);
            }
            else if (Main.GameManager.m_State == cGameManager.eState.BUILD_SCREEN)
            {
                Main.UIManager.ShowPage(cPage.ePage.SHOP_SCREEN);
            }
            else if (Main.GameManager.m_State == cGameManager.eState.CHARACTER_SELECT_DISPLAY)
            {
                Main.UIManager.ShowPage(cPage.ePage.SHOP_SCREEN);
            }
            else if ( Main.GameManager.m_State == cGameManager.eState.JETSKI_SELECT )
            {
                Main.UIManager.ShowPage(cPage.ePage.SHOP_SCREEN);
            }
            else
            {
                Debug.LogError("Transition not implemented -> closing clebration screen and going nowhere (forcing title screen) -> " + Main.GameManager.m_State);
            }

            if (bCloseCelebrationScreen)
            {
                Main.UIManager.HidePage(cPage.ePage.CELEBRATION_SCREEN);
            }
        }
        else
        {
            if (m_State != m_TargetState)
            {
                // Skip the animation with a tap or animation playback completes
                if (m_Animation.isPlaying == false || m_CardIncoming == false && InputDetected())
                {
                    m_State = m_TargetState;
                    if (m_State != eState.FINISHED)
                    {
                        m_Animation.Play(ANIM_REWARD_IN);

                        Main.AudioManager.TryPlaySound(cAudioManager.eSound.CARD_IN, allowDuplicates: true);

                        m_CardIncoming = true;
                        m_ChestInstance.m_Animator.SetTrigger(ANIM_CHEST_SHOW_REWARD);
                    }
                    ActivatePopupsBasedOnState();
                }
            }
            else
            {
                if (InputDetected())
                {
                    GoToNextReward();
                    m_Animation.Play(ANIM_REWARD_OUT);

                    Main.AudioManager.TryPlaySound(cAudioManager.eSound.CARD_OUT, allowDuplicates: true);
                    m_CardIncoming = false;
                    // Remove the Fish as the card is removed as well
                    m_ChestInstance.m_FishFlock.FishAway();
                }
            }
        }
    }

    /// <summary>
    /// Cards needed for the next new jetski: the group entry for the highest deck index among owned
    /// jetskis if an unowned one shares it, else the next index, clamped to the list end; the
    /// tweakable default is used only when the list is empty.
    /// </summary>
    private int GetNumberOfCardsForNewJetski()
    {
        cJetskiData jetskiData = Main.MetagameManager.GetJetskiData();
        int nextJetskiDrawRateIndex = -1;
        int dailyIndex = 0;
        for (int i = 0; i < 27; i++)
        {
            // highest drop rate deck index among owned jetskis
            if (Main.SaveDataPlayer.IsJetskiOwned((Enums.eJetski)i))
            {
                int jetskiDraft = jetskiData.GetJetskiSetup((Enums.eJetski)i).m_DropRateDeck;
                if (jetskiDraft > dailyIndex)
                {
                    dailyIndex = jetskiDraft;
                    continue;
                }
            }
        }

        // The next index is the above index if an unowned jetski shares it, otherwise the one after.
        for (int i = 0; i < 27; i++)
        {
            // Any already owned jetski are skipped
            if (!Main.SaveDataPlayer.IsJetskiOwned((Enums.eJetski)i))
            {
                if (jetskiData.GetJetskiSetup((Enums.eJetski)i).m_DropRateDeck == dailyIndex)
                {
                    nextJetskiDrawRateIndex = dailyIndex;
                    break;
                }
            }
        }
        if (nextJetskiDrawRateIndex == -1)
        {
            nextJetskiDrawRateIndex = dailyIndex + 1;
        }
        if (nextJetskiDrawRateIndex >= jetskiData.m_UnlockGroupNewJetskiCards.Count)
        {
            nextJetskiDrawRateIndex = jetskiData.m_UnlockGroupNewJetskiCards.Count - 1;
        }
        if (nextJetskiDrawRateIndex < 0)
        {
            UnityEngine.Debug.LogError("Couldn't get number of cards for next jetski (jetski data m_UnlockGroupNewJetskiCards count = " + jetskiData.m_UnlockGroupNewJetskiCards.Count + "), default value will be used -> " + Main.TweakablesManager.m_NewJetskiAfterCards);
            return Main.TweakablesManager.m_NewJetskiAfterCards;
        }

        return jetskiData.m_UnlockGroupNewJetskiCards[nextJetskiDrawRateIndex];
    }

    /// <summary>
    /// Advances past SHOW_JETSKI back to SHOW_JETSKI while awarded cards remain, one card per
    /// cycle; empty reward stages recurse until one has content or FINISHED is reached.
    /// </summary>
    private void GoToNextReward()
    {
        m_Pointer.transform.gameObject.SetActive(false);
        m_TargetState++;

        // more jetski cards left to show, go back to the jetski reward
        if( m_TargetState > eState.SHOW_JETSKI )
        {
            if ( m_JetskiCardsAwarded.Count > 0 )
            {
                m_State = eState.SHOW_GEMS;
                m_TargetState = eState.SHOW_JETSKI;
            }
        }

        // data may exist, but a reward may not happen
        var bGoldDataValidAndAvailable = m_TargetState == eState.SHOW_GOLD && !m_bShowGoldPopup;
        var bGemsDataValidAndAvailable = m_TargetState == eState.SHOW_GEMS && !m_bShowGemsPopup;
        var bJetskiDataValidAndAvailable = m_TargetState == eState.SHOW_JETSKI && m_JetskiCardsAwarded.Count == 0;

        m_Pointer.transform.gameObject.SetActive(m_TargetState != eState.FINISHED);

        // if no rewards in state "pool", have another go..
        if (bGoldDataValidAndAvailable || bGemsDataValidAndAvailable || bJetskiDataValidAndAvailable)
        {
            GoToNextReward();
        }
    }

    private void ActivatePopupsBasedOnState()
    {
        TogglePopup(m_GoldPopup, eState.SHOW_GOLD);
        TogglePopup(m_GemPopup, eState.SHOW_GEMS);
        bool displayedNewJetski = m_State == eState.SHOW_JETSKI;
        if (m_State == eState.SHOW_JETSKI)
        {
            PrepareJetskiPopup();
        }
        else
        {
            m_JetskiPopupHolder.SetActive(false);
        }

        // jetski slide in on top of title screen
        if (m_State > eState.SHOW_JETSKI && !displayedNewJetski)
        {
            if (m_JetskiInstance != null)
            {
                ReleaseJetskiInstance();
            }
        }
    }

    void PrepareJetskiPopup()
    {
        if (m_JetskiCardsAwarded.Count == 0)
        {
            return;
        }
        // Each call shows and removes the first awarded card, so the jetski stage repeats until
        // the list is empty.
        sJetskiCard jetskiCardAwarded = m_JetskiCardsAwarded[0];

        m_JetskiCardsAwarded.RemoveAt(0);

        if (m_JetskiInstance != null)
        {
            // in case they don't consume all jetskis in the chest popups
            ReleaseJetskiInstance();
        }

        string jetskiName = Main.MetagameManager.GetJetskiSetup(jetskiCardAwarded.type).GetName();

        // just set it for whatever, if it's not active no harm done
        var nNumTexts = m_JetskiNameText.Length;
        for (int i = 0; i < nNumTexts; i++)
        {
            m_JetskiNameText[i].SetText(jetskiName);
        }
        m_JetskiDuplicateOffset.ChangeType(jetskiCardAwarded.type);
        Enums.eJetskiRarity rarity = Main.MetagameManager.GetJetskiSetup(jetskiCardAwarded.type).m_Rarity;
        if (jetskiCardAwarded.isNew)
        {
            Main.TitleScreen.RecalculateNewJetskiViewedIcon();
            m_NewJetskiCommonText.SetActive(rarity == Enums.eJetskiRarity.COMMON);
            m_NewJetskiRareText.SetActive(rarity == Enums.eJetskiRarity.RARE);
            m_NewJetskiEpicText.SetActive(rarity == Enums.eJetskiRarity.EPIC);
        }
        else
        {
            m_JetskiCommonFrame.SetActive(rarity == Enums.eJetskiRarity.COMMON);
            m_JetskiRareFrame.SetActive(rarity == Enums.eJetskiRarity.RARE);
            m_JetskiEpicFrame.SetActive(rarity == Enums.eJetskiRarity.EPIC);
        }

        int jetskiLevel = Main.SaveDataPlayer.GetJetskiLevel(jetskiCardAwarded.type);
        m_JetskiLevelText.SetText("{0}", (jetskiLevel + 1));
        m_CardsAmountText.SetText("{0}x", jetskiCardAwarded.amount);
        
        // when jetskis are at max level, progress & upgrade available bar shouldn't be visible
        if (jetskiLevel < 7)
        {
            int numberOfCards = Main.SaveDataPlayer.GetJetskiCards(jetskiCardAwarded.type);
            int numberOfCardsRequired = Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(jetskiLevel);

            m_JetskiProgressBar.UpdateBar(numberOfCards, numberOfCardsRequired);
            if (numberOfCards >= numberOfCardsRequired)
            {
                Main.TitleScreen.m_bDisplayJetskiSelectCTA = true;
                m_JetskiUpgradeAvailableIcon.SetActive(true);
                m_JetskiUpgradeAvaialbleText.SetActive(true);
                m_JetskiGreenProgressBar.transform.gameObject.SetActive(true);
                m_JetskiGreenProgressBar.UpdateBar(numberOfCards, numberOfCardsRequired);
            }
            else
            {
                m_JetskiUpgradeAvailableIcon.SetActive(false);
                m_JetskiUpgradeAvaialbleText.SetActive(false);
                m_JetskiGreenProgressBar.transform.gameObject.SetActive(false);
            }
        }
        else
        {
            m_JetskiProgressBar.UpdateBar(1f);
            m_JetskiProgressText.SetText(ScriptLocalization.UI_RESULTS.max);
            m_JetskiUpgradeAvailableIcon.SetActive(false);
            m_JetskiUpgradeAvaialbleText.SetActive(false);
            m_JetskiGreenProgressBar.transform.gameObject.SetActive(true);
        }


        m_NewJetskiHolder.SetActive(jetskiCardAwarded.isNew);
        // Deactivating first restarts the holder, replaying its enable-time setup for each
        // duplicate card.
        m_JetskiPopupHolder.SetActive(false);
        m_JetskiPopupHolder.SetActive(!jetskiCardAwarded.isNew);

        m_JetskiInstance = Main.CharacterManager.GetJetskiFromPool(jetskiCardAwarded.type);
        if (jetskiCardAwarded.isNew)
        {
            m_NewJetskiHolderAnimator.SetTrigger("Reset");
            m_JetskiInstance.transform.SetParent(m_JetskiPrefabHolderNew);

            Main.AudioManager.TryPlaySound(cAudioManager.eSound.NEW_JETSKI_UNLOCKED, allowDuplicates: true);
        }
        else
        {
            m_JetskiInstance.transform.SetParent(m_JetskiPrefabHolderDuplicate);
        }

        m_JetskiInstance.transform.localPosition = Vector3.zero;
        m_JetskiInstance.transform.localEulerAngles = Vector3.zero;
        m_JetskiInstance.transform.localScale = new Vector3(1, 1, 1);
        m_JetskiInstance.gameObject.SetActive(true);

        // put it in a layer that has a UI camera shooting it, title screen wasn't lit very well
        cGlobalData.SetLayerRecursively(m_JetskiInstance.m_Renderer.transform, cGlobalData.Layer_UI);

        // Set the jetski idle in the title screen
        m_JetskiInstance.m_Animator.SetTrigger(ANIM_JETSKI_IDLE);

        // The animator runs briefly so the idle pose is applied, then is frozen;
        // ReleaseJetskiInstance re-enables it before pooling.
        Invoke("DisableJetskiInstanceAnimator", 0.02f);
    }

    public void StartProgressBarAnimation()
    {

    }
    
    void DisableJetskiInstanceAnimator()
    {
        // don't reset jetski rotation, just stop it.
        m_JetskiInstance.m_Animator.enabled = false;
    }

    private void ReleaseJetskiInstance()
    {
        // The instance is returned to layer 0 and a running animator before pooling so the next
        // user gets it in its default state.
        cGlobalData.SetLayerRecursively(m_JetskiInstance.m_Renderer.transform, 0);
        m_JetskiInstance.m_Animator.enabled = true;

        Main.CharacterManager.ReturnJetskiToPool(m_JetskiInstance);
        m_JetskiInstance = null;
    }
    
    private void TogglePopup(cPopup popup, eState state)
    {
        // only for popups, this code does not return to title screen
        var isPopupActive = m_State == state;
        if( popup.m_PopupHolder.activeSelf != isPopupActive )
        {
            popup.m_PopupHolder.SetActive(isPopupActive);
        }
    }

    // currently only checks for the first touch
    private bool InputDetected()
    {
        // Only a touch starting this frame counts, so a held finger cannot skip several stages.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Called when the chest open animation ends; chooses the first reward stage, skipping empty
    /// ones. Daily play never shows gold.
    /// </summary>
    public void ChestAnimationComplete()
    {
        // set a new state based on our current state, and set the target state (skipping empty reward data)
        m_State = eState.READY_TO_SHOW_REWARDS;

        if (m_ChestInstance.m_Type == Enums.eChestType.DAILY_PLAY)
        {
            if (m_GemPopup.m_Amount == 0)
            {
                m_TargetState = eState.SHOW_JETSKI;
            }
            else
            {
                m_TargetState = eState.SHOW_GEMS;
            }
        }
        else
        {
            // READY_TO_SHOW_REWARDS plus one is SHOW_GOLD; the enum order sets the reveal order.
            m_TargetState = m_State + 1;
            if (m_TargetState == eState.SHOW_GOLD && m_GoldPopup.m_Amount <= 0)
            {
                m_TargetState++;
            }
            if (m_TargetState == eState.SHOW_GEMS && m_GemPopup.m_Amount <= 0)
            {
                m_TargetState++;
            }
        }


        m_Pointer.m_fEnableTime = 2.0f;
        m_Pointer.transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Level the jetski would reach if all held cards were spent; a partial cost is not counted.
    /// e.g. level 1, 5 cards, next costs 4 then 10: one upgrade gives 2, the remaining 1 cannot pay
    /// 10, so 2.
    /// </summary>
    private int GetPotentialJetskiLevel(Enums.eJetski type)
    {
        int level = Main.SaveDataPlayer.GetJetskiLevel(type);
        int cards = Main.SaveDataPlayer.GetJetskiCards(type);
        // Cards become negative after an unaffordable step, ending the loop; level 7 is the cap
        // used throughout.
        while (cards > 0 && level < 7)
        {
            int upgradeCost = Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(level);
            cards -= upgradeCost;
            if (cards >= 0)
            {
                level++;
            }
        }
        return level;
    }

    private void DrawJetskiCards(int cardsAwarded)
    {
        int maxCardsPerJetski = GetNumberOfCardsForNewJetski();

        // The card index advances by the cards in this chest and wraps once past
        // maxCardsPerJetski; e.g. index 9, 4 cards, cycle 10 gives 13, stored as 3. Only one wrap
        // is applied, so a chest larger than the cycle can leave the index above it.
        int secondStarterChest = Main.SaveDataPlayer.GetCurrentCardIndex() + cardsAwarded;
        // wrap the card index around the cycle of cards for a new jetski
        if (secondStarterChest > maxCardsPerJetski)
        {
            secondStarterChest -= maxCardsPerJetski;
        }
        Main.SaveDataPlayer.SetCurrentCardIndex(secondStarterChest);

        // before the FTUE is complete, include an owned common jetski
        if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.UPGRADE_JETSKI))
        {
            for (int i = 0; i < 27; i++)
            {
                if (Main.SaveDataPlayer.IsJetskiOwned((Enums.eJetski)i) && Main.MetagameManager.GetJetskiSetup((Enums.eJetski)i).m_Rarity == Enums.eJetskiRarity.COMMON)
                {
                    m_JetskiVariations.Add((Enums.eJetski)i);
                    m_JetskiCardsDrawn.Add((Enums.eJetski)i);
                    cardsAwarded--;
                    break;
                }
            }
        }

        int maxJetskiVariations = Mathf.Max(1, Main.TweakablesManager.m_MaxJetskiTypesAwardedPerChest);
        // The new-jetski countdown drops by this chest's card count; at zero or below, a chest
        // with cards left may swap one card for an unowned jetski. e.g. countdown 3 with 5 cards
        // gives -2, which qualifies.
        int newJetskiCardIndex = Main.SaveDataPlayer.GetNewJetskiCardIndex() - cardsAwarded;
        if (newJetskiCardIndex <= 0 && cardsAwarded > 0)
        {
            bool canUnlockNewJetski = true;

            // We have to check if the player already has a new jetski card in the chest
            for (int i = m_JetskiCardsDrawn.Count, ndx = 0; ndx < i; ndx++)
            {
                Enums.eJetski jetskiCardScored = m_JetskiCardsDrawn[ndx];
                if (!Main.SaveDataPlayer.IsJetskiOwned(jetskiCardScored))
                {
                    canUnlockNewJetski = false;
                    break;
                }
            }
            if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.UPGRADE_JETSKI))
            {
                canUnlockNewJetski = false;
            }

            // If we can unlock a new jetski in this chest the player will get the next possible new jetski card
            if (canUnlockNewJetski)
            {
                // The next countdown is the cards remaining in the current cycle plus a random
                // 0..maxCardsPerJetski inclusive; e.g. cycle 10, index 3 gives 7 plus 0..10.
                int risingIndex = maxCardsPerJetski - Main.SaveDataPlayer.GetCurrentCardIndex();
                newJetskiCardIndex = risingIndex + UnityEngine.Random.Range(0, maxCardsPerJetski + 1);
                int dailyIndex = int.MaxValue;
                // Get the lowest daily index of the unowned jetskis
                for (int i = 0; i < 27; i++)
                {
                    if (!Main.SaveDataPlayer.IsJetskiOwned((Enums.eJetski)i))
                    {
                        int jetskiDraft = Main.MetagameManager.GetJetskiData().GetJetskiSetup((Enums.eJetski)i).m_DropRateDeck;
                        if (jetskiDraft >= 0 && jetskiDraft < dailyIndex)
                        {
                            dailyIndex = jetskiDraft;
                        }
                    }
                }

                m_PotentialRewards.Clear();
                // Find all possible new jetskis from the next available daily index
                for (int i = 0; i < 27; i++)
                {
                    if (!Main.SaveDataPlayer.IsJetskiOwned((Enums.eJetski)i) &&
                        Main.MetagameManager.GetJetskiData().GetJetskiSetup((Enums.eJetski)i).m_DropRateDeck == dailyIndex)
                    {
                        m_PotentialRewards.Add((Enums.eJetski)i);
                    }
                }
                RemoveForbiddenJetski();
                // this has the added bonus of triggering the new jetski tutorial
                if (m_PotentialRewards.Count > 0)
                {
                    Enums.eJetski jetskiCardScored = m_PotentialRewards[UnityEngine.Random.Range(0, m_PotentialRewards.Count)];
                    m_JetskiCardsDrawn.Add(jetskiCardScored);
                    cardsAwarded--;
                    if (!m_JetskiVariations.Contains(jetskiCardScored))
                    {
                        m_JetskiVariations.Add(jetskiCardScored);
                    }
                }
            }
        }
        // Written whether or not a new jetski was drawn, so a chest that fails the checks still
        // leaves the countdown at or below zero and the next chest with cards tries again.
        Main.SaveDataPlayer.SetNewJetskiCardIndex(newJetskiCardIndex);

        while (cardsAwarded > 0)
        {
            cardsAwarded--;
            
            Enums.eJetski eFinalJetskiChosen = Enums.eJetski.NOT_SET;
            // the maximum number of variations has been taken, stop looking for new variations
            if (m_JetskiVariations.Count >= maxJetskiVariations)
            {
                // Use the potential rewards list to get jetskis the player is not maxed in
                m_PotentialRewards.Clear();
            
                // Removing a maxed variation and breaking stops the scan, so the pool only holds
                // owned variations before that index; the shrunken list lets the block below
                // refill a variation this same draw.
                for (int i = m_JetskiVariations.Count, ndx = 0; ndx < i; ndx++)
                {
                    Enums.eJetski jetskiCardScored = m_JetskiVariations[ndx];

                    // if it has maxed, remove it from the variations
                    if (ReachedMaxCardsLimit(jetskiCardScored))
                    {
                        m_JetskiVariations.RemoveAt(ndx);
                        break;
                    }

                    if (Main.SaveDataPlayer.IsJetskiOwned(jetskiCardScored))
                    {
                        m_PotentialRewards.Add(jetskiCardScored);
                    }
                }

                RemoveForbiddenJetski();

                if (m_PotentialRewards.Count > 0)
                {
                    eFinalJetskiChosen = m_PotentialRewards[UnityEngine.Random.Range(0, m_PotentialRewards.Count)]; 
                }
            }


            // Runs after the block above when it removed a variation, and then its pick replaces
            // the earlier one.
            if (m_JetskiVariations.Count < maxJetskiVariations)
            {
                // Use the potential rewards list to get jetskis the player is not maxed in
                m_PotentialRewards.Clear();

                // fill the list with jetski we already own, and have not maxed
                for (int iJetski = 0; iJetski < 27; iJetski++)
                {
                    var jetskiType = (Enums.eJetski)iJetski;
                    int jetskiLevel = Main.SaveDataPlayer.GetJetskiLevel(jetskiType);
                    if (Main.SaveDataPlayer.IsJetskiOwned(jetskiType) && jetskiLevel < 7 && !ReachedMaxCardsLimit(jetskiType))
                    {
                        m_PotentialRewards.Add(jetskiType);
                    }
                }

                RemoveForbiddenJetski();

                if (m_PotentialRewards.Count > 0)
                {
                    eFinalJetskiChosen = m_PotentialRewards[UnityEngine.Random.Range(0, m_PotentialRewards.Count)];
                    if ( m_JetskiVariations.Contains(eFinalJetskiChosen) == false ) // add a "new" variation that wasn't previously available.
                    {
                        m_JetskiVariations.Add(eFinalJetskiChosen);
                    }
                }
            }
            // NOT_SET is still added when no jetski qualifies, so the card count stays aligned;
            // the tally loop in OpenChest skips NOT_SET entries.
            m_JetskiCardsDrawn.Add(eFinalJetskiChosen);
            if ( eFinalJetskiChosen != Enums.eJetski.NOT_SET && !m_JetskiVariations.Contains(eFinalJetskiChosen))
            {
                m_JetskiVariations.Add(eFinalJetskiChosen);
            }
        }
    }

    /// <summary>
    /// True when cumulative cards spent on past levels, plus cards held, plus this draw's copies,
    /// plus the one being drawn, reach the total for max level. e.g. level 2 with steps 2 and 4 and
    /// 3 held: 1+3+2+4 = 10 before counting drawn copies.
    /// </summary>
    private bool ReachedMaxCardsLimit(Enums.eJetski type)
    {
        // 1 card comes from the chest
        int iCumulativeCardsRequired = 1 + Main.SaveDataPlayer.GetJetskiCards(type);
        int eJetskiLevel = Main.SaveDataPlayer.GetJetskiLevel(type);

        for (int i = 0; i < eJetskiLevel; i++)
        {
            iCumulativeCardsRequired += Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(i);
        }
        for (int i = 0, iCardsTally = m_JetskiCardsDrawn.Count; i < iCardsTally; i++)
        {
            var jetskiAdded = m_JetskiCardsDrawn[i];
            if (jetskiAdded == type)
            {
                iCumulativeCardsRequired+=1;
            }
        }
        // m_CardsForMaxJetskiLevel is cached in OpenChest, so this must not run before it has been
        // filled.
        return iCumulativeCardsRequired >= m_CardsForMaxJetskiLevel;
    }

    [System.Serializable]
    public struct sMaterialSwap
    {
        public Material primaryMaterial;
        public Material secondaryMaterial;
    }
}
