/*
 * Drives the post-race results screen. Each time it is shown, it lays out the buttons for the
 * race's situation. Per-frame state machines then count up the race's coins, fill the flag bar
 * toward a race chest, fly the earned reward chest (and a newly completed race chest) onto the
 * chest button, and loop a fidget animation on the equipped character shown in the UI. Refresh
 * initialises all of that state from the race, save, chest and tweakables managers, and Update
 * only ticks the animations once UpdateLayoutGroups has let the horizontal layout group run and
 * then turned it off. The coin and flag sequences both end in DONE and call
 * TryOpenLeaderboardScreen, and OnFlagExit lets the flag bar continue after the race finish screen
 * plays its flag exit.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cResultsScreen : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_CoinsText;
    public TextMeshProUGUI m_RaceChestProgressText;
    public GameObject m_RaceChestFlagImage;
    public cProgressBar m_ProgressBar;
    public AnimationCurve m_ScoreAnimatingCurve;
    public Transform m_CharacterHolder;
    public float m_fCoinsStart;
    public float m_fCoinsEnd;
    public float m_fFlagsStart;
    public float m_fFlagsDuration;
    /// <summary>
    /// Countdown for the periodic check in UpdateChestButton; it is reset to 2 seconds each time it
    /// expires, so the check runs about every two seconds.
    /// </summary>
    float m_fChestButtonCTATimer = 2.0f;
    public GameObject m_ChestButton;
    public Button m_ChestButtonComponent;
    public GameObject m_ChestButton_CTA;
    public GameObject m_ChestButton_MaxCTA;
    public GameObject m_ChestFTUEPointer;
    public GameObject m_BuildButton;
    public Button m_BuildButtonComponent;
    public GameObject m_BuildButton_CTA;
    public GameObject m_BuildFTUEPointer;
    public GameObject m_JetskiButton;
    public Button m_JetskiButtonComponent;
    public GameObject m_JetskiButton_CTA;
    public GameObject m_JetskiButton_NewCTA;
    public GameObject m_JetskiFTUEPointer;
    public GameObject m_PlayButton;
    public GameObject m_ContinueButton;
    public GameObject m_RetryButton;
    public GameObject m_CloseButton;
    public Image m_BossFace;

    public Transform m_Coin;
    public AnimationCurve m_CoinEffectCurve;
    /// <summary>
    /// Peak scale of the coin icon pulse while the coin number counts up.
    /// </summary>
    public float m_fCoinEffectScale = 1.2f;
    /// <summary>
    /// Share of count-up progress covered by one coin pulse; with 0.1 the icon pulses ten times
    /// while the number climbs from zero to the full amount.
    /// </summary>
    public float m_fCoinEffectFrequency = 0.1f;
    /// <summary>
    /// Seconds after Refresh when the reward chest starts flying; this is an absolute time on
    /// m_fChestAnimationTimer, not a delay after something else.
    /// </summary>
    public float m_fChestStart = 0.15f;
    /// <summary>
    /// Seconds after Refresh when the reward chest lands; it must be greater than m_fChestStart,
    /// since UpdateChest divides by their difference.
    /// </summary>
    public float m_fChestEnd = 0.8f;
    /// <summary>
    /// Length in seconds of each of the two race chest flight phases: growing in toward the centre,
    /// then flying to the final holder.
    /// </summary>
    public float m_RaceChestDuration = 1.0f;

    public GameObject m_FirstPlaceEffect;

    public cRaceTypeButton m_RaceTypeButton;

    cChestInstance m_ChestInstance = null;
    public Transform m_RotatingChestHolder;
    /// <summary>
    /// Captured in OnAwake so Refresh can put the holder back each time, because UpdateChest
    /// reparents, moves and shrinks it.
    /// </summary>
    Vector3 m_RotatingChestHolder_StartPosition;
    public Transform m_InitialChestHolder;
    public Transform m_FinalChestHolder;
    float m_fChestAnimationTimer = 0.0f;
    /// <summary>
    /// IDLE waits for m_fChestStart, IN_PROGRESS flies the chest, and DONE means there was no chest
    /// or it has landed; UpdateChestButton only wobbles the button once this and
    /// m_RaceChestAnimState are both DONE.
    /// </summary>
    eAnimState m_ChestAnimState = eAnimState.IDLE;
    Vector3 m_RotatingChestInitialPosition;
    Vector3 m_RotatingChestInitialScale;
    /// <summary>
    /// The position curves drive a lerp from the chest's starting offset to the final holder's
    /// origin, and the scale curves drive a lerp from its starting scale to zero. The matching
    /// _Addition curves are added on top, so wherever a main curve reaches 1 the result comes from
    /// its addition curve alone. The race chest reuses all of these curves for its second phase.
    /// </summary>
    public AnimationCurve m_ChestPositionXCurve;
    public AnimationCurve m_ChestPositionYCurve;
    public AnimationCurve m_ChestPositionYCurve_Addition;
    public AnimationCurve m_ChestScaleXCurve;
    public AnimationCurve m_ChestScaleXCurve_Addition;
    public AnimationCurve m_ChestScaleYCurve;
    public AnimationCurve m_ChestScaleYCurve_Addition;
    public AnimationCurve m_ChestScaleZCurve;
    public AnimationCurve m_ChestScaleZCurve_Addition;

    /// <summary>
    /// NONE means the race chest is waiting for the flag bar to reach the chest target and call
    /// PlayRaceChest; DONE means no race chest sequence plays this time, or it has finished.
    /// </summary>
    eAnimState m_RaceChestAnimState = eAnimState.NONE;
    public cChestInstance m_RaceChestInstance = null;
    public Transform m_RotatingRaceChestHolder;
    Vector3 m_RotatingRaceChestInitialScale = new Vector3(300.0f, 300.0f, 300.0f);
    public Transform m_InitialRaceChestHolder;
    float m_fRaceChestAnimationTimer = 0.0f;
    /// <summary>
    /// True during the first race chest phase (growing in and moving to the centre); false during
    /// the second phase, the flight to the final holder.
    /// </summary>
    bool m_bRaceChestMovingToCentre = true;
    Vector3 m_RotatingRaceChestInitialPosition;

    public Animation m_CoinHolderAnimation;
    public Animation m_FlagHolderAnimation;

    /// <summary>
    /// Seconds since Refresh; the coin start and end times are compared against this total.
    /// </summary>
    float m_fCoinAnimationTimer = 0.0f;
    eAnimState m_CoinAnimState = eAnimState.IDLE;

    float m_fFlagAnimationTimer = 0.0f;
    eAnimState m_FlagAnimState = eAnimState.IDLE;
    Animation m_RaceChestFlagAnimation;

    int m_nCoins = 0;

    int m_nFlagsForChest = 0; // Flags required for the chest
    int m_nCurrentFlags = 0;  // Total flags in a profile
    [HideInInspector]
    public int m_nPreviousFlags = 0; // Flags at the time of race start

    Enums.eCharacter m_Character;
    cCharacter m_CharacterObject = null;
    int m_UILayer;
    int m_DefaultLayer;

    /// <summary>
    /// Per-character fidget animation names, indexed in Refresh by the equipped character's enum
    /// value, so this order has to follow that enum; several characters share an entry.
    /// </summary>
    string[] m_Animations = new string[] { "Result_Screen_Tom", "Result_Screen_Angela", "Result_Screen_Hank", "Result_Screen_Ginger",
                                           "Result_Screen_Ben", "Result_Screen_Hank", "Result_Screen_Angela", "Result_Screen_Ben", };
    int m_nCharacterFidgetAnimName = 0;
    /// <summary>
    /// Animator trigger hashes are computed once here and passed to SetTrigger through
    /// CharacterAnim.
    /// </summary>
    int m_nFTUEAnimation = Animator.StringToHash("LookDown");
    float m_fFidgetTimer = 0.0f;
    /// <summary>
    /// Period in seconds between fidget triggers; Refresh sets it to 6 for the first two FTUE races
    /// and to 10 otherwise.
    /// </summary>
    float m_fFidgetTime = 5.0f;
    /// <summary>
    /// Fidget looping stays off until an FTUE result or one of the PlayCharacter methods turns it
    /// on.
    /// </summary>
    bool m_bFidgetEnabled = false;
    int m_nHappyAnim = Animator.StringToHash("Happy");
    int m_nSadAnim = Animator.StringToHash("Sad");

    public HorizontalLayoutGroup m_HorizontalLayoutGroup;

    public GameObject m_Foreground;
    Canvas m_BuildButtonCanvas;
    Canvas m_ChestButtonCanvas;

    public Animation m_ChestButtonAnimation;
    public Animation m_BuildButtonFTUEAnimation;

    /// <summary>
    /// Counts Update calls before the horizontal layout group is switched off. Starting at 1, it
    /// reaches -1 on the second Update, and from then on OnEnable calls Refresh directly instead of
    /// waiting.
    /// </summary>
    int m_nDisableLayoutGroupTicker = 1;

    /// <summary>
    /// COUNT stands for no FTUE race. Other code sets this before the screen is shown; Refresh
    /// reads it and then resets it to COUNT, so an FTUE layout applies to that one showing only.
    /// </summary>
    public Enums.eFTUETypes m_LastCompletedRaceFTUE = Enums.eFTUETypes.COUNT;

    /// <summary>
    /// Shared vectors used to reset transforms and as lerp endpoints.
    /// </summary>
    Vector3 ZERO = new Vector3();
    Vector3 ONE = new Vector3(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Shared by the chest, race chest, coin and flag sequences. UpdateFlags tests &gt; WAITING, so
    /// the declaration order matters: IN_PROGRESS, DONE and NONE all count as past waiting.
    /// </summary>
    enum eAnimState
    {
        IDLE,
        WAITING,
        IN_PROGRESS,
        DONE,
        NONE
    }

    /// <summary>
    /// Registers the screen with Main and caches the layers, canvases, flag animation and chest
    /// holder start position that Refresh and the update methods use later. The holder position has
    /// to be captured here, before any chest animation moves it.
    /// </summary>
    public void OnAwake()
    {
        Main.ResultsScreen = this;
        Main.ClassInitialised(this);

        m_UILayer = LayerMask.NameToLayer("UI");
        m_DefaultLayer = LayerMask.NameToLayer("Default");

        m_ProgressBar.Initialise();

        m_BuildButtonCanvas = m_BuildButton.GetComponent<Canvas>();
        m_ChestButtonCanvas = m_ChestButton.GetComponent<Canvas>();

        m_RaceChestFlagAnimation = m_RaceChestFlagImage.GetComponent<Animation>();

        m_RotatingChestHolder_StartPosition = m_RotatingChestHolder.localPosition;
    }

    void OnEnable()
    {
        // Telemetry runs on every enable, before the first-enable check below.
        ProcessTelemetryEvents();

        // On the first enable the ticker is still non-negative, so Refresh is left to
        // UpdateLayoutGroups; on later enables the layout group is already off and Refresh runs at
        // once.
        if (m_nDisableLayoutGroupTicker < 0)
        {
            Refresh();
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.RESULTS);
        int nFinishedPosition = Main.RaceManager.m_PlayerController.GetFinishPosition();
        // Only a first-place finish shows the celebration effect.
        m_FirstPlaceEffect.SetActive(nFinishedPosition == 1);

        Main.AudioManager.PlayMusic(cAudioManager.eMusic.MENU);
        Main.AudioManager.StopVO();
    }

    void OnDisable()
    {
        // Undoes the move to the UI layer made in Refresh before the character goes back to the
        // pool, so a reused character is on the default layer again.
        cGlobalData.SetLayerRecursively(m_CharacterObject.m_Transform, m_DefaultLayer);

        if (Main.CharacterManager != null)
        {
            Main.CharacterManager.ReturnCharacterToPool(m_CharacterObject);
        }

        m_CharacterObject = null;

        // Only the reward chest is returned here; a race chest is returned by RemoveRaceChest on
        // the next Refresh or PlayRaceChest.
        if (m_ChestInstance != null)
        {
            if (Main.MetagameManager != null)
            {
                Main.MetagameManager.ReturnChestToPool(m_ChestInstance, false);
            }
            m_ChestInstance = null;
        }

        // Stops the coin tick-up sound in case the screen closes in the middle of a count.
        Main.AudioManager.StopSound(cAudioManager.eSound.TICKUP);
    }

    /// <summary>
    /// Rebuilds the screen for the race that just finished. It chooses the buttons and CTAs, resets
    /// the coin and flag count-ups, decides whether a race chest may follow, and takes over the
    /// reward chest. It also places the equipped character, picks its fidget and sets up the race
    /// type button. Everything the update methods animate is initialised here, so this has to run
    /// before Update ticks them.
    /// </summary>
    void Refresh()
    {
        // If a previous showing left the FTUE foreground up, this undoes ShowChestFTUE and
        // ShowBuildFTUE: the pointers are hidden, the button canvases go back to their parent's
        // sorting, and both buttons go back to the shared animator.
        if (m_Foreground.activeSelf == true)
        {
            m_Foreground.SetActive(false);
            m_BuildFTUEPointer.SetActive(false);
            m_ChestFTUEPointer.SetActive(false);

            m_BuildButtonCanvas.overrideSorting = false;
            m_BuildButton.GetComponent<Animator>().runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
            m_ChestButtonCanvas.overrideSorting = false;
            m_ChestButton.GetComponent<Animator>().runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
        }

        // The branches are tested in order, so an FTUE race wins over a defeated boss, which wins
        // over an active boss race; COMPETITIVE_RACING_02 applies only when neither boss case
        // matches.
        if (m_LastCompletedRaceFTUE == Enums.eFTUETypes.RACING_INTRODUCTION)
        {
            m_PlayButton.SetActive(true);
            m_ChestButton.SetActive(false);
            m_BuildButton.SetActive(false);
            m_JetskiButton.SetActive(false);
            m_CloseButton.SetActive(false);
            m_ContinueButton.SetActive(false);
            m_RetryButton.SetActive(false);

            m_BuildButton_CTA.SetActive(true);
        }
        else if (m_LastCompletedRaceFTUE == Enums.eFTUETypes.COMPETITIVE_RACING_01)
        {
            m_PlayButton.SetActive(true);
            m_ChestButton.SetActive(true);
            m_BuildButton.SetActive(true);
            m_JetskiButton.SetActive(false);
            m_CloseButton.SetActive(false);
            m_ContinueButton.SetActive(false);
            m_RetryButton.SetActive(false);

            m_BuildButton_CTA.SetActive(false);
            m_ChestButton_MaxCTA.SetActive(false);
            m_ChestButton_CTA.SetActive(true);
        }
        else if (Main.SaveDataPlayer.RecentDefeatedBoss != Enums.eIsland.NONE)
        {
            // After a boss is beaten only Continue is offered; the race type button check further
            // down reads m_ContinueButton.activeSelf and hides that button too.
            m_PlayButton.SetActive(false);
            m_ChestButton.SetActive(false);
            m_BuildButton.SetActive(false);
            m_JetskiButton.SetActive(false);
            m_CloseButton.SetActive(false);
            m_ContinueButton.SetActive(true);
            m_RetryButton.SetActive(false);
        }
        else if (Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE)
        {
            m_PlayButton.SetActive(false);
            m_ChestButton.SetActive(true);
            m_BuildButton.SetActive(true);
            m_JetskiButton.SetActive(true);
            m_CloseButton.SetActive(true);

            // Each CTA is flipped only when its state differs from the manager's answer, which
            // leaves it equal to that answer without calling SetActive when nothing changes.
            if (m_BuildButton_CTA.activeSelf != Main.IslandManager.IsCurrentIslandUpgradeAvailable())
            {
                m_BuildButton_CTA.SetActive(!m_BuildButton_CTA.activeSelf);
            }

            if (m_ChestButton_MaxCTA.activeSelf != Main.ChestsScreen.AllChestSlotsFull())
            {
                m_ChestButton_MaxCTA.SetActive(!m_ChestButton_MaxCTA.activeSelf);
            }

            if (m_ChestButton_CTA.activeSelf != Main.ChestsScreen.DisplayChestButtonCTA())
            {
                m_ChestButton_CTA.SetActive(!m_ChestButton_CTA.activeSelf);
            }

            TryWobbleChestButton();

            if (m_JetskiButton_NewCTA.activeSelf != Main.TitleScreen.m_bDisplayJetskiSelectNEWCTA)
            {
                m_JetskiButton_NewCTA.SetActive(!m_JetskiButton_NewCTA.activeSelf);
            }
            if (m_JetskiButton_CTA.activeSelf != Main.TitleScreen.m_bDisplayJetskiSelectCTA)
            {
                m_JetskiButton_CTA.SetActive(!m_JetskiButton_CTA.activeSelf);
            }

            m_ContinueButton.SetActive(false);

            // The boss island value is cast straight to a character to choose the icon, so the two
            // enums have to line up for boss islands.
            m_BossFace.sprite = Main.CharacterManager.GetCharacterIcon((Enums.eCharacter)Main.RaceManager.m_ActiveBossRace);
            m_RetryButton.SetActive(true);
        }
        else if (m_LastCompletedRaceFTUE == Enums.eFTUETypes.COMPETITIVE_RACING_02)
        {
            m_PlayButton.SetActive(true);
            m_ChestButton.SetActive(true);
            m_BuildButton.SetActive(true);
            m_JetskiButton.SetActive(true);
            m_CloseButton.SetActive(true);
            m_ContinueButton.SetActive(false);
            m_RetryButton.SetActive(false);

            if (m_BuildButton_CTA.activeSelf != Main.IslandManager.IsCurrentIslandUpgradeAvailable())
            {
                m_BuildButton_CTA.SetActive(!m_BuildButton_CTA.activeSelf);
            }

            if (m_ChestButton_MaxCTA.activeSelf != Main.ChestsScreen.AllChestSlotsFull())
            {
                m_ChestButton_MaxCTA.SetActive(!m_ChestButton_MaxCTA.activeSelf);
            }

            if (m_ChestButton_CTA.activeSelf != Main.ChestsScreen.DisplayChestButtonCTA())
            {
                m_ChestButton_CTA.SetActive(!m_ChestButton_CTA.activeSelf);
            }

            TryWobbleChestButton();

            if (m_JetskiButton_NewCTA.activeSelf != Main.TitleScreen.m_bDisplayJetskiSelectNEWCTA)
            {
                m_JetskiButton_NewCTA.SetActive(!m_JetskiButton_NewCTA.activeSelf);
            }
            if (m_JetskiButton_CTA.activeSelf != Main.TitleScreen.m_bDisplayJetskiSelectCTA)
            {
                m_JetskiButton_CTA.SetActive(!m_JetskiButton_CTA.activeSelf);
            }
        }
        else // Normal Race
        {
            m_PlayButton.SetActive(true);
            m_ChestButton.SetActive(true);
            m_BuildButton.SetActive(true);
            m_JetskiButton.SetActive(true);
            m_CloseButton.SetActive(true);
            m_ContinueButton.SetActive(false);
            m_RetryButton.SetActive(false);

            if (m_BuildButton_CTA.activeSelf != Main.IslandManager.IsCurrentIslandUpgradeAvailable())
            {
                m_BuildButton_CTA.SetActive(!m_BuildButton_CTA.activeSelf);
            }

            if (m_ChestButton_MaxCTA.activeSelf != Main.ChestsScreen.AllChestSlotsFull())
            {
                m_ChestButton_MaxCTA.SetActive(!m_ChestButton_MaxCTA.activeSelf);
            }

            if (m_ChestButton_CTA.activeSelf != Main.ChestsScreen.DisplayChestButtonCTA())
            {
                m_ChestButton_CTA.SetActive(!m_ChestButton_CTA.activeSelf);
            }

            // In a normal race the chest button is not wobbled here. If a previous showing left it
            // on the FTUE controller, it is switched back, and UpdateChestButton may wobble it
            // later.
            if ( m_ChestButtonComponent.animator.runtimeAnimatorController == Main.TweakablesManager.m_FTUEButtonController )
            {
                m_ChestButtonComponent.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
                m_ChestButtonCanvas.overrideSorting = false;
            }

            if (m_JetskiButton_NewCTA.activeSelf != Main.TitleScreen.m_bDisplayJetskiSelectNEWCTA)
            {
                m_JetskiButton_NewCTA.SetActive(!m_JetskiButton_NewCTA.activeSelf);
            }
            if (m_JetskiButton_CTA.activeSelf != Main.TitleScreen.m_bDisplayJetskiSelectCTA)
            {
                m_JetskiButton_CTA.SetActive(!m_JetskiButton_CTA.activeSelf);
            }
        }

        // The coin and flag sequences restart from IDLE with fresh timers, and the coin text
        // starts at 0.
        m_fCoinAnimationTimer = 0.0f;
        m_CoinAnimState = eAnimState.IDLE;

        m_fFlagAnimationTimer = 0.0f;
        m_FlagAnimState = eAnimState.IDLE;

        m_nCoins = Main.RaceManager.Coins;
        cGlobalData.SetFormattedNumber(m_CoinsText, 0);

        // Flag Animation
        m_nFlagsForChest = Main.TweakablesManager.m_RaceChestFlagsForChest;
        m_nCurrentFlags = Main.SaveDataPlayer.Flags;

        // Example: with 5 flags per chest and 3 flags before the race, the bar starts at 0.6 and
        // shows 3 of 5.
        float fStartBar = (float)m_nPreviousFlags / (float)m_nFlagsForChest;
        m_ProgressBar.UpdateBar(fStartBar, m_nPreviousFlags, m_nFlagsForChest);
        // Any race chest left from a previous showing goes back to the pool before this showing
        // decides on its own.
        RemoveRaceChest();
        // A race chest sequence is kept (NONE) only when the flags went from exactly one short of
        // the target to the target, for example 4 then 5 with a target of 5. UpdateFlags then
        // calls PlayRaceChest; every other case marks it DONE so it never plays.
        if (m_nPreviousFlags == (Main.TweakablesManager.m_RaceChestFlagsForChest - 1) &&
            m_nCurrentFlags == Main.TweakablesManager.m_RaceChestFlagsForChest)
        {
            m_RaceChestAnimState = eAnimState.NONE;
        }
        else
        {
            m_RaceChestAnimState = eAnimState.DONE;
        }

        // Chest Animation
        Enums.eChestType eChestType = Main.ChestRewardScreen.GetChest();

        if (m_ChestInstance != null)
        {
            Main.MetagameManager.ReturnChestToPool(m_ChestInstance, false);
            m_ChestInstance = null;
        }

        // The reward chest only flies when there is one and the chest button is shown to receive
        // it; otherwise the chest sequence is marked DONE straight away.
        if (eChestType != Enums.eChestType.NOT_SET && m_ChestButton.activeSelf == true)
        {
            // The holder goes back under the initial holder at its saved position and unit scale,
            // because the previous flight left it reparented and shrunk.
            m_RotatingChestHolder.SetParent(m_InitialChestHolder);
            m_RotatingChestHolder.localPosition = m_RotatingChestHolder_StartPosition;
            m_RotatingChestHolder.localScale = ONE;

            // The chest keeps the rotation it had on the chest reward screen, so it carries on
            // from the same pose.
            m_RotatingChestHolder.eulerAngles = Main.ChestRewardScreen.GetChestHolderRotation();

            m_ChestInstance = Main.ChestRewardScreen.PassThroughChestInstance();
            m_ChestInstance.transform.SetParent(m_RotatingChestHolder);
            m_ChestInstance.transform.localPosition = ZERO;
            m_ChestInstance.transform.localScale = ONE;
            m_ChestAnimState = eAnimState.IDLE;
        }
        else
        {
            m_ChestAnimState = eAnimState.DONE;
        }

        m_fChestAnimationTimer = 0.0f;
        // Cleared whether or not the chest was taken over above.
        Main.ChestRewardScreen.ClearChest();

        // Character
        m_Character = Main.SaveDataPlayer.CharacterEquipped;
        m_CharacterObject = Main.CharacterManager.GetCharacterFromPool(m_Character);
        // The pooled character is reset to the holder's origin with identity rotation and unit
        // scale, then moved onto the UI layer; OnDisable reverses the layer and returns it to the
        // pool.
        m_CharacterObject.m_Transform.parent = m_CharacterHolder;
        m_CharacterObject.m_Transform.localPosition = ZERO;
        m_CharacterObject.m_Transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
        m_CharacterObject.m_Transform.localScale = ONE;
        m_CharacterObject.SetResultsAnimator();
        m_CharacterObject.gameObject.SetActive(true);
        cGlobalData.SetLayerRecursively(m_CharacterObject.m_Transform, m_UILayer);

        // The first two FTUE races trigger a look-down once right away and repeat it every 6
        // seconds. Otherwise the character's own results animation is chosen, but it only loops
        // every 10 seconds after PlayCharacterHappy, PlayCharacterSad or PlayCharacterNeutral
        // enables it.
        if (m_LastCompletedRaceFTUE == Enums.eFTUETypes.RACING_INTRODUCTION ||
            m_LastCompletedRaceFTUE == Enums.eFTUETypes.COMPETITIVE_RACING_01)
        {
            m_nCharacterFidgetAnimName = m_nFTUEAnimation;
            m_fFidgetTime = 6.0f;
            m_fFidgetTimer = m_fFidgetTime;

            CharacterAnim(m_nCharacterFidgetAnimName);
            m_bFidgetEnabled = true;
        }
        else
        {
            m_nCharacterFidgetAnimName = Animator.StringToHash(m_Animations[(int)m_Character]);
            m_fFidgetTime = 10.0f;
            m_bFidgetEnabled = false;
        }

        // Hide things until they animate into place
        m_CoinHolderAnimation.GetComponent<CanvasGroup>().alpha = 0.0f;
        m_CoinHolderAnimation.Stop();

        m_FlagHolderAnimation.GetComponent<CanvasGroup>().alpha = 0.0f;
        m_FlagHolderAnimation.Stop();

        // After an FTUE race the flag sequence is skipped and the race chest flag is hidden. The
        // leaderboard call here cannot open anything yet because the coin state was just reset to
        // IDLE, so the call made when the coins finish is the one that can.
        if (m_LastCompletedRaceFTUE != Enums.eFTUETypes.COUNT)
        {
            m_FlagAnimState = eAnimState.DONE;
            TryOpenLeaderboardScreen();
            m_RaceChestFlagImage.SetActive(false);
        }
        else if (Main.MetagameManager.IsAnyRaceChestAvailable())
        {
            m_RaceChestFlagImage.SetActive(true);
            m_RaceChestFlagImage.transform.localScale = ONE;
        }
        else
        {
            m_RaceChestFlagImage.SetActive(false);
        }

        // Reset so the next Refresh follows the normal flow unless other code sets an FTUE again.
        m_LastCompletedRaceFTUE = Enums.eFTUETypes.COUNT;

        // The next island is the selected one plus one; COUNT means the selected island is the
        // last.
        Enums.eIsland eNextIsland = (Enums.eIsland)((int)Main.SaveDataPlayer.TitleIslandSelected + 1);
        bool bPartIsland5Unlocked = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(Main.SaveDataPlayer.TitleIslandSelected) == Enums.eIslandUpgrade.UPGRADE_5;
        bool bPropsIsland5Unlocked = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel(Main.SaveDataPlayer.TitleIslandSelected) == Enums.eIslandUpgrade.UPGRADE_5;
        // The race type button is hidden when only Continue is offered. It is also hidden when the
        // selected island's house and props are both at UPGRADE_5 and the next island's boss is
        // still unbeaten; otherwise the button refreshes itself.
        if (m_ContinueButton.activeSelf)
        {
            m_RaceTypeButton.gameObject.SetActive(false);            
        }
        else if (eNextIsland != Enums.eIsland.COUNT && bPartIsland5Unlocked && bPropsIsland5Unlocked && !Main.SaveDataPlayer.IsBossDefeated(eNextIsland))
        {
            m_RaceTypeButton.gameObject.SetActive(false);
            m_RaceTypeButton.m_Countdown.gameObject.SetActive(false);
        }
        else
        {
            m_RaceTypeButton.Refresh();
        }
    }

    /// <summary>
    /// While the chest CTA is on, the chest button uses the FTUE animator and its own canvas
    /// sorting; when the CTA is off it goes back to the shared animator and its parent's sorting.
    /// The controller comparison makes repeated calls do nothing.
    /// </summary>
    void TryWobbleChestButton()
    {
        if (m_ChestButton_CTA.activeSelf == true)
        {
            if (m_ChestButtonComponent.animator.runtimeAnimatorController != Main.TweakablesManager.m_FTUEButtonController)
            {
                m_ChestButtonComponent.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
                m_ChestButtonCanvas.overrideSorting = true;
            }
        }
        else if (m_ChestButtonComponent.animator.runtimeAnimatorController == Main.TweakablesManager.m_FTUEButtonController)
        {
            m_ChestButtonComponent.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
            m_ChestButtonCanvas.overrideSorting = false;
        }
    }

    /// <summary>
    /// Unity's bool conversion also treats destroyed objects as false, so the trigger is skipped
    /// unless there is a live character with an animator.
    /// </summary>
    void CharacterAnim(int hash)
    {
        if (m_CharacterObject && m_CharacterObject.m_Animator)
        {
            m_CharacterObject.m_Animator.SetTrigger(hash);
        }
    }

    /// <summary>
    /// Each reaction plays once and then starts the fidget loop with a full period, so the next
    /// fidget fires m_fFidgetTime seconds later.
    /// </summary>
    public void PlayCharacterHappy()
    {
        CharacterAnim(m_nHappyAnim);
        m_fFidgetTimer = m_fFidgetTime;
        m_bFidgetEnabled = true;
    }

    public void PlayCharacterSad()
    {
        CharacterAnim(m_nSadAnim);
        m_fFidgetTimer = m_fFidgetTime;
        m_bFidgetEnabled = true;
    }

    /// <summary>
    /// Starts the fidget loop without playing a reaction first.
    /// </summary>
    public void PlayCharacterNeutral()
    {
        m_fFidgetTimer = m_fFidgetTime;
        m_bFidgetEnabled = true;
    }

    /// <summary>
    /// The animation sequences wait until UpdateLayoutGroups reports the layout is frozen; the
    /// fidget timer runs either way.
    /// </summary>
    void Update()
    {
        if (UpdateLayoutGroups() == true)
        {
            UpdateChestButton();
            UpdateChest();
            UpdateRaceChest();
            UpdateCoins();
            UpdateFlags();
        }

        // Counts down the fidget period and re-triggers the chosen animation each time it runs
        // out.
        if ((m_CharacterObject != null) && m_bFidgetEnabled)
        {
            m_fFidgetTimer -= Time.deltaTime;
            if (m_fFidgetTimer <= 0.0f)
            {
                CharacterAnim(m_nCharacterFidgetAnimName);
                m_fFidgetTimer = m_fFidgetTime;
            }
        }
    }

    /// <summary>
    /// Returns true when the animation updates may run. From 1, the first call drops the ticker to
    /// 0 and returns false. The second drops it to -1, turns the layout group off, runs Refresh and
    /// returns true; if the group was already off, it returns false that frame. After that it
    /// always returns true, and once off the group no longer repositions its children.
    /// </summary>
    bool UpdateLayoutGroups()
    {
        if (m_nDisableLayoutGroupTicker >= 0)
        {
            m_nDisableLayoutGroupTicker--;
            if (m_nDisableLayoutGroupTicker < 0)
            {
                if (m_HorizontalLayoutGroup.enabled == true)
                {
                    m_HorizontalLayoutGroup.enabled = false;
                    Refresh();
                    return true;
                }
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// IDLE waits until m_fChestStart, then moves the holder under the final holder. SetParent
    /// keeps the world position, so the captured local position is the offset from the final holder
    /// that the flight brings down to zero.
    /// </summary>
    void UpdateChest()
    {
        switch (m_ChestAnimState)
        {
            case eAnimState.IDLE:
                {
                    m_fChestAnimationTimer += Time.deltaTime;
                    if (m_fChestAnimationTimer >= m_fChestStart)
                    {
                        m_ChestAnimState = eAnimState.IN_PROGRESS;

                        m_RotatingChestHolder.SetParent(m_FinalChestHolder);
                        m_RotatingChestInitialPosition = m_RotatingChestHolder.localPosition;
                        m_RotatingChestInitialScale = m_RotatingChestHolder.localScale;
                    }
                }
                break;
            case eAnimState.IN_PROGRESS:
                {
                    m_fChestAnimationTimer += Time.deltaTime;
                    float fTimer = m_fChestAnimationTimer;
                    if (fTimer >= m_fChestEnd)
                    {
                        fTimer = m_fChestEnd;
                        m_ChestAnimState = eAnimState.DONE;
                        // On landing, the chest button plays its animation and brings its CTAs up
                        // to date.
                        PlayChestButtonAnimation();
                    }

                    // Maps the timer from the start to end window onto 0 to 1. With the defaults
                    // 0.15 and 0.8, at 0.475 s fLerp is 0.5, and on the finishing frame the clamp
                    // makes it exactly 1.
                    float fLerp = (fTimer - m_fChestStart) / (m_fChestEnd - m_fChestStart);
                    m_RotatingChestHolder.localPosition = new Vector3(
                        Mathf.Lerp(m_RotatingChestInitialPosition.x, 0.0f, m_ChestPositionXCurve.Evaluate(fLerp)),
                        Mathf.Lerp(m_RotatingChestInitialPosition.y, 0.0f, m_ChestPositionYCurve.Evaluate(fLerp)) + m_ChestPositionYCurve_Addition.Evaluate(fLerp),
                        m_RotatingChestHolder.localPosition.z);
                    m_RotatingChestHolder.localScale = new Vector3(
                        Mathf.Lerp(m_RotatingChestInitialScale.x, 0.0f, m_ChestScaleXCurve.Evaluate(fLerp)) + m_ChestScaleXCurve_Addition.Evaluate(fLerp),
                        Mathf.Lerp(m_RotatingChestInitialScale.y, 0.0f, m_ChestScaleYCurve.Evaluate(fLerp)) + m_ChestScaleYCurve_Addition.Evaluate(fLerp),
                        Mathf.Lerp(m_RotatingChestInitialScale.z, 0.0f, m_ChestScaleZCurve.Evaluate(fLerp)) + m_ChestScaleZCurve_Addition.Evaluate(fLerp));
                }
                break;
        }
    }

    /// <summary>
    /// IDLE moves to IN_PROGRESS on its first frame, since the timer is already at least 0, keeping
    /// the world position while reparenting. Phase one moves the holder to its parent's origin and
    /// grows it from 0 to 1 over m_RaceChestDuration. It then moves under the final holder, pauses
    /// 0.25 s in WAITING, and flies in on the reward chest's curves, ending DONE with the chest
    /// button animation.
    /// </summary>
    void UpdateRaceChest()
    {
        switch (m_RaceChestAnimState)
        {
            case eAnimState.IDLE:
                {
                    m_fRaceChestAnimationTimer += Time.deltaTime;
                    if (m_fRaceChestAnimationTimer >= 0.0f)
                    {
                        m_RaceChestAnimState = eAnimState.IN_PROGRESS;

                        m_RotatingRaceChestHolder.SetParent(m_InitialChestHolder);
                        m_RotatingRaceChestInitialPosition = m_RotatingRaceChestHolder.localPosition;
                    }
                }
                break;
            case eAnimState.IN_PROGRESS:
                {
                    m_fRaceChestAnimationTimer += Time.deltaTime;
                    float fTimer = m_fRaceChestAnimationTimer;
                    if (fTimer >= m_RaceChestDuration)
                    {
                        fTimer = m_RaceChestDuration;
                        if (m_bRaceChestMovingToCentre)
                        {
                            m_bRaceChestMovingToCentre = false;
                            m_fRaceChestAnimationTimer = 0.0f;
                            // On the switching frame fTimer is 0 and the flag is already false, so
                            // the phase-two branch below runs at fLerp 0 from the position and
                            // scale just captured.
                            fTimer = 0.0f;

                            m_RotatingRaceChestHolder.SetParent(m_FinalChestHolder);
                            m_RotatingRaceChestInitialPosition = m_RotatingRaceChestHolder.localPosition;
                            m_RotatingRaceChestInitialScale = m_RotatingRaceChestHolder.localScale;
                            m_RaceChestAnimState = eAnimState.WAITING;
                        }
                        else
                        {
                            m_RaceChestAnimState = eAnimState.DONE;
                            PlayChestButtonAnimation();
                        }
                    }

                    // Example: with a duration of 1.0 and a timer of 0.25, fLerp is 0.25, so phase
                    // one puts the chest a quarter of the way to the centre at a quarter of its
                    // scale.
                    float fLerp = fTimer / m_RaceChestDuration;

                    if (m_bRaceChestMovingToCentre)
                    {
                        m_RotatingRaceChestHolder.localPosition = Vector3.Lerp(m_RotatingRaceChestInitialPosition, ZERO, fLerp);
                        m_RotatingRaceChestHolder.localScale = Vector3.Lerp(ZERO, ONE, fLerp);
                    }
                    else
                    {
                        m_RotatingRaceChestHolder.localPosition = new Vector3(
                            Mathf.Lerp(m_RotatingRaceChestInitialPosition.x, 0.0f, m_ChestPositionXCurve.Evaluate(fLerp)),
                            Mathf.Lerp(m_RotatingRaceChestInitialPosition.y, 0.0f, m_ChestPositionYCurve.Evaluate(fLerp)) + m_ChestPositionYCurve_Addition.Evaluate(fLerp),
                            m_RotatingRaceChestHolder.localPosition.z);
                        m_RotatingRaceChestHolder.localScale = new Vector3(
                            Mathf.Lerp(m_RotatingRaceChestInitialScale.x, 0.0f, m_ChestScaleXCurve.Evaluate(fLerp)) + m_ChestScaleXCurve_Addition.Evaluate(fLerp),
                            Mathf.Lerp(m_RotatingRaceChestInitialScale.y, 0.0f, m_ChestScaleYCurve.Evaluate(fLerp)) + m_ChestScaleYCurve_Addition.Evaluate(fLerp),
                            Mathf.Lerp(m_RotatingRaceChestInitialScale.z, 0.0f, m_ChestScaleZCurve.Evaluate(fLerp)) + m_ChestScaleZCurve_Addition.Evaluate(fLerp));
                    }
                }
                break;
            case eAnimState.WAITING:
                {
                    // Brief up and down moment
                    m_fRaceChestAnimationTimer += Time.deltaTime;
                    // After the 0.25 second hold, the timer restarts at 0 so phase two gets its
                    // full duration.
                    if (m_fRaceChestAnimationTimer >= 0.25f)
                    {
                        m_fRaceChestAnimationTimer = 0.0f;
                        m_RaceChestAnimState = eAnimState.IN_PROGRESS;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// IDLE waits until m_fCoinsStart and then plays the coin holder's intro clip. IN_PROGRESS
    /// counts the number up along m_ScoreAnimatingCurve until m_fCoinsEnd, then marks the coins
    /// DONE, offers the leaderboard and stops the tick sound.
    /// </summary>
    void UpdateCoins()
    {
        switch (m_CoinAnimState)
        {
            case eAnimState.IDLE:
                {
                    m_fCoinAnimationTimer += Time.deltaTime;
                    if (m_fCoinAnimationTimer >= m_fCoinsStart)
                    {
                        m_CoinAnimState = eAnimState.IN_PROGRESS;
                        m_CoinHolderAnimation.Play();
                    }
                }
                break;
            case eAnimState.IN_PROGRESS:
                {
                    m_fCoinAnimationTimer += Time.deltaTime;
                    float fTimer = m_fCoinAnimationTimer;
                    // The tick-up sound is tried every counting frame, but only when there are
                    // coins to count.
                    if (m_nCoins > 0)
                    {
                        Main.AudioManager.TryPlaySound(cAudioManager.eSound.TICKUP, null, false);
                    }
                    if (fTimer >= m_fCoinsEnd)
                    {
                        fTimer = m_fCoinsEnd;
                        if (m_nCoins > 0)
                        {
                            // The character reacts with its fidget animation only when coins were
                            // earned.
                            CharacterAnim(m_nCharacterFidgetAnimName);
                        }
                        m_CoinAnimState = eAnimState.DONE;
                        TryOpenLeaderboardScreen();
                        Main.AudioManager.StopSound(cAudioManager.eSound.TICKUP);
                    }

                    // Example: with a start of 0.5 and an end of 2.0, at 1.25 s the raw fraction
                    // is 0.5. The shown count is the coin total times the curve value, truncated,
                    // so 250 coins at a curve value of 0.4 show 100.
                    float fLerp = (fTimer - m_fCoinsStart) / (m_fCoinsEnd - m_fCoinsStart);
                    fLerp = m_ScoreAnimatingCurve.Evaluate(fLerp);

                    // The remainder ramps from 0 to 1 once per m_fCoinEffectFrequency of progress;
                    // at progress 0.37 with 0.1 the curve is sampled near 0.7.
                    float fNumberCurveLerp = m_CoinEffectCurve.Evaluate((fLerp % m_fCoinEffectFrequency) / m_fCoinEffectFrequency);
                    m_Coin.localScale = ONE * Mathf.Lerp(1.0f, m_fCoinEffectScale, fNumberCurveLerp);

                    cGlobalData.SetFormattedNumber(m_CoinsText, (int)(m_nCoins * fLerp));
                }
                break;
        }
    }

    /// <summary>
    /// IDLE waits until m_fFlagsStart. If a race chest is involved it parks in WAITING until
    /// OnFlagExit; otherwise it finishes at once. IN_PROGRESS moves the bar from the pre-race flags
    /// to the current flags over m_fFlagsDuration.
    /// </summary>
    void UpdateFlags()
    {
        switch (m_FlagAnimState)
        {
            case eAnimState.IDLE:
                {
                    m_fFlagAnimationTimer += Time.deltaTime;
                    if (m_fFlagAnimationTimer >= m_fFlagsStart)
                    {
                        // The wait happens only when flags actually rose and a race chest is
                        // available. In that case the race finish screen is asked to play its flag
                        // exit, which leads back here through OnFlagExit.
                        bool bRaceChestExists = (m_nCurrentFlags > m_nPreviousFlags) && Main.MetagameManager.IsAnyRaceChestAvailable();
                        if (bRaceChestExists)
                        {
                            Main.RaceFinishScreen.TriggerFlagExit();
                            m_FlagAnimState = eAnimState.WAITING;
                        }   
                        else
                        {
                            m_FlagAnimState = eAnimState.DONE;
                            TryOpenLeaderboardScreen();
                        }
                        m_FlagHolderAnimation.Play();
                    }
                }
                break;
            case eAnimState.IN_PROGRESS:
                {
                    m_fFlagAnimationTimer += Time.deltaTime;
                    float fTimer = m_fFlagAnimationTimer;
                    if (m_fFlagAnimationTimer >= m_fFlagsDuration)
                    {
                        fTimer = m_fFlagsDuration;
                        m_FlagAnimState = eAnimState.DONE;
                        TryOpenLeaderboardScreen();

                        // Reaching exactly the target is the same case Refresh left in NONE, and
                        // it starts the race chest flight.
                        if (m_nCurrentFlags == m_nFlagsForChest)
                        {
                            PlayRaceChest();                            
                        }
                    }

                    // Example: with 3 flags before, 4 now and 5 per chest, at a curve value of 0.5
                    // the bar shows 3.5 / 5 = 0.7, labelled 3.
                    float fLerp = fTimer / m_fFlagsDuration;
                    fLerp = m_ScoreAnimatingCurve.Evaluate(fLerp);
                    float fFlags = Mathf.Lerp(m_nPreviousFlags, m_nCurrentFlags, fLerp);
                    // The bar only animates while the race chest flag image is shown.
                    if (m_RaceChestFlagImage.activeSelf)
                    {
                        m_ProgressBar.UpdateBar(fFlags / m_nFlagsForChest, (int)fFlags, m_nFlagsForChest);
                    }                    
                }
                break;
        }

        // Once the flags are past WAITING with the flag image hidden, the label shows the race
        // chest time left and is updated every frame. When a race chest becomes available, the
        // image comes back with the bar at the pre-race count.
        if (m_FlagAnimState > eAnimState.WAITING && !m_RaceChestFlagImage.activeSelf)
        {
            cGlobalData.SetFormattedTime(m_RaceChestProgressText, Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.RACE),
                                                                                Enums.eTimeFormat.HOURS_AND_MINUTES_AND_SECONDS);
            if (Main.MetagameManager.IsAnyRaceChestAvailable())
            {
                m_RaceChestFlagImage.SetActive(true);                
                m_ProgressBar.UpdateBar((float)m_nPreviousFlags / (float)m_nFlagsForChest, m_nPreviousFlags, m_nFlagsForChest);
            }
        }
    }

    /// <summary>
    /// Both sequences call this when they finish, so the leaderboard opens on whichever finishes
    /// last. It also needs COMPETITIVE_RACING_02 complete, the results page active and no page
    /// transition under way; it then replaces the race finish screen.
    /// </summary>
    void TryOpenLeaderboardScreen()
    {
        if (m_FlagAnimState == eAnimState.DONE && 
            m_CoinAnimState == eAnimState.DONE && 
            Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02) &&
            Main.UIManager.IsPageActive(cPage.ePage.RESULTS_SCREEN) &&
            !Main.UIManager.IsTransitioning())
        {
            Main.UIManager.ShowPage(cPage.ePage.LEADER_BOARD_SCREEN);
            Main.UIManager.HidePage(cPage.ePage.RACE_FINISH_SCREEN);
        }
    }

    void ProcessTelemetryEvents()
    {
        int nFinishedPosition = Main.RaceManager.m_PlayerController.GetFinishPosition();
        // Any positive finish position counts as a successful race; 0 or below does not.
        bool bRaceSuccessful = nFinishedPosition > 0;
        Main.RaceManager.ProcessTelemetryEvents(bRaceSuccessful);

        Main.RaceManager.ProcessCloudSaveCriteria();
    }

    /// <summary>
    /// Starts the race chest at the initial race chest holder with zero scale, takes a RACE chest
    /// from the pool, and resets UpdateRaceChest to IDLE at the start of phase one.
    /// </summary>
    void PlayRaceChest()
    {
        if (m_RaceChestInstance != null)
        {
            RemoveRaceChest();
        }

        m_RotatingRaceChestHolder.SetParent(m_InitialRaceChestHolder);
        m_RotatingRaceChestHolder.localPosition = ZERO;
        m_RotatingRaceChestHolder.localScale = ZERO;

        m_RaceChestInstance = Main.MetagameManager.GetChestFromPool(Enums.eChestType.RACE, false);
        m_RaceChestInstance.transform.SetParent(m_RotatingRaceChestHolder);
        m_RaceChestInstance.transform.localPosition = ZERO;
        m_RaceChestInstance.transform.localScale = ONE;
        m_RaceChestInstance.gameObject.SetActive(true);

        m_RaceChestAnimState = eAnimState.IDLE;
        m_fRaceChestAnimationTimer = 0.0f;
        m_bRaceChestMovingToCentre = true;
    }

    /// <summary>
    /// Does nothing when no race chest is held.
    /// </summary>
    void RemoveRaceChest()
    {
        if (m_RaceChestInstance != null)
        {
            Main.MetagameManager.ReturnChestToPool(m_RaceChestInstance, false);
            m_RaceChestInstance = null;
        }
    }

    /// <summary>
    /// Every two seconds, and only while the chest button is shown, this can switch the chest CTA
    /// on but never off. The wobble waits until the CHEST FTUE is complete and both chest flights
    /// are DONE, so it never starts while a chest is still flying in.
    /// </summary>
    void UpdateChestButton()
    {
        m_fChestButtonCTATimer -= Time.deltaTime;
        if (m_fChestButtonCTATimer <= 0.0f)
        {
            m_fChestButtonCTATimer = 2.0f;

            if (m_ChestButton.activeSelf == true)
            {
                if (m_ChestButton_CTA.activeSelf == false &&
                    m_ChestButton_CTA.activeSelf != Main.ChestsScreen.DisplayChestButtonCTA())
                {
                    m_ChestButton_CTA.SetActive(!m_ChestButton_CTA.activeSelf);
                }

                if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHEST) &&
                    m_ChestAnimState == eAnimState.DONE &&
                    m_RaceChestAnimState == eAnimState.DONE)
                {
                    TryWobbleChestButton();
                }
            }
        }
    }

    /// <summary>
    /// Disables every button on the results page, then re-enables only the chest button with the
    /// FTUE animator, pointer, foreground and its own canvas sorting. Refresh undoes this on the
    /// next showing.
    /// </summary>
    public void ShowChestFTUE()
    {
        Main.UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN).SetButtonsInteractable(false);
        m_ChestButtonComponent.interactable = true;
        m_ChestButton.GetComponent<Animator>().runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
        m_ChestFTUEPointer.SetActive(true);
        m_ChestButtonCanvas.overrideSorting = true;
        m_Foreground.SetActive(true);
    }

    /// <summary>
    /// Same as the chest version, but it also activates the build button, which FTUE layouts may
    /// hide, and plays its highlight animation.
    /// </summary>
    public void ShowBuildFTUE()
    {
        Main.UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN).SetButtonsInteractable(false);
        m_BuildButton.SetActive(true);
        m_BuildButtonFTUEAnimation.Play();
        m_BuildButtonComponent.interactable = true;
        m_BuildButton.GetComponent<Animator>().runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
        m_BuildFTUEPointer.SetActive(true);
        m_Foreground.SetActive(true);
        m_BuildButtonCanvas.overrideSorting = true;
    }

    /// <summary>
    /// Called when either chest lands; plays the button animation and brings the full-slots and
    /// normal CTAs in line with the chests screen.
    /// </summary>
    public void PlayChestButtonAnimation()
    {
        m_ChestButtonAnimation.Play();

        if (m_ChestButton_MaxCTA.activeSelf != Main.ChestsScreen.AllChestSlotsFull())
        {
            m_ChestButton_MaxCTA.SetActive(!m_ChestButton_MaxCTA.activeSelf);
        }

        if (m_ChestButton_CTA.activeSelf != Main.ChestsScreen.DisplayChestButtonCTA())
        {
            m_ChestButton_CTA.SetActive(!m_ChestButton_CTA.activeSelf);
        }
    }

    /// <summary>
    /// Only a WAITING flag sequence starts counting here, with its timer restarted so
    /// m_fFlagsDuration is measured from this call; the race chest flag animation plays in every
    /// case.
    /// </summary>
    public void OnFlagExit()
    {
        if (m_FlagAnimState == eAnimState.WAITING)
        {
            m_FlagAnimState = eAnimState.IN_PROGRESS;
            m_fFlagAnimationTimer = 0.0f;  
        }

        m_RaceChestFlagAnimation.Play();
    }
}
