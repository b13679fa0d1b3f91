/*
 * Drives a horizontally scrolling jetski picker. OnAwake builds one holder for each entry in
 * m_ScrollOrder plus one more for an unlock prompt. OnEnable fills the holders in order with
 * pooled jetskis the player may see, and OnDisable returns those jetskis to the pool.
 * CalculateTargetScroll snaps scrolling to whole holder spacings and Update drives it each frame,
 * while OnScrollChanged makes the holder nearest the centre the highlighted index and calls
 * Refresh to rebuild the name, ability, level, stats and button panels for it. Upgrading spends
 * coins and cards and then plays an Animation whose events animate the stats and level bars; FTUE
 * steps lock the buttons and point at one control at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using I2.Loc;

public class cJetskiSelectScreen : MonoBehaviour, IAwake
{
	/// <summary>
	/// Order in which jetskis may appear in the scroller. Entries the player can't see are skipped,
	/// so a scroll index does not equal a position in this list.
	/// </summary>
	public List<Enums.eJetski> m_ScrollOrder = new List<Enums.eJetski>();

	/// <summary>
	/// Cached count of m_ScrollOrder, taken in OnAwake. OnEnable loops only this far, so entries
	/// added to the list later are ignored.
	/// </summary>
	private int m_nScrollOrderCount;
	public ScrollRect m_ScrollRect;

	public RectTransform m_ScrollContent;
	/// <summary>
	/// Horizontal distance between holders in content space. Holder i sits at x = i * spacing, so
	/// content anchored at x = -i * spacing centres holder i.
	/// </summary>
	public float m_fContentSpacing;

	/// <summary>
	/// True between OnDragStart and OnDragEnd. While it is set, Update leaves the ScrollRect
	/// velocity to the user.
	/// </summary>
	private bool m_bDragging;
	/// <summary>
	/// When set, Update steers the velocity toward m_fTargetScroll. CalculateTargetScroll sets it;
	/// starting a drag or releasing one at speed clears it.
	/// </summary>
	private bool m_bGoToTarget;
	private float m_fTargetScroll;
	/// <summary>
	/// Counts down from 0.5 seconds after an arrow press. Once it reaches zero, a held arrow
	/// scrolls continuously.
	/// </summary>
	private float m_fDirectionButtonPressedTimer;
	private bool m_bRightButtonPressed;
	private bool m_bLeftButtonPressed;

	/// <summary>
	/// Per-holder state: the scene objects of one scroller slot plus the level, card and stat
	/// values Refresh and the upgrade animation show for it. Being a struct, it is copied out of
	/// m_ScrollJetskis, changed and written back, so edits to a copy alone do nothing.
	/// </summary>
	[System.Serializable]
	private struct sScrollJetski
	{
		public Transform m_ScrollJetskiHolder;
		public Transform m_JetskiMeshHolder;
		public Animation m_UpgradeAnimation;
		public cJetski m_Jetski;

		/// <summary>
		/// Null for the prompt slot and for slots OnEnable did not fill. CanPurchase and
		/// ShouldShowElementOnCondition check for that.
		/// </summary>
		public cJetskiData.cJetskiSetup m_JetskiSetup;
		public int m_nLevel;
		/// <summary>
		/// Cards held toward the next level, with m_nLevelMaxProgress as the cards needed. Both are
		/// -1 at level 7, so their ratio is 1.
		/// </summary>
		public int m_nLevelProgress;
		public int m_nLevelMaxProgress;

		public float m_fSpeed;
		public float m_fUpgradedSpeed;
		/// <summary>
		/// Speed before the last upgrade; Update lerps the displayed number from this to m_fSpeed.
		/// </summary>
		public float m_fOldSpeed;
		public float m_fFullyLevelledSpeed;
		public float m_fAcceleration;
		public float m_fUpgradedAcceleration;
		public float m_fOldAcceleration;
		public float m_fFullyLevelledAcceleration;

		/// <summary>
		/// Marks the extra slot that holds m_JetskiUnlockPrompt instead of a jetski.
		/// </summary>
		public bool m_bPrompt;
		public bool m_bOwns;

		public enum eElements
		{
			SPOTLIGHT,
			GOLD_BACKGROUND
		}

		/// <summary>
		/// True only for a premium jetski the player does not own; the prompt slot has no setup and
		/// returns false.
		/// </summary>
		public bool CanPurchase()
		{
			if (m_JetskiSetup != null && !m_bOwns && m_JetskiSetup.IsPremium())
				return true;

			return false;
		}

		/// <summary>
		/// SPOTLIGHT holds for purchasable jetskis and for the prompt. GOLD_BACKGROUND holds for
		/// non-premium jetskis and for slots with no setup. Any other value gives false.
		/// </summary>
		public bool ShouldShowElementOnCondition(eElements element)
		{
			switch (element)
			{
				case eElements.SPOTLIGHT:
					return CanPurchase() || m_bPrompt;
				case eElements.GOLD_BACKGROUND:
					if (m_JetskiSetup != null)
						return !m_JetskiSetup.IsPremium();
					else
						return true;
			}

			return false;
		}
	}
	/// <summary>
	/// One entry per holder made in OnAwake, m_ScrollOrder.Count + 1 in all. Only indices 0 to
	/// m_nLastJetskiScrollIndex are live after OnEnable.
	/// </summary>
	private List<sScrollJetski> m_ScrollJetskis = new List<sScrollJetski>();

	private Vector3 ZERO = new Vector3();
	private Vector3 ONE = new Vector3(1, 1, 1);
	/// <summary>
	/// Base holder scale. OnScrollChanged multiplies it by a scale curve, so the curves work as
	/// factors of this size.
	/// </summary>
	private Vector3 m_JetskiScale = new Vector3(750.0f, 750.0f, 750.0f);
	public Vector3 m_JetskiRotation = new Vector3(15.0f, 130.0f, -35.0f);
	public Vector3 m_JetskiOffset = new Vector3(0.0f, 0.0f, 0.0f);

	/// <summary>
	/// Copy of the saved equipped jetski, taken in OnEnable and changed in SelectButtonPressed.
	/// Refresh compares against it to choose between the Select and Selected buttons.
	/// </summary>
	private Enums.eJetski m_EquippedJetski;

	/// <summary>
	/// Scroll index of the holder nearest the centre. Nearly every method reads m_ScrollJetskis at
	/// this index, so it must stay within 0..m_nLastJetskiScrollIndex.
	/// </summary>
	private int m_nHighlightedJetskiScrollIndex;
	/// <summary>
	/// Last live scroll index. It sets the scroll range [-index * spacing, 0] and hides the right
	/// arrow at the end.
	/// </summary>
	private int m_nLastJetskiScrollIndex;

	public TextMeshProUGUI m_JetskiNameText;
	public TextMeshProUGUI m_JetskiLevelText;
	public TextMeshProUGUI m_JetskiLevelProgressText;

	public cProgressBar m_JetskiLevelProgress;
	/// <summary>
	/// Starts equal to m_fJetskiLevelProgressBarUpdateTime, which Update treats as idle. The drain
	/// and fill events reset it to 0 to run a lerp over one update time.
	/// </summary>
	private float m_fJetskiLevelProgressBarUpdateTimer;
	private float m_fJetskiLevelProgressBarUpdateTime = 1.0f;
	/// <summary>
	/// Picks the direction of that lerp: true empties the bar from 1 to 0, false fills it from 0 to
	/// the card ratio.
	/// </summary>
	private bool m_bJetskiLevelProgressBarDraining = true;
	public Image m_ProgressBar;
	public GameObject m_ProgressBarBackground;
	public GameObject m_CardSprite;
	public Material m_NormalProgressBarMaterial;
	public Material m_UpgradeProgressBarMaterial;

	public GameObject m_UpgradeButton;
	public TextMeshProUGUI m_UpgradeAmountText;

	public Button m_RightButton;
	public Button m_LeftButton;

	/// <summary>
	/// Display data for one ability, set in the inspector. OnAwake keys it by m_Ability into
	/// m_JetskiAbilitiesDisplayDictionary.
	/// </summary>
	[System.Serializable]
	public struct sJetskiAbilityDisplay
	{
		public Enums.eJetskiAbilities m_Ability;

		[TermsPopup("")]
		public string m_AbilityName;

		[TermsPopup("")]
		public string m_AbilityDescription;

		public Sprite m_AbilitySprite;
	}
	/// <summary>
	/// Filled in OnAwake. Refresh indexes it directly by each jetski's ability, so every ability
	/// used by a jetski needs an entry in m_JetskiAbilitiesDisplay.
	/// </summary>
	private Dictionary<Enums.eJetskiAbilities, sJetskiAbilityDisplay> m_JetskiAbilitiesDisplayDictionary = new Dictionary<Enums.eJetskiAbilities, sJetskiAbilityDisplay>();
	public List<sJetskiAbilityDisplay> m_JetskiAbilitiesDisplay = new List<sJetskiAbilityDisplay>();

	public Image[] m_JetskiAbilityIcons;
	public TextMeshProUGUI[] m_JetskiAbilityNameTexts;
	public TextMeshProUGUI[] m_JetskiAbilityDescriptionTexts;

	public GameObject m_StatsHolder;
	public GameObject m_PremiumSpecialHolder;

	public RectTransform m_SpeedBarHolder;
	public cProgressBar m_SpeedBarBackground;
	public cProgressBar m_SpeedBarMask;
	public cProgressBar m_SpeedBar;
	public cProgressBar m_SpeedUpgradeBar;
	/// <summary>
	/// Speed range from the standard movement data. InverseLerp maps a speed into it, so a speed at
	/// x draws an empty bar and one at y a full bar.
	/// </summary>
	private Vector2 m_SpeedRange = new Vector2();
	public GameObject m_SpeedBarWhiteEffect;
	public ParticleSystem[] m_SpeedBarPFX = new ParticleSystem[0];
	/// <summary>
	/// Emission modules cached from m_SpeedBarPFX in OnAwake; the bar effect events switch them on
	/// and off by index.
	/// </summary>
	private ParticleSystem.EmissionModule[] m_SpeedBarPFXEmission = new ParticleSystem.EmissionModule[0];
	/// <summary>
	/// Scales raw speed for the on-screen number, truncated to int: a speed of 20.7 with multiplier
	/// 5 shows 103.
	/// </summary>
	public int m_nSpeedTextMultiplier = 5;
	public TextMeshProUGUI m_SpeedText;
	/// <summary>
	/// Speed bar fill values: x drives m_SpeedBar, y m_SpeedUpgradeBar and z m_SpeedBarMask. Update
	/// lerps from the Old vector to the Target vector, writing into Current.
	/// </summary>
	private Vector3 m_fOldSpeedStatsProgress;
	private Vector3 m_fCurrentSpeedStatsProgress;
	private Vector3 m_fTargetSpeedStatsProgress;

	public RectTransform m_AccelerationBarHolder;
	public cProgressBar m_AccelerationBarBackground;
	public cProgressBar m_AccelerationBarMask;
	public cProgressBar m_AccelerationBar;
	public cProgressBar m_AccelerationUpgradeBar;
	private Vector2 m_AccelerationRange = new Vector2();
	public GameObject m_AccelerationBarWhiteEffect;
	public ParticleSystem[] m_AccelerationBarPFX = new ParticleSystem[0];
	public ParticleSystem.EmissionModule[] m_AccelerationBarPFXEmission = new ParticleSystem.EmissionModule[0];
	public int m_nAccelerationTextMultiplier = 5;
	public TextMeshProUGUI m_AccelerationText;
	/// <summary>
	/// Acceleration counterparts of the speed vectors, with the same x, y, z meaning.
	/// </summary>
	private Vector3 m_fOldAccelerationStatsProgress;
	private Vector3 m_fCurrentAccelerationStatsProgress;
	private Vector3 m_fTargetAccelerationStatsProgress;

	/// <summary>
	/// The screen's own Animation. UpgradeButtonPressed plays it, and its events call the methods
	/// in the Animation Events region.
	/// </summary>
	private Animation m_UpgradeAnimation;
	private float m_fStatsBarUpgradeTimer;
	/// <summary>
	/// Length in seconds of each stats bar lerp; Update divides the elapsed time by it.
	/// </summary>
	private float m_fStatsBarUpgradeDuration = 1.0f;
	/// <summary>
	/// Set by UpgradeStatsBar_Event to animate the bars and the speed and acceleration numbers. The
	/// next flag, set by UpgradeStatsNextUpgradeBar_Event, animates the bars only.
	/// </summary>
	private bool m_bUpgradingStatsMainBar;
	private bool m_bUpgradingStatsUpgradeBar;

	/// <summary>
	/// Layer of "Default", given back to each pooled jetski in OnDisable after it was shown on the
	/// UI layer.
	/// </summary>
	private int m_nDefaultLayer;

	/// <summary>
	/// Vertical offset and scale curves, evaluated at each holder's distance from the centre in
	/// half-spacings. The plain, premium and prompt pairs apply to owned, purchasable and prompt
	/// slots.
	/// </summary>
	public AnimationCurve m_VerticalPositionCurve;
	public AnimationCurve m_ScaleCurve;

	public AnimationCurve m_PremiumVerticalPositionCurve;
	public AnimationCurve m_PremiumScaleCurve;

	public AnimationCurve m_PromptVerticalPositionCurve;
	public AnimationCurve m_PromptScaleCurve;

	public GameObject m_SelectButton;
	public GameObject m_SelectedButton;
	public GameObject m_ChestButton;
	public GameObject m_BuyButton;
	public TextMeshProUGUI m_BuyPrice;
	public GameObject m_BuyDisabled;

	public Image m_GoldBackground;
	public cParticleEffectAlpha m_Spotlight;

	public GameObject m_NewCTAIcon;
	private Animation m_NewCTAIconAnimation;

	private bool m_bViewedNewJetski;
	/// <summary>
	/// Scroll indices, not jetski types, of shown jetskis not yet marked viewed. Refresh marks a
	/// jetski viewed when it is highlighted. Upgrading and closing remove entries.
	/// </summary>
	private List<int> m_JetskisViewed = new List<int>();

	public GameObject m_ScrollJetskiHolderPrefab;
	public GameObject m_JetskiUnlockPrompt;

	public GameObject m_Foreground;
	private Animator m_CurrentFTUEAnimator;
	public GameObject m_FTUE_UpgradePointer;
	public GameObject m_FTUE_SelectedPointer;
	public GameObject m_FTUE_RightArrowPointer;
	public GameObject m_FTUE_SelectPointer;

	/// <summary>
	/// COUNT stands for no active FTUE. ShowUpgradeFTUE and ShowSelectNewJetskiFTUE set a real
	/// type, and OnEnable resets it.
	/// </summary>
	private Enums.eFTUETypes m_FTUEType = Enums.eFTUETypes.COUNT;

	/// <summary>
	/// Set by IAP events and checked in Update, so the panels are rebuilt in Update rather than
	/// inside the event callback.
	/// </summary>
	private bool m_bRefreshRequired;

	public void OnAwake()
	{
		// Start up stuff		
		Main.JetskiSelectScreen = this;
		// The static Main references are set before the data reads below.
		Main.ClassInitialised(this);

		cJetskiData.sJetskiMovement jetskiMovement = Main.MetagameManager.GetJetskiData().m_JetskiMovement_Standard;
		// Copies only the maximum speed range and the acceleration range of standard movement;
		// every stat bar is scaled against these.
		m_SpeedRange.x = jetskiMovement.m_MaximumSpeedRange.x;
		m_SpeedRange.y = jetskiMovement.m_MaximumSpeedRange.y;
		m_AccelerationRange = jetskiMovement.m_AccelerationRange;

		m_nDefaultLayer = LayerMask.NameToLayer("Default");

		m_UpgradeAnimation = GetComponent<Animation>();
		m_NewCTAIconAnimation = m_NewCTAIcon.GetComponent<Animation>();

		// Build a dictionary of the ability display info that can be referenced by the ability enum
		for (int i = 0, c = m_JetskiAbilitiesDisplay.Count; i < c; i++)
		{
			// Dictionary.Add throws if two entries share an ability, so each ability may appear
			// once in m_JetskiAbilitiesDisplay.
			m_JetskiAbilitiesDisplayDictionary.Add(m_JetskiAbilitiesDisplay[i].m_Ability, m_JetskiAbilitiesDisplay[i]);
		}

		Vector3 scrollJetskiPosition = new Vector3();
		// One struct is reused: each Add stores a copy, so later changes to scrollJetski do not
		// touch entries already added.
		sScrollJetski scrollJetski = new sScrollJetski();

		m_nScrollOrderCount = m_ScrollOrder.Count;

		// Holders are laid out left to right at spacing steps from x = 0. With 10 scroll entries,
		// 11 holders are made at 0, s, …, 10s.
		for (int i = 0; i < m_nScrollOrderCount + 1; i++)	// +1 for the premium prompt
		{
			scrollJetski.m_ScrollJetskiHolder = Instantiate(m_ScrollJetskiHolderPrefab).transform;
			scrollJetski.m_ScrollJetskiHolder.SetParent(m_ScrollContent);
			scrollJetski.m_ScrollJetskiHolder.localPosition = scrollJetskiPosition;
			scrollJetski.m_ScrollJetskiHolder.localScale = m_JetskiScale;

			scrollJetski.m_UpgradeAnimation = scrollJetski.m_ScrollJetskiHolder.GetComponent<Animation>();

			// Expects the prefab's first child to hold its first child as the mesh holder; jetskis
			// and the prompt are parented there.
			scrollJetski.m_JetskiMeshHolder = scrollJetski.m_ScrollJetskiHolder.GetChild(0).GetChild(0);	// 0 is for the animation holder gameobject
			scrollJetski.m_JetskiMeshHolder.localPosition = ZERO;
			scrollJetski.m_JetskiMeshHolder.localScale = ONE;

			// Holders start hidden; OnEnable shows only those it fills.
			scrollJetski.m_ScrollJetskiHolder.gameObject.SetActive(false);
			scrollJetski.m_bPrompt = false;
			m_ScrollJetskis.Add(scrollJetski);

			scrollJetskiPosition.x += m_fContentSpacing;
		}

		// Cache particle system variables to make turning on/off faster in the animations
		m_SpeedBarPFXEmission = new ParticleSystem.EmissionModule[m_SpeedBarPFX.Length];
		for (int i = 0; i < m_SpeedBarPFX.Length; i++)
		{
			// EmissionModule is a struct that points at its particle system, so the cached copy
			// still changes the system when enabled is set later.
			m_SpeedBarPFXEmission[i] = m_SpeedBarPFX[i].emission;
		}

		m_AccelerationBarPFXEmission = new ParticleSystem.EmissionModule[m_AccelerationBarPFX.Length];
		for (int i = 0; i < m_AccelerationBarPFX.Length; i++)
		{
			m_AccelerationBarPFXEmission[i] = m_AccelerationBarPFX[i].emission;
		}
	}

	void OnEnable()
	{
		m_FTUEType = Enums.eFTUETypes.COUNT;
		// Refreshes the equipped jetski from save data each time the screen opens.
		m_EquippedJetski = Main.SaveDataPlayer.JetskiEquipped;

		// Content goes to x = 0 first; the correct x for the equipped jetski is set once the live
		// slots are known.
		Vector2 contentPosition = new Vector2(0.0f, 300f);
		m_ScrollContent.anchoredPosition = contentPosition;
		m_ScrollRect.enabled = true;

		// Next free slot index; it only advances for jetskis actually shown, so slots stay packed
		// with no gaps.
		int scrollJetski = 0;
		for (int i = 0; i < m_nScrollOrderCount; i++)
		{
			cJetskiData.cJetskiSetup jetskiSetup = Main.MetagameManager.GetJetskiData().GetJetskiSetup(m_ScrollOrder[i]);
			int nJetskiDataLevel = Main.SaveDataPlayer.GetJetskiLevel(m_ScrollOrder[i]);

			// That they don't own themselves and can actually purchase, don't show them, don't have the space for them
			if (!jetskiSetup.IsPremium() && nJetskiDataLevel == -1)
				continue;

			// Don't show premium jetskis before FTUE complete
			if (jetskiSetup.IsPremium() && nJetskiDataLevel < 0 && !Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SELECT_NEW_JETSKI))
				continue;

			sScrollJetski scrollJetskiLocal = m_ScrollJetskis[scrollJetski];
			scrollJetskiLocal.m_ScrollJetskiHolder.gameObject.SetActive(true);

			// Stores the slot index, matching how Refresh looks jetskis up in this list.
			if (!Main.SaveDataPlayer.GetJetskiViewed(m_ScrollOrder[i]))
				m_JetskisViewed.Add(scrollJetski);

			scrollJetskiLocal.m_Jetski = Main.CharacterManager.GetJetskiFromPool(m_ScrollOrder[i]);
			scrollJetskiLocal.m_Jetski.transform.SetParent(scrollJetskiLocal.m_JetskiMeshHolder);
			scrollJetskiLocal.m_Jetski.transform.localPosition = m_JetskiOffset;
			scrollJetskiLocal.m_Jetski.transform.localScale = ONE;
			scrollJetskiLocal.m_Jetski.transform.localEulerAngles = m_JetskiRotation;
			// Moves the pooled jetski to the UI layer for this screen; OnDisable puts it back on
			// Default.
			cGlobalData.SetLayerRecursively(scrollJetskiLocal.m_Jetski.transform, cGlobalData.Layer_UI);
			scrollJetskiLocal.m_Jetski.gameObject.SetActive(true);
			scrollJetskiLocal.m_Jetski.m_Animator.SetTrigger("Jetski_Idle_TitleScreen");

			// JETSKI_23 also has its m_BiplaneWings activated here and deactivated in OnDisable.
			if (m_ScrollOrder[i] == Enums.eJetski.JETSKI_23)
			{
				scrollJetskiLocal.m_Jetski.m_BiplaneWings.TriggerTimerActivate();
				scrollJetskiLocal.m_Jetski.m_BiplaneWings.TriggerActivate();
			}

			scrollJetskiLocal.m_bOwns = (nJetskiDataLevel >= 0);
			// Unowned premium jetskis are shown at level 0, so their stats read as a level 0
			// jetski.
			scrollJetskiLocal.m_nLevel = Mathf.Max(nJetskiDataLevel, 0);
			scrollJetskiLocal.m_JetskiSetup = jetskiSetup;
			scrollJetskiLocal.m_fSpeed = Main.MetagameManager.GetJetskiData().GetMaximumSpeedDisplay(m_ScrollOrder[i], scrollJetskiLocal.m_nLevel);
			scrollJetskiLocal.m_fAcceleration = Main.MetagameManager.GetJetskiData().GetMaximumAccelerationDisplay(m_ScrollOrder[i], scrollJetskiLocal.m_nLevel);
			// Level 7 is the top level throughout this class. These values size the background
			// bars that show the full stat range of each jetski.
			scrollJetskiLocal.m_fFullyLevelledSpeed = Main.MetagameManager.GetJetskiData().GetMaximumSpeedDisplay(m_ScrollOrder[i], 7);
			scrollJetskiLocal.m_fFullyLevelledAcceleration = Main.MetagameManager.GetJetskiData().GetMaximumAccelerationDisplay(m_ScrollOrder[i], 7);

			// Below the top level, the next level's stats and the card counts feed the upgrade
			// preview. At the top level the -1 values mark that there is nothing left to gain.
			if (scrollJetskiLocal.m_nLevel < 7)
			{
				scrollJetskiLocal.m_fUpgradedSpeed = Main.MetagameManager.GetJetskiData().GetMaximumSpeedDisplay(m_ScrollOrder[i], scrollJetskiLocal.m_nLevel + 1);
				scrollJetskiLocal.m_fUpgradedAcceleration = Main.MetagameManager.GetJetskiData().GetMaximumAccelerationDisplay(m_ScrollOrder[i], scrollJetskiLocal.m_nLevel + 1);
				scrollJetskiLocal.m_nLevelProgress = Main.SaveDataPlayer.GetJetskiCards(m_ScrollOrder[i]);
				scrollJetskiLocal.m_nLevelMaxProgress = Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(scrollJetskiLocal.m_nLevel);
			}
			else
			{
				// Max level
				scrollJetskiLocal.m_fUpgradedSpeed = -1.0f;
				scrollJetskiLocal.m_fUpgradedAcceleration = -1.0f;
				scrollJetskiLocal.m_nLevelProgress = -1;
				scrollJetskiLocal.m_nLevelMaxProgress = -1;
			}

			// Is this the selected jetski?
			if (scrollJetskiLocal.m_JetskiSetup.m_Type == m_EquippedJetski)
				m_nHighlightedJetskiScrollIndex = scrollJetski;

			scrollJetskiLocal.m_bPrompt = false;
			m_ScrollJetskis[scrollJetski] = scrollJetskiLocal;

			scrollJetski++;
		}

		// Show the unlock prompt after the jetskis
		if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SELECT_NEW_JETSKI))
		{
			sScrollJetski scrollJetskiPrompt = m_ScrollJetskis[scrollJetski];
			scrollJetskiPrompt.m_ScrollJetskiHolder.gameObject.SetActive(true);
			scrollJetskiPrompt.m_bPrompt = true;

			m_JetskiUnlockPrompt.transform.SetParent(scrollJetskiPrompt.m_JetskiMeshHolder);
			m_JetskiUnlockPrompt.transform.localPosition = m_JetskiOffset;
			m_JetskiUnlockPrompt.transform.localScale = ONE;
			m_JetskiUnlockPrompt.transform.localEulerAngles = m_JetskiRotation;

			m_JetskiUnlockPrompt.SetActive(true);

			m_ScrollJetskis[scrollJetski] = scrollJetskiPrompt;
			scrollJetski++;
		}
		else
		{
			m_JetskiUnlockPrompt.SetActive(false);
		}

		// With six live slots this is 5, and the content width 5 * spacing gives a scroll range
		// from 0 to -5 * spacing.
		m_nLastJetskiScrollIndex = scrollJetski - 1;
		m_ScrollContent.sizeDelta = new Vector2(m_fContentSpacing * m_nLastJetskiScrollIndex, 900.0f);

		// Centres the highlighted slot: index 3 with spacing 400 places the content at x = -1200,
		// and the snap target starts there too.
		contentPosition.x = m_nHighlightedJetskiScrollIndex * -m_fContentSpacing;
		m_ScrollContent.anchoredPosition = contentPosition;
		m_fTargetScroll = contentPosition.x;

		// Initialise the progress bars (we can use the same bars for both, they'll just be different sizes with different max percentages)
		float barWidth = m_SpeedBarHolder.rect.width;
		// Each bar gets a tenth of its holder's width and the full width, so the speed and
		// acceleration bars scale to their own holders.
		m_SpeedBarBackground.Initialise(barWidth * 0.1f, barWidth);
		m_SpeedBar.Initialise(barWidth * 0.1f, barWidth);
		m_SpeedUpgradeBar.Initialise(barWidth * 0.1f, barWidth);
		m_SpeedBarMask.Initialise(barWidth * 0.1f, barWidth);

		barWidth = m_AccelerationBarHolder.rect.width;
		m_AccelerationBarBackground.Initialise(barWidth * 0.1f, barWidth);
		m_AccelerationBar.Initialise(barWidth * 0.1f, barWidth);
		m_AccelerationUpgradeBar.Initialise(barWidth * 0.1f, barWidth);
		m_AccelerationBarMask.Initialise(barWidth * 0.1f, barWidth);

		m_JetskiLevelProgress.Initialise();

		// Refresh runs after the bars are initialised, because RefreshStatsBars writes to them.
		Refresh();

		Main.TitleScreen.m_bDisplayJetskiSelectCTA = false;

		ClearCurrentFTUEAnimator();

		// These handlers are removed in OnDisable; the pairing keeps one subscription per enable.
		Main.IAPHelper.OnAvailableProductsChanged += SetRefreshRequired;
		Main.IAPHelper.OnIAPuPacksUpdate += SetRefreshRequired;
		Main.IAPHelper.OnAnyPurchaseSuccess += SetRefreshRequired;
	}

	void OnDisable()
	{
		// Slots without a jetski are skipped, so this only returns jetskis placed on the UI layer
		// by OnEnable.
		for (int i = 0; i < m_ScrollJetskis.Count; i++)
		{
			if (m_ScrollJetskis[i].m_Jetski != null)
			{
				cGlobalData.SetLayerRecursively(m_ScrollJetskis[i].m_Jetski.transform, m_nDefaultLayer);

				if (m_ScrollJetskis[i].m_Jetski.m_Type == Enums.eJetski.JETSKI_23)
				{
					m_ScrollJetskis[i].m_Jetski.m_BiplaneWings.TriggerTimerDeactivate();
					m_ScrollJetskis[i].m_Jetski.m_BiplaneWings.TriggerDeactivate();
				}

				// CharacterManager and IAPHelper are checked for null here, unlike in OnEnable.
				if (Main.CharacterManager != null)
					Main.CharacterManager.ReturnJetskiToPool(m_ScrollJetskis[i].m_Jetski);

				m_ScrollJetskis[i].m_ScrollJetskiHolder.gameObject.SetActive(false);
			}
		}

		if (Main.IAPHelper != null)
		{
			Main.IAPHelper.OnAvailableProductsChanged -= SetRefreshRequired;
			Main.IAPHelper.OnIAPuPacksUpdate -= SetRefreshRequired;
			Main.IAPHelper.OnAnyPurchaseSuccess -= SetRefreshRequired;
		}
	}

	/// <summary>
	/// Rebuilds every panel for the highlighted slot. Prompt and purchasable slots get the chest or
	/// buy view with stats hidden. Owned slots get name, level, card progress, select state and
	/// stats bars. It also clears m_bRefreshRequired and resets the arrow buttons.
	/// </summary>
	void Refresh()
	{
		m_bRefreshRequired = false;

		// An arrow is toggled only when its shown state differs from the one wanted, so the
		// pressed flag clears just when the arrow appears or disappears. The left arrow hides at
		// index 0 and the right arrow at the last index.
		if (m_LeftButton.gameObject.activeSelf != (m_nHighlightedJetskiScrollIndex != 0))
		{
			m_LeftButton.gameObject.SetActive(!m_LeftButton.gameObject.activeSelf);
			m_bLeftButtonPressed = false;
		}

		if (m_RightButton.gameObject.activeSelf != (m_nHighlightedJetskiScrollIndex != m_nLastJetskiScrollIndex))
		{
			m_RightButton.gameObject.SetActive(!m_RightButton.gameObject.activeSelf);
			m_bRightButtonPressed = false;
		}

		// Skipped for the prompt slot, which has no setup; the previous name and ability texts
		// stay but the name object is hidden below.
		if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup != null)
		{
			m_JetskiNameText.SetText(LocalizationManager.GetTermTranslation(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup.m_Name));

			for (int i = 0; i < m_JetskiAbilityNameTexts.Length; i++)
			{
				m_JetskiAbilityNameTexts[i].SetText(LocalizationManager.GetTermTranslation(m_JetskiAbilitiesDisplayDictionary[m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup.m_Ability].m_AbilityName));
			}

			for (int i = 0; i < m_JetskiAbilityDescriptionTexts.Length; i++)
			{
				m_JetskiAbilityDescriptionTexts[i].SetText(LocalizationManager.GetTermTranslation(m_JetskiAbilitiesDisplayDictionary[m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup.m_Ability].m_AbilityDescription));
			}

			for (int i = 0; i < m_JetskiAbilityIcons.Length; i++)
			{
				m_JetskiAbilityIcons[i].sprite = m_JetskiAbilitiesDisplayDictionary[m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup.m_Ability].m_AbilitySprite;
			}
		}

		if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_bPrompt || m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].CanPurchase())
		{
			// The parent of the progress background is hidden as a whole for prompt and
			// purchasable slots; the owned branch turns it back on.
			m_ProgressBarBackground.transform.parent.gameObject.SetActive(false);

			m_NewCTAIcon.SetActive(false);
			m_SelectedButton.SetActive(false);
			m_SelectButton.SetActive(false);
			m_StatsHolder.SetActive(false);
			m_UpgradeButton.SetActive(false);

			if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_bPrompt)
			{
				m_JetskiNameText.gameObject.SetActive(false);
				m_ChestButton.SetActive(true);
				m_BuyButton.SetActive(false);
				m_PremiumSpecialHolder.SetActive(false);
			}
			else
			{
				m_JetskiNameText.gameObject.SetActive(true);
				m_ChestButton.SetActive(false);
				m_BuyButton.SetActive(true);
				m_PremiumSpecialHolder.SetActive(true);

				// The buy price depends on IAP data, which is why IAP events trigger a refresh.
				RefreshBuyButton(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup.m_PurchaseIDStem);
			}
		}
		else
		{
			// The activeSelf checks change objects only when their state differs.
			if (!m_JetskiNameText.gameObject.activeSelf)
				m_JetskiNameText.gameObject.SetActive(true);

			if (!m_ProgressBarBackground.transform.parent.gameObject.activeSelf)
				m_ProgressBarBackground.transform.parent.gameObject.SetActive(true);

			if (m_ChestButton.activeSelf)
				m_ChestButton.SetActive(false);

			if (!m_StatsHolder.activeSelf)
				m_StatsHolder.SetActive(true);

			if (m_BuyButton.activeSelf)
				m_BuyButton.SetActive(false);

			if (m_PremiumSpecialHolder.activeSelf)
				m_PremiumSpecialHolder.SetActive(false);

			UpdateLevelText_Event();

			// Owned slots always have a setup, so m_JetskiSetup is not null on this branch.
			if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup.m_Type == m_EquippedJetski)
			{
				// Highlighted Jetski is the equipped one
				m_SelectedButton.SetActive(true);
				m_SelectButton.SetActive(false);
			}
			else
			{
				m_SelectedButton.SetActive(false);
				m_SelectButton.SetActive(true);
			}

			// Got it "NEW"
			bool gotNew = false;
			// Every entry matching the highlighted index marks the jetski viewed in save data and
			// sets m_bViewedNewJetski, so CloseButtonPressed saves.
			for (int i = 0; i < m_JetskisViewed.Count; i++)
			{
				if (m_JetskisViewed[i] == m_nHighlightedJetskiScrollIndex)
				{
					gotNew = true;
					Main.SaveDataPlayer.SetJetskiViewed(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup.m_Type, true);
					m_bViewedNewJetski = true;
				}
			}

			m_NewCTAIcon.SetActive(gotNew);
			if (gotNew)
			{
				// Stopping, disabling and enabling before Play restarts the icon animation from
				// its start each time a new jetski is highlighted.
				m_NewCTAIconAnimation.Stop();
				m_NewCTAIconAnimation.enabled = false;
				m_NewCTAIconAnimation.enabled = true;
				m_NewCTAIconAnimation.Play();
			}

			// Setup level bits
			if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel < 7)
			{
				if (!m_JetskiLevelProgressText.gameObject.activeSelf)
					m_JetskiLevelProgressText.gameObject.SetActive(true);

				m_JetskiLevelProgressText.SetText(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelProgress.ToString() + " / " + m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelMaxProgress.ToString());

				// To start with
				float progress = (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelProgress / (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelMaxProgress;
				bool bCanLevelUp = progress >= 1.0f;
				m_JetskiLevelProgress.UpdateBar(progress);

				m_UpgradeButton.SetActive(bCanLevelUp);

				if (bCanLevelUp)
				{
					// The cost is shown only when an upgrade is possible; the upgrade material
					// marks the full bar.
					m_UpgradeAmountText.SetText(Main.MetagameManager.GetJetskiData().GetUpgradeCostToNextLevel(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel).ToString());
					m_ProgressBar.material = m_UpgradeProgressBarMaterial;
				}
				else
				{
					m_ProgressBar.material = m_NormalProgressBarMaterial;
				}

				m_ProgressBarBackground.SetActive(true);
				m_CardSprite.SetActive(true);
				m_ProgressBar.gameObject.SetActive(true);
			}
			else
			{
				// Hide the progress stuff if they're at max level
				m_JetskiLevelProgressText.gameObject.SetActive(false);
				m_ProgressBarBackground.SetActive(false);
				m_CardSprite.SetActive(false);
				m_ProgressBar.gameObject.SetActive(false);

				m_UpgradeButton.SetActive(false);
			}

			// Stops any running level bar lerp so it can't overwrite the bar value just set.
			m_fJetskiLevelProgressBarUpdateTimer = m_fJetskiLevelProgressBarUpdateTime;

			RefreshStatsBars();
		}
	}

	/// <summary>
	/// Sets the stats bars for the highlighted slot. When an upgrade is possible, x and y show the
	/// next level and the mask z shows the current level, previewing the gain. Otherwise all three
	/// show the current level. The background bar shows the level 7 value.
	/// </summary>
	private void RefreshStatsBars()
	{
		// At level 7 both counts are -1, so this is 1 and only the level check below keeps the top
		// level on the plain branch.
		float progress = (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelProgress / (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelMaxProgress;
		bool bCanLevelUp = progress >= 1.0f;

		if (!bCanLevelUp || m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel == 7)	// Max level?
		{
			// Example: with a range of 10 to 30, a speed of 20 gives 0.5 for all three bars.
			m_fCurrentSpeedStatsProgress.x = Mathf.InverseLerp(m_SpeedRange.x, m_SpeedRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fSpeed);
			m_fCurrentSpeedStatsProgress.y = m_fCurrentSpeedStatsProgress.x;
			m_fCurrentSpeedStatsProgress.z = m_fCurrentSpeedStatsProgress.x; ;

			m_fCurrentAccelerationStatsProgress.x = Mathf.InverseLerp(m_AccelerationRange.x, m_AccelerationRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fAcceleration);
			m_fCurrentAccelerationStatsProgress.y = m_fCurrentAccelerationStatsProgress.x;
			m_fCurrentAccelerationStatsProgress.z = m_fCurrentAccelerationStatsProgress.x; ;
		}
		else
		{
			m_fCurrentSpeedStatsProgress.x = Mathf.InverseLerp(m_SpeedRange.x, m_SpeedRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fUpgradedSpeed);
			m_fCurrentSpeedStatsProgress.y = m_fCurrentSpeedStatsProgress.x;
			m_fCurrentSpeedStatsProgress.z = Mathf.InverseLerp(m_SpeedRange.x, m_SpeedRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fSpeed);

			m_fCurrentAccelerationStatsProgress.x = Mathf.InverseLerp(m_AccelerationRange.x, m_AccelerationRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fUpgradedAcceleration);
			m_fCurrentAccelerationStatsProgress.y = m_fCurrentAccelerationStatsProgress.x;
			m_fCurrentAccelerationStatsProgress.z = Mathf.InverseLerp(m_AccelerationRange.x, m_AccelerationRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fAcceleration);
		}

		m_SpeedBar.UpdateBar(m_fCurrentSpeedStatsProgress.x);
		m_SpeedUpgradeBar.UpdateBar(m_fCurrentSpeedStatsProgress.y);
		m_SpeedBarMask.UpdateBar(m_fCurrentSpeedStatsProgress.z);

		m_AccelerationBar.UpdateBar(m_fCurrentAccelerationStatsProgress.x);
		m_AccelerationUpgradeBar.UpdateBar(m_fCurrentAccelerationStatsProgress.y);
		m_AccelerationBarMask.UpdateBar(m_fCurrentAccelerationStatsProgress.z);

		m_SpeedBarBackground.UpdateBar(Mathf.InverseLerp(m_SpeedRange.x, m_SpeedRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fFullyLevelledSpeed));
		m_AccelerationBarBackground.UpdateBar(Mathf.InverseLerp(m_AccelerationRange.x, m_AccelerationRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fFullyLevelledAcceleration));

		// Multiple the values for display
		m_SpeedText.SetText(((int)((float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fSpeed * (float)m_nSpeedTextMultiplier)).ToString());
		m_AccelerationText.SetText(((int)((float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fAcceleration * (float)m_nAccelerationTextMultiplier)).ToString());
	}

	/// <summary>
	/// Enables the buy price only when the product has a stem, no unresolved purchase, a found
	/// price and an IAPuPack whose content cPackValue.TryGetContent can read. Otherwise
	/// m_BuyDisabled is shown and the price text is left as it was.
	/// </summary>
	private void RefreshBuyButton(string idStem)
	{
		bool canPurchase = false;

		if (!string.IsNullOrEmpty(idStem) && Main.IAPHelper.GetUnresolvedPurchase(idStem) == null)
		{
			string price = Main.IAPHelper.SearchForPrice(idStem);
			Dictionary<string, object> iAPPack = Main.IAPHelper.SearchForIAPuPack(idStem);
			cPackValue.sContent content;

			if (price != null && iAPPack != null && cPackValue.TryGetContent(iAPPack, out content))
			{
				m_BuyPrice.SetText(price);
				canPurchase = true;
			}
		}

		m_BuyDisabled.SetActive(!canPurchase);
	}

	/// <summary>
	/// Equips the highlighted jetski, saves, closes the screen and returns to the title state. In
	/// an FTUE it also undoes the highlight on the button that FTUE pointed at.
	/// </summary>
	public void SelectButtonPressed()
	{
		// Update saved equipped Jetski
		m_EquippedJetski = m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup.m_Type;
		Main.SaveDataPlayer.JetskiEquipped = m_EquippedJetski;
		// ToggleCharacter is called with false and then true.
		Main.IslandManager.m_CurrentIsland.ToggleCharacter(false, true, false);
		Main.IslandManager.m_CurrentIsland.ToggleCharacter(true, true, false);

		if (m_FTUEType == Enums.eFTUETypes.UPGRADE_JETSKI)
		{
			m_Foreground.SetActive(false);
			m_SelectedButton.GetComponent<Canvas>().overrideSorting = false;
			m_FTUE_SelectedPointer.SetActive(false);
		}
		else if (m_FTUEType == Enums.eFTUETypes.SELECT_NEW_JETSKI)
		{
			m_Foreground.SetActive(false);
			m_SelectButton.GetComponent<Canvas>().overrideSorting = false;
			m_ScrollRect.GetComponent<Image>().enabled = true;
			m_FTUE_SelectPointer.SetActive(false);
		}

		Main.SaveDataManager.SaveGame();

		CloseButtonPressed();
		Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
	}

	/// <summary>
	/// Looks up the product for the highlighted jetski's purchase stem; nothing happens if the stem
	/// is empty.
	/// </summary>
	public void BuyButtonPressed()
	{
		string idStem = m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_JetskiSetup.m_PurchaseIDStem;

		if (!string.IsNullOrEmpty(idStem))
		{
			string productId = Main.IAPHelper.SearchForProductID(idStem);
			StartPurchasing(productId);
		}
	}

	/// <summary>
	/// An empty or null product id is ignored. Otherwise the click is recorded through
	/// VALVATOR.addEvent, with the last page and last button, or "None", before the purchase
	/// starts.
	/// </summary>
	private void StartPurchasing(string productID)
	{
		if (!string.IsNullOrEmpty(productID))
		{
			// Track the IAP click
			string lastButton = Main.ScreenEventHelper.LastButton;
			VALVATOR.addEvent("iap", "iap-click", Main.ScreenEventHelper.LastPage.ToString(), productID, null, null, lastButton == null ? "None" : lastButton);
			Main.IAPHelper.StartPurchasing(productID);
		}
	}

	/// <summary>
	/// Spends the level's coin cost, then raises the level, removes the cards for that level,
	/// recomputes the slot's stats and plays the upgrade Animation. The buttons and scrolling stay
	/// off until ReEnableButtons turns them back on.
	/// </summary>
	public void UpgradeButtonPressed()
	{
		// Can the upgrade be afforded?
		int levelUpCost = Main.MetagameManager.GetJetskiData().GetUpgradeCostToNextLevel(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel);
		// Example: 300 coins and a cost of 500 give -200, so the popup gets 200 as the shortfall
		// and UpgradeButtonPressed as the retry.
		int coinsNow = Main.SaveDataPlayer.Coins - levelUpCost;
		sScrollJetski scrollJetski = m_ScrollJetskis[m_nHighlightedJetskiScrollIndex];
		Enums.eJetski eJetskiType = scrollJetski.m_JetskiSetup.m_Type;

		if (coinsNow >= 0)
		{
			Main.SaveDataPlayer.Coins = coinsNow;
			Main.UIManager.UpdateText(cTextUpdater.eText.OVERALL_COINS, Main.SaveDataPlayer.Coins, false);
			// The id is the level after this upgrade, read before IncreaseJetskiLevel runs.
			string card_id = (Main.SaveDataPlayer.GetJetskiLevel(eJetskiType) + 1).ToString();
			VALVATOR.addEvent("card-levelup", "gc", "coins", eJetskiType.ToString(), levelUpCost, coinsNow, card_id);
		}
		else
		{
			Main.NotEnoughCoinsPopup.Show(-coinsNow, UpgradeButtonPressed);
			return;
		}

		// The card cost is read at the old level, before the level is raised.
		int progression = Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(scrollJetski.m_nLevel);

		Main.SaveDataPlayer.IncreaseJetskiLevel(eJetskiType);
		Main.SaveDataPlayer.RemoveJetskiCards(eJetskiType, progression);
		scrollJetski.m_nLevel = Main.SaveDataPlayer.GetJetskiLevel(eJetskiType);
		scrollJetski.m_fOldSpeed = scrollJetski.m_fSpeed;
		scrollJetski.m_fOldAcceleration = scrollJetski.m_fAcceleration;
		scrollJetski.m_fSpeed = Main.MetagameManager.GetJetskiData().GetMaximumSpeedDisplay(eJetskiType, scrollJetski.m_nLevel);
		scrollJetski.m_fAcceleration = Main.MetagameManager.GetJetskiData().GetMaximumAccelerationDisplay(eJetskiType, scrollJetski.m_nLevel);

		if (scrollJetski.m_nLevel < 7)
		{
			scrollJetski.m_fUpgradedSpeed = Main.MetagameManager.GetJetskiData().GetMaximumSpeedDisplay(eJetskiType, scrollJetski.m_nLevel + 1);
			scrollJetski.m_fUpgradedAcceleration = Main.MetagameManager.GetJetskiData().GetMaximumAccelerationDisplay(eJetskiType, scrollJetski.m_nLevel + 1);
			scrollJetski.m_nLevelProgress = Main.SaveDataPlayer.GetJetskiCards(eJetskiType);
			scrollJetski.m_nLevelMaxProgress = Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(scrollJetski.m_nLevel);
		}
		else
		{
			// Max level
			scrollJetski.m_fUpgradedSpeed = -1.0f;
			scrollJetski.m_fUpgradedAcceleration = -1.0f;
			scrollJetski.m_nLevelProgress = -1;
			scrollJetski.m_nLevelMaxProgress = -1;
		}

		m_ScrollJetskis[m_nHighlightedJetskiScrollIndex] = scrollJetski;

		// Refresh stats bars
		m_fOldSpeedStatsProgress = m_fCurrentSpeedStatsProgress;
		m_fTargetSpeedStatsProgress.x = m_fCurrentSpeedStatsProgress.x;
		m_fTargetSpeedStatsProgress.y = m_fCurrentSpeedStatsProgress.y;
		m_fTargetSpeedStatsProgress.z = m_fCurrentSpeedStatsProgress.x;

		m_fOldAccelerationStatsProgress = m_fCurrentAccelerationStatsProgress;
		m_fTargetAccelerationStatsProgress.x = m_fCurrentAccelerationStatsProgress.x;
		m_fTargetAccelerationStatsProgress.y = m_fCurrentAccelerationStatsProgress.y;
		m_fTargetAccelerationStatsProgress.z = m_fCurrentAccelerationStatsProgress.x;

		// Completes the UPGRADE_JETSKI FTUE; ReEnableButtons then points at the Selected button as
		// the next step.
		if (m_FTUEType == Enums.eFTUETypes.UPGRADE_JETSKI)
		{
			m_Foreground.SetActive(false);
			m_UpgradeButton.GetComponent<Button>().interactable = false;
			m_UpgradeButton.GetComponent<Canvas>().overrideSorting = false;
			m_FTUE_UpgradePointer.SetActive(false);
			ClearCurrentFTUEAnimator();

			Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.UPGRADE_JETSKI, true);
		}

		// Stop, disable and enable before Play, so the animation restarts from the start.
		m_UpgradeAnimation.Stop();
		m_UpgradeAnimation.enabled = false;
		m_UpgradeAnimation.enabled = true;
		m_UpgradeAnimation.Play();

		Main.AudioManager.TryPlaySound(cAudioManager.eSound.JETSKI_UPGRADE);
		// Buttons and dragging are locked while the upgrade Animation runs.
		Main.UIManager.TryGetPage(cPage.ePage.JETSKI_SELECT_SCREEN).SetButtonsInteractable(false);
		m_ScrollRect.enabled = false;

		// An upgraded jetski is no longer counted as new for this visit.
		for (int i = 0; i < m_JetskisViewed.Count; i++)
		{
			if (m_JetskisViewed[i] == m_nHighlightedJetskiScrollIndex)
			{
				m_JetskisViewed.RemoveAt(i);
				break;
			}
		}

		Main.SaveDataManager.SaveGame();
	}

	/// <summary>
	/// A press snaps to the nearest slot and then moves the target one slot right, within [-last *
	/// spacing, 0]. The 0.5-second timer starts the held-scroll mode in Update.
	/// </summary>
	public void RightButtonPressed()
	{
		// Don't allow changing jetskis until the equip FTUE is complete
		if (!m_RightButton.interactable)
			return;

		Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON);

		CalculateTargetScroll();
		// Example: spacing 400 with last index 5 clamps targets to [-2000, 0], so pressing right
		// at -2000 stays there.
		m_fTargetScroll = Mathf.Clamp(m_fTargetScroll - m_fContentSpacing, m_fContentSpacing * -m_nLastJetskiScrollIndex, 0.0f);
		m_fDirectionButtonPressedTimer = 0.5f;
		m_bRightButtonPressed = true;
	}

	/// <summary>
	/// After a held scroll, releasing snaps to the nearest slot. After a short tap, the target set
	/// by the press stands.
	/// </summary>
	public void RightButtonReleased()
	{
		if (!m_RightButton.interactable)
			return;

		m_bRightButtonPressed = false;

		// Are we still waiting for the held throttle to trigger?
		if (m_fDirectionButtonPressedTimer <= 0.0f)
			CalculateTargetScroll();
	}

	public void LeftButtonPressed()
	{
		// Don't allow changing jetskis until the equip FTUE is complete
		if (!m_LeftButton.interactable)
			return;

		Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON);

		CalculateTargetScroll();
		// Left moves the target one spacing toward 0, showing lower indices.
		m_fTargetScroll = Mathf.Clamp(m_fTargetScroll + m_fContentSpacing, m_fContentSpacing * -m_nLastJetskiScrollIndex, 0.0f);
		m_fDirectionButtonPressedTimer = 0.5f;
		m_bLeftButtonPressed = true;
	}

	public void LeftButtonReleased()
	{
		// Don't allow changing jetskis until the equip FTUE is complete
		if (!m_LeftButton.interactable)
			return;

		m_bLeftButtonPressed = false;

		// Are we still waiting for the held throttle to trigger?
		if (m_fDirectionButtonPressedTimer <= 0.0f)
			CalculateTargetScroll();
	}

	/// <summary>
	/// Saves and updates the title screen icon only if a new jetski was viewed during this visit.
	/// </summary>
	public void CloseButtonPressed()
	{
		m_JetskisViewed.Clear();

		if (m_bViewedNewJetski)
		{
			Main.SaveDataManager.SaveGame();
			Main.TitleScreen.RecalculateNewJetskiViewedIcon();
			m_bViewedNewJetski = false;
		}

		Main.UIManager.HidePage(cPage.ePage.JETSKI_SELECT_SCREEN);
	}

	public void OnDragStart()
	{
		m_bDragging = true;
		m_bGoToTarget = false;
	}

	/// <summary>
	/// A slow release snaps at once. A fast one lets the ScrollRect coast, and Update snaps once
	/// the speed drops below 200.
	/// </summary>
	public void OnDragEnd()
	{
		m_bDragging = false;

		if (Mathf.Abs(m_ScrollRect.velocity.x) < 100.0f)
			CalculateTargetScroll();
		else
			m_bGoToTarget = false;
	}

	/// <summary>
	/// Rounds the content x to the nearest multiple of the spacing, clamped to the live range. C# %
	/// keeps the sign of x: with spacing 400, x = -900 gives remainder -100 and target -800, while
	/// x = -1100 gives remainder -300, which is below -200, so the target is -1200.
	/// </summary>
	private void CalculateTargetScroll()
	{
		float remainder = m_ScrollContent.anchoredPosition.x % m_fContentSpacing;
		if (remainder < (m_fContentSpacing * -0.5f))
		{
			m_fTargetScroll = m_ScrollContent.anchoredPosition.x - (m_fContentSpacing + remainder);
		}
		else
		{
			m_fTargetScroll = m_ScrollContent.anchoredPosition.x - remainder;
		}
		m_fTargetScroll = Mathf.Clamp(m_fTargetScroll, m_fContentSpacing * -m_nLastJetskiScrollIndex, 0.0f);
		m_bGoToTarget = true;
	}

	/// <summary>
	/// For each holder, works out its distance from the centre in half-spacings. The nearest holder
	/// within one half-spacing becomes highlighted, and the distance drives its height and scale
	/// curves.
	/// </summary>
	public void OnScrollChanged(Vector2 scroll)
	{
		float smallestScalar = 1.0f;
		for (int i = 0; i < m_ScrollJetskis.Count; i++)
		{
			float content = m_ScrollContent.anchoredPosition.x + m_ScrollJetskis[i].m_ScrollJetskiHolder.localPosition.x;
			float halfSpacing = (m_fContentSpacing * 0.5f);
			// Example: spacing 400, content x -900, holder 2 at 800 gives |-100| / 200 = 0.5.
			float ratio = Mathf.Abs(content) / halfSpacing;

			// Check to see which one is closest to the centre
			if (ratio < smallestScalar)
			{
				smallestScalar = ratio;

				// Has the selected one changed?
				if (m_nHighlightedJetskiScrollIndex != i)
				{
					m_nHighlightedJetskiScrollIndex = i;
					// A new highlight resets the snap target to the nearest slot and rebuilds the
					// panels.
					CalculateTargetScroll();
					Refresh();

					// Got to equip the first jetski before seeing purchasable premium jetski(s)
					if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SELECT_NEW_JETSKI))
						SelectNewJetskiFTUESetup(m_nHighlightedJetskiScrollIndex == 0);
				}
			}

			Vector3 localPosition = m_ScrollJetskis[i].m_ScrollJetskiHolder.localPosition;
			bool boostEmpty = !m_ScrollJetskis[i].m_bPrompt && !m_ScrollJetskis[i].CanPurchase();

			if (boostEmpty)
			{
				// Curve values are scaled by 240 content units for height; the curves are
				// evaluated even for holders far from the centre, where the ratio is above 1.
				localPosition.y = m_VerticalPositionCurve.Evaluate(ratio) * 240.0f;
				m_ScrollJetskis[i].m_ScrollJetskiHolder.localPosition = localPosition;

				m_ScrollJetskis[i].m_ScrollJetskiHolder.localScale = m_ScaleCurve.Evaluate(ratio) * m_JetskiScale;
			}
			else if (m_ScrollJetskis[i].m_bPrompt)
			{
				localPosition.y = m_PromptVerticalPositionCurve.Evaluate(ratio) * 240.0f;
				m_ScrollJetskis[i].m_ScrollJetskiHolder.localPosition = localPosition;

				m_ScrollJetskis[i].m_ScrollJetskiHolder.localScale = m_PromptScaleCurve.Evaluate(ratio) * m_JetskiScale;
			}
			else
			{
				localPosition.y = m_PremiumVerticalPositionCurve.Evaluate(ratio) * 240.0f;
				m_ScrollJetskis[i].m_ScrollJetskiHolder.localPosition = localPosition;

				m_ScrollJetskis[i].m_ScrollJetskiHolder.localScale = m_PremiumScaleCurve.Evaluate(ratio) * m_JetskiScale;
			}
		}
	}

	/// <summary>
	/// Each frame it handles a pending IAP refresh or pack purchase, runs the stats and level bar
	/// lerps, steers scroll snapping and held arrows, and updates the background fades.
	/// </summary>
	void Update()
	{
		// The refresh and pack checks run only when UpdatePurchaseStartingScreen returns false.
		if(!Main.IAPHelper.UpdatePurchaseStartingScreen())
		{
			cPage jetSkiSelectScreen = Main.UIManager.TryGetPage(cPage.ePage.JETSKI_SELECT_SCREEN);

            if (m_bRefreshRequired)
                Refresh();

			// Checks if there's a pack purchase pending (has to have finished fading in)
			if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SELECT_NEW_JETSKI) && !jetSkiSelectScreen.IsInTransition() && Main.IAPHelper.HasAnyUnresolvedPackPurchases())
			{
				Main.UIManager.HidePage(cPage.ePage.SHOP_SCREEN);

				if (Main.GameManager.m_State == cGameManager.eState.CHESTS_SCREEN)
				{
					Main.UIManager.HidePage(cPage.ePage.CHESTS_SCREEN);
					Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
				}
				else if (Main.GameManager.m_State == cGameManager.eState.BUILD_SCREEN)
				{
					Main.UIManager.HidePage(cPage.ePage.BUILD_SCREEN);
					Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
				}
				else if (Main.GameManager.m_State == cGameManager.eState.CHARACTER_SELECT_DISPLAY)
				{
					Main.CharacterSelectScreen.Close();
				}
				else if (Main.GameManager.m_State == cGameManager.eState.JETSKI_SELECT)
				{
					// In the jetski select state, the highlighted jetski is equipped and the
					// screen closes.
					Main.JetskiSelectScreen.SelectButtonPressed();
				}
				else
				{
					Main.GameManager.ShopClosedForPackPresentation();
					Main.TitleScreen.Refresh();
					Main.BossBarScreen.Refresh();
					Main.UIManager.ShowPage(cPage.ePage.TITLE_SCREEN);
					Main.UIManager.ShowPage(cPage.ePage.BOSS_BAR_SCREEN);
				}
			}
		}
		
		// Upgrade the stats bars
		if (m_bUpgradingStatsMainBar || m_bUpgradingStatsUpgradeBar)
		{
			m_fStatsBarUpgradeTimer += Time.deltaTime;

			// Percent can pass 1 on the last frame; Vector3.Lerp and Mathf.Lerp clamp it, so the
			// bars finish exactly on target.
			float percent = m_fStatsBarUpgradeTimer / m_fStatsBarUpgradeDuration;

			// Lerp the stats progress
			m_fCurrentSpeedStatsProgress = Vector3.Lerp(m_fOldSpeedStatsProgress, m_fTargetSpeedStatsProgress, percent);
			m_SpeedBar.UpdateBar(m_fCurrentSpeedStatsProgress.x);
			m_SpeedUpgradeBar.UpdateBar(m_fCurrentSpeedStatsProgress.y);
			m_SpeedBarMask.UpdateBar(m_fCurrentSpeedStatsProgress.z);

			if (m_bUpgradingStatsMainBar)
				m_SpeedText.SetText(((int)(Mathf.Lerp(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fOldSpeed, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fSpeed, percent) * (float)m_nSpeedTextMultiplier)).ToString());

			m_fCurrentAccelerationStatsProgress = Vector3.Lerp(m_fOldAccelerationStatsProgress, m_fTargetAccelerationStatsProgress, percent);
			m_AccelerationBar.UpdateBar(m_fCurrentAccelerationStatsProgress.x);
			m_AccelerationUpgradeBar.UpdateBar(m_fCurrentAccelerationStatsProgress.y);
			m_AccelerationBarMask.UpdateBar(m_fCurrentAccelerationStatsProgress.z);

			if (m_bUpgradingStatsMainBar)
				m_AccelerationText.SetText(((int)(Mathf.Lerp(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fOldAcceleration, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fAcceleration, percent) * (float)m_nAccelerationTextMultiplier)).ToString());

			if (m_fStatsBarUpgradeTimer >= m_fStatsBarUpgradeDuration)
			{
				// If both flags are set, the main flag clears first and the upgrade flag clears on
				// the next frame, as the timer is already past the duration.
				if (m_bUpgradingStatsMainBar)
				{
					m_bUpgradingStatsMainBar = false;
				}
				else if (m_bUpgradingStatsUpgradeBar)
				{
					m_bUpgradingStatsUpgradeBar = false;
				}
			}
		}

		// Is the jetski level progress bar lerping?
		if (m_fJetskiLevelProgressBarUpdateTimer < m_fJetskiLevelProgressBarUpdateTime)
		{
			m_fJetskiLevelProgressBarUpdateTimer += Time.deltaTime;

			// Cap it
			if (m_fJetskiLevelProgressBarUpdateTimer > m_fJetskiLevelProgressBarUpdateTime)
				m_fJetskiLevelProgressBarUpdateTimer = m_fJetskiLevelProgressBarUpdateTime;

			float percent = m_fJetskiLevelProgressBarUpdateTimer / m_fJetskiLevelProgressBarUpdateTime;

			if (m_bJetskiLevelProgressBarDraining)
			{
				// Drain the level progress bar
				m_JetskiLevelProgress.UpdateBar(1.0f - percent);
			}
			else
			{
				// Fills to the card ratio, capped at 1 by Min; 12 of 10 cards fill only to 1.0. At
				// level 7 the bar fills fully.
				if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel < 7)
				{
					m_JetskiLevelProgress.UpdateBar(Mathf.Lerp(0.0f, ((float)Mathf.Min(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelProgress, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelMaxProgress) / (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelMaxProgress), percent));
				}
				else
				{
					m_JetskiLevelProgress.UpdateBar(Mathf.Lerp(0.0f, 1.0f, percent));
				}
			}
		}

		if (!m_bDragging)
		{
			if (m_bGoToTarget)
			{
				float delta = m_fTargetScroll - m_ScrollContent.anchoredPosition.x;

				// Is this where we want to go
				m_ScrollRect.velocity = new Vector2(Mathf.Lerp(m_ScrollRect.velocity.x, delta * 5.0f, 0.25f), 0.0f);
			}
			else
			{
				// Not really dragging, but still needs to check if we need to calculate target scroll
				if (Mathf.Abs(m_ScrollRect.velocity.x) < 200.0f)
					CalculateTargetScroll();
			}

			if (m_bRightButtonPressed || m_bLeftButtonPressed)
			{
				m_fDirectionButtonPressedTimer -= Time.deltaTime;

				if (m_fDirectionButtonPressedTimer <= 0.0f)
				{
					// Left gives +1 and right -1, so holding left scrolls at 1800 toward lower
					// indices; holding both gives 0.
					int direction = 0;
					if (m_bLeftButtonPressed)
						direction++;
					if (m_bRightButtonPressed)
						direction--;

					m_ScrollRect.velocity = new Vector2((float)direction * 1800.0f, 0.0f);
				}
			}
		}

		UpdateBackground();
	}

	/// <summary>
	/// Fades the spotlight and gold background by how far the highlighted slot sits from the
	/// centre, in half-spacings, signed by side.
	/// </summary>
	private void UpdateBackground()
	{
		float content = m_ScrollContent.anchoredPosition.x + m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_ScrollJetskiHolder.localPosition.x;
		float halfSpacing = (m_fContentSpacing * 0.5f);
		float scrollPercent = content / halfSpacing;

		float spotlightAlpha = GetAlphaForScrollCondition(scrollPercent, sScrollJetski.eElements.SPOTLIGHT);
		float m_GoldBackgroundAlpha = GetAlphaForScrollCondition(scrollPercent, sScrollJetski.eElements.GOLD_BACKGROUND);

		m_Spotlight.SetAlpha(spotlightAlpha);
		m_GoldBackground.color = new Color(1.0f, 1.0f, 1.0f, m_GoldBackgroundAlpha);
	}

	/// <summary>
	/// Gives 0 when the element's condition holds for the highlighted slot and its incoming
	/// neighbour, and 1 when it holds for neither. Across a change of condition it fades linearly
	/// and meets 0.5 at the handover. Example: the highlighted slot holds and the previous one does
	/// not, at +0.6 the value is 0.3. At +1 it is 0.5, and once the previous slot is highlighted at
	/// -1, the right branch gives 1 + (-1 * 0.5) = 0.5.
	/// </summary>
	private float GetAlphaForScrollCondition(float scrollPercentage, sScrollJetski.eElements element)
	{
		float condition = 1.0f;

		// Scrolling left
		if (scrollPercentage >= 0.0f)
		{
			if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].ShouldShowElementOnCondition(element))
			{
				// Slot 0 has no previous neighbour, so a holding slot there stays at 0.
				if (m_nHighlightedJetskiScrollIndex > 0)
				{
					if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex - 1].ShouldShowElementOnCondition(element))
					{
						condition = 0.0f;
					}
					else
					{
						condition = scrollPercentage * 0.5f;
					}
				}
				else
				{
					condition = 0.0f;
				}
			}
			else if (m_nHighlightedJetskiScrollIndex > 0)
			{
				if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex - 1].ShouldShowElementOnCondition(element))
				{
					condition = 0.5f + (1.0f - scrollPercentage) * 0.5f;
				}
			}
		}
		// Scrolling right
		else
		{
			if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].ShouldShowElementOnCondition(element))
			{
				// The last slot has no next neighbour, so a holding slot there stays at 0.
				if (m_nHighlightedJetskiScrollIndex < m_ScrollJetskis.Count - 1)
				{
					if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex + 1].ShouldShowElementOnCondition(element))
					{
						condition = 0.0f;
					}
					else
					{
						condition = Mathf.Abs(scrollPercentage) * 0.5f;
					}
				}
				else
				{
					condition = 0.0f;
				}
			}
			else if (m_nHighlightedJetskiScrollIndex < m_ScrollJetskis.Count - 1)
			{
				if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex + 1].ShouldShowElementOnCondition(element))
				{
					condition = 1.0f + (scrollPercentage * 0.5f);
				}
			}
		}

		return condition;
	}

	/// <summary>
	/// Restores input after the upgrade Animation. In the UPGRADE_JETSKI FTUE it moves the
	/// highlight and pointer to the Selected button instead of unlocking the page. In both cases it
	/// refreshes.
	/// </summary>
	private void ReEnableButtons()
	{
		if (m_FTUEType == Enums.eFTUETypes.UPGRADE_JETSKI)
		{
			m_Foreground.SetActive(true);
			m_SelectedButton.GetComponent<Button>().interactable = true;
			SetButtonFTUEController(m_SelectedButton.GetComponent<Button>().animator);
			m_SelectedButton.GetComponent<Canvas>().overrideSorting = true;
			m_FTUE_SelectedPointer.SetActive(true);
		}
		else
		{
			Main.UIManager.TryGetPage(cPage.ePage.JETSKI_SELECT_SCREEN).SetButtonsInteractable(true);
			m_ScrollRect.enabled = true;
		}

		Refresh();
	}

	#region FTUE

	/// <summary>
	/// Locks every page button except Upgrade, gives Upgrade the FTUE animator controller and draws
	/// it above the m_Foreground overlay by overriding sorting.
	/// </summary>
	public void ShowUpgradeFTUE()
	{
		m_FTUEType = Enums.eFTUETypes.UPGRADE_JETSKI;

		m_Foreground.SetActive(true);
		Main.UIManager.TryGetPage(cPage.ePage.JETSKI_SELECT_SCREEN).SetButtonsInteractable(false);
		m_UpgradeButton.GetComponent<Button>().interactable = true;
		SetButtonFTUEController(m_UpgradeButton.GetComponent<Button>().animator);
		m_UpgradeButton.GetComponent<Canvas>().overrideSorting = true;
		m_FTUE_UpgradePointer.SetActive(true);
	}

	public void ShowSelectNewJetskiFTUE()
	{
		m_FTUEType = Enums.eFTUETypes.SELECT_NEW_JETSKI;

		SelectNewJetskiFTUESetup(m_nHighlightedJetskiScrollIndex == 0);
	}

	/// <summary>
	/// The scroll phase lets only the right arrow work and points at it. The select phase lets only
	/// the Select button work, points at it and turns off the ScrollRect's Image. The left arrow is
	/// always disabled.
	/// </summary>
	private void SelectNewJetskiFTUESetup(bool bScrollPhase)
	{
		m_Foreground.SetActive(true);
		Main.UIManager.TryGetPage(cPage.ePage.JETSKI_SELECT_SCREEN).SetButtonsInteractable(false);
		m_LeftButton.interactable = false;

		if (bScrollPhase)
		{
			m_RightButton.interactable = true;
			SetButtonFTUEController(m_RightButton.animator);
			m_RightButton.GetComponent<Canvas>().overrideSorting = true;
			m_FTUE_RightArrowPointer.SetActive(true);
			m_SelectButton.GetComponent<Button>().interactable = false;
			m_SelectButton.GetComponent<Canvas>().overrideSorting = false;
			m_FTUE_SelectPointer.SetActive(false);
			m_ScrollRect.GetComponent<Image>().enabled = true;
		}
		else
		{
			m_RightButton.interactable = false;
			m_RightButton.GetComponent<Canvas>().overrideSorting = false;
			m_FTUE_RightArrowPointer.SetActive(false);
			m_SelectButton.GetComponent<Button>().interactable = true;
			SetButtonFTUEController(m_SelectButton.GetComponent<Button>().animator);
			m_SelectButton.GetComponent<Canvas>().overrideSorting = true;
			m_FTUE_SelectPointer.SetActive(true);
			m_ScrollRect.GetComponent<Image>().enabled = false;
		}
	}

	/// <summary>
	/// Only one button holds the FTUE controller at a time; the previous one gets the shared
	/// controller back before the swap.
	/// </summary>
	private void SetButtonFTUEController(Animator animator)
	{
		if(m_CurrentFTUEAnimator != null)
		{
			ClearCurrentFTUEAnimator();
		}

		m_CurrentFTUEAnimator = animator;
		m_CurrentFTUEAnimator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
	}

	private void ClearCurrentFTUEAnimator()
	{
		if (m_CurrentFTUEAnimator == null)
			return;

		m_CurrentFTUEAnimator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
		m_CurrentFTUEAnimator = null;
	}
	#endregion

	#region Animation Events
	/// <summary>
	/// Starts the main stats lerp from the Old and Target vectors set in UpgradeButtonPressed.
	/// </summary>
	public void UpgradeStatsBar_Event()
	{
		m_bUpgradingStatsMainBar = true;
		m_fStatsBarUpgradeTimer = 0.0f;
	}

	/// <summary>
	/// After an upgrade, if the cards already cover the next level too, starts a second lerp moving
	/// x and y to the next preview while the mask z stays where the first lerp left it.
	/// </summary>
	public void UpgradeStatsNextUpgradeBar_Event()
	{
		// Don't display the upgraded stats before really levelled up - too spoilerish
		if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel < 7)
		{
			float progress = (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelProgress / (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelMaxProgress;
			bool bCanLevelUp = progress >= 1.0f;

			if (bCanLevelUp)
			{
				m_bUpgradingStatsUpgradeBar = true;
				m_fStatsBarUpgradeTimer = 0.0f;

				m_fOldSpeedStatsProgress = m_fCurrentSpeedStatsProgress;
				m_fTargetSpeedStatsProgress.x = Mathf.InverseLerp(m_SpeedRange.x, m_SpeedRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fUpgradedSpeed);
				m_fTargetSpeedStatsProgress.y = m_fTargetSpeedStatsProgress.x;	// Same as main target

				m_fOldAccelerationStatsProgress = m_fCurrentAccelerationStatsProgress;
				m_fTargetAccelerationStatsProgress.x = Mathf.InverseLerp(m_AccelerationRange.x, m_AccelerationRange.y, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_fUpgradedAcceleration);
				m_fTargetAccelerationStatsProgress.y = m_fTargetAccelerationStatsProgress.x;	// Same as main target
			}
		}
	}

	/// <summary>
	/// Plays the highlighted holder's own upgrade Animation.
	/// </summary>
	public void PlayUpdateJetskiAnimation_Event()
	{
		m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_UpgradeAnimation.Play();
	}

	public void UpdateLevelText_Event()
	{
		// The stored level is 0-based, so level 0 is shown as 1.
		if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel < 7)
			m_JetskiLevelText.SetText(string.Format(ScriptLocalization.UI_JETSKI_SELECT.Level, m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel + 1));
		else
			m_JetskiLevelText.SetText(ScriptLocalization.UI_JETSKI_SELECT.MaxLevel);
	}

	public void UpdateLevelProgressText_Event()
	{
		if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel < 7)
			m_JetskiLevelProgressText.SetText(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelProgress.ToString() + " / " + m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelMaxProgress.ToString());
		else
		{
			// At level 7, the progress text shows the complete string and the bar pieces are
			// hidden.
			m_JetskiLevelProgressText.SetText(ScriptLocalization.UI_BOSS_BAR.complete);
			m_ProgressBarBackground.SetActive(false);
			m_CardSprite.SetActive(false);
			m_ProgressBar.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starts the level bar lerp from full to empty over one update time.
	/// </summary>
	public void DrainLevelProgressBar_Event()
	{
		m_bJetskiLevelProgressBarDraining = true;
		m_fJetskiLevelProgressBarUpdateTimer = 0.0f;
	}

	/// <summary>
	/// Starts the level bar lerp from empty to the card ratio, choosing the upgrade material if the
	/// cards already cover another level.
	/// </summary>
	public void FillLevelProgressBar_Event()
	{
		m_bJetskiLevelProgressBarDraining = false;
		m_fJetskiLevelProgressBarUpdateTimer = 0.0f;

		if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel < 7)
		{
			float progress = (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelProgress / (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelMaxProgress;
			bool bCanLevelUp = progress >= 1.0f;

			if (bCanLevelUp)
			{
				m_ProgressBar.material = m_UpgradeProgressBarMaterial;
			}
			else
			{
				m_ProgressBar.material = m_NormalProgressBarMaterial;
			}
		}

		m_NewCTAIcon.SetActive(false);
	}

	public void CalculateUpgradeButtonActive_Event()
	{
		// Same rule as Refresh: the Upgrade button shows only below level 7 with enough cards, and
		// the cost text is updated then.
		if (m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel < 7)
		{
			float progress = (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelProgress / (float)m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevelMaxProgress;
			bool bCanLevelUp = progress >= 1.0f;
			m_UpgradeButton.SetActive(bCanLevelUp);

			if (bCanLevelUp)
				m_UpgradeAmountText.SetText(Main.MetagameManager.GetJetskiData().GetUpgradeCostToNextLevel(m_ScrollJetskis[m_nHighlightedJetskiScrollIndex].m_nLevel).ToString());
		}
		else
		{
			m_UpgradeButton.SetActive(false);
		}
	}

	/// <summary>
	/// Turns on each bar's particles and white effect only if the mask target differs from its
	/// starting value; otherwise the white effect is turned off.
	/// </summary>
	public void ActivateBarPFX_Event()
	{
		// Only if we're making a change
		if (m_fOldSpeedStatsProgress.z != m_fTargetSpeedStatsProgress.z)
		{
			for (int i = 0; i < m_SpeedBarPFX.Length; i++)
			{
				m_SpeedBarPFXEmission[i].enabled = true;
			}

			m_SpeedBarWhiteEffect.SetActive(true);
		}
		else
		{
			m_SpeedBarWhiteEffect.SetActive(false);
		}

		// Only if we're making a change
		if (m_fOldAccelerationStatsProgress.z != m_fTargetAccelerationStatsProgress.z)
		{
			for (int i = 0; i < m_AccelerationBarPFX.Length; i++)
			{
				m_AccelerationBarPFXEmission[i].enabled = true;
			}

			m_AccelerationBarWhiteEffect.SetActive(true);
		}
		else
		{
			m_AccelerationBarWhiteEffect.SetActive(false);
		}

	}

	/// <summary>
	/// Turns off emission on every cached particle module; the white effects keep their state.
	/// </summary>
	public void DeactivateBarPFX_Event()
	{
		for (int i = 0; i < m_SpeedBarPFX.Length; i++)
		{
			m_SpeedBarPFXEmission[i].enabled = false;
		}

		for (int i = 0; i < m_AccelerationBarPFX.Length; i++)
		{
			m_AccelerationBarPFXEmission[i].enabled = false;
		}
	}

	#endregion Animation Events

	/// <summary>
	/// Subscribed to the IAP events in OnEnable; it only sets the flag Update checks.
	/// </summary>
	private void SetRefreshRequired()
	{
		m_bRefreshRequired = true;
	}
}
