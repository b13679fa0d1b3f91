/*
 * Drives one UI page. Awake registers it with the UI manager under m_Page, collects buttons,
 * sliders, animations and text updaters from its children, and hides its first child, the page
 * object. Show activates that child, locks its controls and fires the TransitionIn trigger. The
 * animator's cPageStaticOn state then calls TransitionInComplete, which unlocks the controls,
 * stops the animator and tells the game manager. Hide and ForceHide start the out transition, and
 * cPageStaticOff calls TransitionOutComplete, which deactivates the child and reports to the game
 * manager. The two transition flags keep repeated Show or Hide calls from restarting an animation.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class cPage : MonoBehaviour
{
	/// <summary>
	/// Start gives START_NEW_GAME_SCREEN and CREATE_CLOUD_SAVE_DATA_SCREEN a fixed sorting order,
	/// and Show treats TRANSITION_SCREEN on its own.
	/// </summary>
	public enum ePage
	{
		NOT_SET,
		CHARACTER_SELECT_SCREEN,
		CHARACTER_WON_SCREEN,
		CONTINUE_SCREEN,
		CREDITS_SCREEN,
		DISABLE_ADS_SCREEN,
		FRAMERATE_OVERLAY_SCREEN,
		FREE_GIFT_SCREEN,
		NEWS_SCREEN,
		GENERIC_CREDITS_SCREEN,
		GENERIC_CURRENCY_SCREEN,
		GENERIC_FULL_SCREEN_LAYOUT,
		GENERIC_HUD_BOTTOM_LEFT_SCREEN,
		GENERIC_HUD_BOTTOM_RIGHT_SCREEN,
		GENERIC_ITEM_SCREEN,
		GENERIC_LOCKER_SCREEN,
		GENERIC_POPUP_SCREEN,
		GENERIC_RESULTS_SCREEN,
		GENERIC_SELECT_EQUIP_SCREEN,
		GENERIC_SETTINGS_SCREEN,
		GENERIC_TITLE_SCREEN,
		GENERIC_TRANSITION_SCREEN,
		LOCKER_SCREEN,
		PURCHASE_STARTING_SCREEN,
		RATE_ME_SCREEN,
		RESULTS_SCREEN,
		SETTINGS_SCREEN,
		TITLE_SCREEN,
		TRANSITION_SCREEN,
		VIDEO_LOADING_SCREEN,
		ALLOW_NOTIFICATIONS_SCREEN,
		GAMEPLAY_DEBUG_SCREEN,
		PICKUP_OVERLAY_SCREEN,
		GAMEPLAY_SCREEN,
		COUNTDOWN_SCREEN,
		JETSKI_SELECT_SCREEN,
		RACEENTRY_SCREEN,
		JETSKI_POPUP_SCREEN,
		CHESTS_SCREEN,
		SHOP_SCREEN,
		BUILD_SCREEN,
		NOT_ENOUGH_COINS_SCREEN,
		JETSKI_CUSTOMIZATION_SCREEN,
		LOCKED_ENVIRONMENT_SCREEN,
		CHEST_POPUP_SCREEN,
		CELEBRATION_SCREEN,
		AGE_GATE_SCREEN,
		CHEST_REWARD_SCREEN,
		NOT_ENOUGH_GEMS_SCREEN,
		BOSSRACEENTRY_SCREEN,
		PAUSE_SCREEN,
		E_PRIVACY_SCREEN,
		PRIVACY_SETTINGS_SCREEN,
		DEBUG_SCREEN,
		NOT_ENOUGH_SPANNERS_SCREEN,
		TITLE_TRANSITION_SCREEN,
		TITLE_TRANSITION_REVERSE_SCREEN,
		RESTORE_SAVE_SCREEN,
		TITLE_FTUE_SCREEN,
		UPGRADE_PROMPT_POPUP_SCREEN,
		BUILD_FTUE_POPUP_SCREEN,
		CHEST_FTUE_POPUP_SCREEN,
		TITLE_FTUE_POPUP_SCREEN,
		JETSKI_FTUE_POPUP_SCREEN,
		RETRY_SCREEN,
		RACE_FINISH_SCREEN,
		NAME_ENTRY_POPUP_SCREEN,
		BOSS_BAR_SCREEN,
		ENVIRONMENT_UNLOCK_SCREEN,
		COUNTRY_SETTINGS_SCREEN,
		QUIT_SCREEN,
		CREATE_CLOUD_SAVE_DATA_SCREEN,
		START_NEW_GAME_SCREEN,
		INTERNET_CONNECTION_SCREEN,
		BOSS_BAR_POP_UP_SCREEN,
		LEADER_BOARD_SCREEN,
		G_D_P_R_SETTINGS_SCREEN,
		UPDATE_BANNER_SCREEN,
		DAILY_BONUS_SCREEN,
		PRIVO_SCREEN,
		GEMS_PURCHASE_SCREEN,
		COUPON_CONVERSION_SCREEN,
		COUPON_ENTRY_POPUP_SCREEN,
		RACE_TYPE_POP_UP_SCREEN,
		WHATS_NEW_SCREEN,
		RACE_TYPE_ANNOUNCEMENT_SCREEN,
	};

	/// <summary>
	/// Hidden in the inspector but still public. Awake registers the page under whatever value this
	/// holds at that moment.
	/// </summary>
	[HideInInspector]
	public cPage.ePage m_Page = ePage.NOT_SET;
	/// <summary>
	/// First child of this transform. Its active state is what Show, Hide and IsPageActive test,
	/// and Start expects a Canvas on it.
	/// </summary>
	private GameObject m_PageObject;

	private Animator m_Animator;
	public RuntimeAnimatorController m_AnimatorController;

	/// <summary>
	/// Show clears the out flag and Hide or ForceHide clear the in flag, so after any of them at
	/// most one flag is set.
	/// </summary>
	private bool m_bIsTransitioningIN = false;
	private bool m_bIsTransitioningOUT = false;

	/// <summary>
	/// Counts only the Show calls that get past the early return.
	/// </summary>
	private int m_nShownCount = 0;

	private cSlider[] m_Sliders;
	private Button[] m_ButtonComponents;

	private cGameManager m_GameManager;
	private cUIManager m_UIManager;

	/// <summary>
	/// Legacy Animations switched to AlwaysAnimate while shown and back to BasedOnRenderers after
	/// the out transition. Any Animation tagged KeepAnimationCullingType is left out.
	/// </summary>
	private List<Animation> m_Animations = new List<Animation>(8);
	private List<cTextUpdater> m_TextToUpdate = new List<cTextUpdater>(8);

	/// <summary>
	/// Keyed by the int value of the enum. Only globally accessible controls are added, and the
	/// first one found for a key keeps it.
	/// </summary>
	private Dictionary<int, cButton> m_ButtonReferences = new Dictionary<int, cButton>(16);
	private Dictionary<int, cSlider> m_SliderReferences = new Dictionary<int, cSlider>(4);

	/// <summary>
	/// The trigger hashes are computed once per instance, so each SetTrigger call skips the string
	/// lookup.
	/// </summary>
	private int m_TransitionInTrigger = Animator.StringToHash("TransitionIn");
	private int m_TransitionOutTrigger = Animator.StringToHash("TransitionOut");
	/// <summary>
	/// -1 means no state name was given, and in that case ForceHide only resets the triggers.
	/// </summary>
	private int m_TransitionOutStateHash = -1;
	public string m_TransitionOutStateName;

	private void Awake()
	{
		m_GameManager = Main.GameManager;
		m_UIManager = Main.UIManager;
		// Main.UIManager must already be set, because Awake uses it straight away.
		m_UIManager.RegisterPage(m_Page, this);

		// The page needs at least one child, and the first child is taken as the page object.
		m_PageObject = transform.GetChild(0).gameObject;

		m_Animator = gameObject.GetComponent<Animator>();

		// An Animator is added when missing, so m_Animator is never null after this point.
		if (m_Animator == null)
		{
			m_Animator = gameObject.AddComponent<Animator>();
		}

		if (m_AnimatorController == null)
		{
			Debug.LogError("Page " + m_Page + " Animator not assigned!", gameObject);
		}
		else
		{
			m_Animator.runtimeAnimatorController = m_AnimatorController;
		}

		if (m_Animator.runtimeAnimatorController == null)
		{
			Debug.LogError("Page " + m_Page + " Animator not assigned!", gameObject);
		}

		// Unscaled time lets transitions play while Time.timeScale is zero. The animator stays
		// disabled until a transition starts.
		m_Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		m_Animator.enabled = false;

		// Every search includes inactive children, and all of it runs before the page object is
		// hidden below.
		SetupButtonReferences();
		SetupSlidersReferences();
		SetupAnimationReferences();
		SetupTextToUpdate();
		// OnAwake runs on every IAwake component under the page, inactive ones included.
		AwakeScripts();

		if (string.IsNullOrEmpty(m_TransitionOutStateName) == false)
		{
			m_TransitionOutStateHash = Animator.StringToHash(m_TransitionOutStateName);
		}

		// Every page starts hidden. Within this class, only Show activates it.
		m_PageObject.SetActive(false);
	}

	private void Start()
	{
		// These two pages get order 999 so they draw above the others. Every other page sorts by
		// sibling index, so the fourth child of the parent gets order 3.
		if ((m_Page == cPage.ePage.START_NEW_GAME_SCREEN) ||
			(m_Page == cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN))
		{
			m_PageObject.GetComponent<Canvas>().sortingOrder = 999;
		}
		else
		{
			m_PageObject.GetComponent<Canvas>().sortingOrder = transform.GetSiblingIndex();
		}

		// The component has no Update, so disabling it stops nothing. Show and Hide are called
		// directly on it.
		enabled = false;
	}

	public void Show()
	{
		// A page that is visible and not leaving is left alone. A page part-way through its out
		// transition is shown again, which restarts the in transition.
		if (m_PageObject.activeInHierarchy == true &&
			m_bIsTransitioningOUT == false)
		{
			return;
		}

		m_PageObject.SetActive(true);

		// Controls stay locked until TransitionInComplete unlocks them.
		SetButtonsInteractable(false);
		SetSlidersInteractable(false);

		SetAnimationsCulling(AnimationCullingType.AlwaysAnimate);

		int _textCount = m_TextToUpdate.Count;

		// Text updaters flagged for refresh get a fresh value before the page appears.
		for (int t = 0; t < _textCount; t++)
		{
			m_TextToUpdate[t].Update();
		}

		if (m_Animator)
		{
			m_Animator.enabled = true;
			m_Animator.SetTrigger(m_TransitionInTrigger);
			m_bIsTransitioningIN = true;
			m_bIsTransitioningOUT = false;
		}

		m_nShownCount++;

		// Only the transition screen turns the GameEventSystem input blocker on. Showing any other
		// page turns it off.
		if (m_Page == ePage.TRANSITION_SCREEN)
		{
			Main.InputManager.SetInputBlockerActive(cInputManager.InputBlocker.GameEventSystem, true);
		}
		else
		{
			Main.InputManager.SetInputBlockerActive(cInputManager.InputBlocker.GameEventSystem, false);
		}
	}

	public void Hide()
	{
		// Skips pages that are already hidden or already leaving, so a second Hide cannot fire the
		// out trigger again.
		if (m_PageObject.activeInHierarchy == false ||
			m_bIsTransitioningOUT == true)
		{
			return;
		}

		if (m_Animator)
		{
			m_Animator.enabled = true;
			m_Animator.SetTrigger(m_TransitionOutTrigger);
			m_bIsTransitioningOUT = true;
		}
		else
		{
			// This path deactivates at once and skips TransitionOutComplete, so
			// PageTransitionOutEnded is not reported.
			m_PageObject.SetActive(false);
		}
			
		SetButtonsInteractable(false);
		SetSlidersInteractable(false);

		m_bIsTransitioningIN = false;
	}

	public void ForceHide()
	{
		if (m_PageObject.activeInHierarchy == false ||
			m_bIsTransitioningOUT == true)
		{
			return;
		}

		if (m_Animator)
		{
			m_Animator.enabled = true;
			// Clearing both triggers keeps a pending TransitionIn from firing later. If a state
			// name was set, that state is played at once instead of waiting on a trigger.
			m_Animator.ResetTrigger(m_TransitionOutTrigger);
			m_Animator.ResetTrigger(m_TransitionInTrigger);

			if (m_TransitionOutStateHash != -1)
			{
				m_Animator.Play(m_TransitionOutStateHash);
			}

			m_bIsTransitioningOUT = true;
		}
		else
		{
			m_PageObject.SetActive(false);
		}
		
		SetButtonsInteractable(false);
		SetSlidersInteractable(false);

		m_bIsTransitioningIN = false;
	}

	public void TransitionInComplete()
	{
		// cPageStaticOn calls this on every state update, so the flag lets only the first call
		// after Show do any work. A Hide in between clears the flag, and then the controls stay
		// locked.
		if (m_bIsTransitioningIN == true)
		{
			SetButtonsInteractable(true);
			SetSlidersInteractable(true);

			if (m_Animator)
			{
				m_Animator.enabled = false;
			}

			m_bIsTransitioningIN = false;

			m_GameManager.PageTransitionInEnded(m_Page);
		}
	}

	public void TransitionOutComplete()
	{
		// This method has no flag guard. Disabling the animator here is what stops cPageStaticOff
		// from calling it again.
		if (m_Animator)
		{
			m_Animator.enabled = false;
		}

		// The game manager is told before the flag clears, so IsInTransitionOUT still returns true
		// during PageTransitionOutEnded.
		m_GameManager.PageTransitionOutEnded(m_Page);
		m_bIsTransitioningOUT = false;

		if (m_PageObject)
		{
			m_PageObject.SetActive(false);
		}

		// Animations go back to renderer-based culling now that the page is no longer drawn.
		SetAnimationsCulling(AnimationCullingType.BasedOnRenderers);
	}

	public bool IsInTransition()
	{
		return (m_bIsTransitioningIN == true || m_bIsTransitioningOUT == true);
	}

	public bool IsInTransitionOUT()
	{
		return m_bIsTransitioningOUT;
	}

	public bool IsPageActive()
	{
		if (m_PageObject)
		{
			return m_PageObject.activeInHierarchy;
		}

		return false;
	}

	public int GetShownCount()
	{
		return m_nShownCount;
	}

	public Animator GetAnimator()
	{
		return m_Animator;
	}

	/// <summary>
	/// Returns null when this page has no globally accessible cButton of that type.
	/// </summary>
	public cButton TryGetButton(cButton.eButton type)
	{
		int _table = (int)type;

		if (m_ButtonReferences.ContainsKey(_table) == true)
		{
			return m_ButtonReferences[_table];
		}

		return null;
	}

	public cSlider TryGetSlider(cSlider.eSlider type)
	{
		int _table = (int)type;

		if (m_SliderReferences.ContainsKey(_table) == true)
		{
			return m_SliderReferences[_table];
		}

		return null;
	}

	/// <summary>
	/// Swaps in a fresh scan of the child Buttons and returns the previous array, which
	/// InstantiatedButtonsOut puts back. m_ButtonReferences is not rebuilt.
	/// </summary>
	public UnityEngine.UI.Button[] InstantiatedButtonsIn()
	{
		UnityEngine.UI.Button[] _originalButtons = m_ButtonComponents;

		m_ButtonComponents = GetComponentsInChildren<UnityEngine.UI.Button>(true);

		return _originalButtons;
	}

	public void InstantiatedButtonsOut(UnityEngine.UI.Button[] originalButtons)
	{
		m_ButtonComponents = originalButtons;
	}

	/// <summary>
	/// Does nothing before the buttons are collected. Entries that compare equal to null, such as
	/// destroyed buttons, are skipped.
	/// </summary>
	public void SetButtonsInteractable(bool bInteractable)
	{
		if(m_ButtonComponents == null)
		{
			return;
		}
		
		int _total = m_ButtonComponents.Length;
		
		for (int b = 0; b < _total; b++)
		{
			if (m_ButtonComponents[b] != null)
			{
				m_ButtonComponents[b].interactable = bInteractable;
			}
		}
	}

	private void SetSlidersInteractable(bool bInteractable)
	{
		if (m_Sliders == null)
		{
			return;
		}

		int _total = m_Sliders.Length;

		for (int s = 0; s < _total; s++)
		{
			if (m_Sliders[s] != null)
			{
				m_Sliders[s].SetInteractable(bInteractable);
			}
		}
	}

	/// <summary>
	/// Animations tagged KeepAnimationCullingType keep their own culling type and are never
	/// tracked. All the others start at BasedOnRenderers.
	/// </summary>
	private void SetupAnimationReferences()
	{
		Animation[] _animations = GetComponentsInChildren<Animation>(true);

		int _total = _animations.Length;

		for (int a = 0; a < _total; a++)
		{
			if (_animations[a].tag.CompareTo("KeepAnimationCullingType") != 0)
			{
				_animations[a].cullingType = AnimationCullingType.BasedOnRenderers;

				m_Animations.Add(_animations[a]);
			}
		}
	}

	/// <summary>
	/// Only Buttons that also carry a cButton with m_bAccessButtonGlobally set are indexed. Every
	/// Button is locked at the end, whether it was indexed or not.
	/// </summary>
	private void SetupButtonReferences()
	{
		m_ButtonComponents = GetComponentsInChildren<UnityEngine.UI.Button>(true);

		int _total = m_ButtonComponents.Length;

		for (int b = 0; b < _total; b++)
		{
			cButton _button = m_ButtonComponents[b].GetComponent<cButton>();

			if (_button == null)
			{
				continue;
			}

			if (_button.m_bAccessButtonGlobally == false)
			{
				continue;
			}

			if (m_ButtonReferences.ContainsKey((int)_button.m_Button) == false)
			{
				m_ButtonReferences.Add((int)_button.m_Button, _button);
			}
		}

		SetButtonsInteractable(false);
	}

	/// <summary>
	/// Same rules as the buttons: only globally accessible sliders are indexed, and every slider
	/// found is locked.
	/// </summary>
	private void SetupSlidersReferences()
	{
		m_Sliders = GetComponentsInChildren<cSlider>(true);

		int _total = m_Sliders.Length;

		for (int s = 0; s < _total; s++)
		{
			cSlider _slider = m_Sliders[s];

			if (_slider.m_bAccessSliderGlobally == false)
			{
				continue;
			}

			if (m_SliderReferences.ContainsKey((int)_slider.m_Slider) == false)
			{
				m_SliderReferences.Add((int)_slider.m_Slider, _slider);
			}
		}

		SetSlidersInteractable(false);
	}

	private void SetupTextToUpdate()
	{
		cTextUpdater[] _textToUpdate = GetComponentsInChildren<cTextUpdater>(true);

		int _total = _textToUpdate.Length;

		for (int t = 0; t < _total; t++)
		{
			if (_textToUpdate[t].m_bRefreshOnPageTransition == true)
			{
				m_TextToUpdate.Add(_textToUpdate[t]);
			}
		}
	}

	private void SetAnimationsCulling(AnimationCullingType cullingType)
	{
		int _total = m_Animations.Count;

		for (int a = 0; a < _total; a++)
		{
			m_Animations[a].cullingType = cullingType;
		}
	}

	/// <summary>
	/// Appends one RectTransform per button in m_ButtonComponents, in the same order, without
	/// clearing the list first.
	/// </summary>
	public void GetButtonsRectTransforms(ref List<RectTransform> buttonsRectTransform)
	{
		// this fills the list with RectTransform of all buttons on a page

		int _totalButtons = m_ButtonComponents.Length;

		for(int i = 0 ; i < _totalButtons ; i ++)
		{
			buttonsRectTransform.Add(m_ButtonComponents[i].GetComponent<RectTransform>());
		}
	}

	public void AwakeScripts()
	{
		IAwake[] _awakeScripts = GetComponentsInChildren<IAwake>(true);

		int _total = _awakeScripts.Length;

		for (int i = 0; i < _total; i++)
		{
			_awakeScripts[i].OnAwake();
		}
	}
}
