/*
 * Runs the main title screen. Each Refresh matches the CTA badges, chest button highlight, boss
 * race offer, video button and character-select CTA delay to the save data and managers. Update
 * re-checks the chest CTA every two seconds, counts down and then tracks the character-select CTA
 * on screen, and turns horizontal swipes into island moves. Swipes are blocked while m_ActiveFTUE
 * holds a tutorial step and for m_fTransitionTimer seconds after each move. ShowNewJetskiFTUE and
 * ShowPlayButtonFTUE add tutorial highlights, and ClearFTUE removes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class cTitleScreen : MonoBehaviour, IAwake
{
    [Header("CTAs")]
    [SerializeField, Tooltip("Text Label for the GO button")]
    public GameObject m_GoLabel;                                // Text Label for the GO button
    [SerializeField, Tooltip("Replaces the Text Label for boss races")]
    public Image m_BossFace;                                    // Replaces the Text Label for boss races
    /// <summary>
    /// Seconds left before the character-select CTA appears. Refresh sets 0.5 to arm it or -1 to
    /// disarm it, and Update counts down only while it is above zero.
    /// </summary>
    private float m_fCharSelectCTA_DelayTimer = 3.0f;
    /// <summary>
    /// Tells Update whether the visible CTA was armed by this countdown. If true, the CTA is
    /// repositioned every frame, and if false, it is hidden.
    /// </summary>
    private bool m_bShouldShowCharSelectCTA;                //character select CTA
    public RectTransform m_CharacterSelect_CTA;             // Character select CTA
    /// <summary>
    /// World-space offset added to the character's CTA target before it is projected to the screen.
    /// </summary>
    public Vector3 m_CharacterSelectCTAOffset = new Vector3(0,0,0);
    /// <summary>
    /// Seconds until Update next re-checks the chest CTA. It is reset to 2 each time it runs out.
    /// </summary>
    private float m_fChestButtonCTATimer = 2.0f;
	public GameObject m_Jetski_CTA;                         // Jetski select CTA
    [SerializeField, Tooltip("Enables and disables the CTA to switch jetski")] 
    public GameObject m_Jetski_NEW;
	public GameObject m_BuildButton_CTA;                        // Build button CTA
    public Button m_ChestButton;                                // Chest slot signposting button
	public Canvas m_ChestButtonCanvas;						    // Chest button canvas
    public GameObject m_ChestButton_CTA;						// Chest button pulse post racing             
	public GameObject m_ChestButton_MAX;                        // Chest button max text
	public HorizontalLayoutGroup m_HorizontalLayoutGroup;		// Rebuild the horizontal auto layout control
    [HideInInspector]
    public float m_fTransitionTimer;                            // Blocks swiping while an island transition plays
    [HideInInspector]
    public bool m_bDisplayJetskiSelectCTA;                      // Jetski switch CTA controlled by player ownership
    public bool m_bDisplayJetskiSelectNEWCTA;                   // Displays CTA indicator that a new jetski is available

    [Header("FTUE")]
    public GameObject m_Foreground;
    public Button m_JetskiButton;

    public Canvas m_JetskiButtonCanvas;
    public GameObject m_JetskiButtonFTUEPointer;
    public Button m_PlayButton;
	public Canvas m_PlayButtonCanvas;
	public GameObject m_PlayButtonFTUEPointer;
	public GameObject m_VideoButton;
    public cRaceTypeButton m_RaceTypeButton;
    public GameObject         m_CharacterSelectFTUEPointer;

    /// <summary>
    /// COUNT means no tutorial step is active and swipes are allowed. ShowNewJetskiFTUE sets a step
    /// and ClearFTUE restores COUNT.
    /// </summary>
    private Enums.eFTUETypes m_ActiveFTUE = Enums.eFTUETypes.COUNT;


    private Camera m_MainCamera;
    /// <summary>
    /// Read once in OnAwake and used to scale viewport coordinates into canvas units for the
    /// character-select CTA.
    /// </summary>
    private Vector2 m_CanvasSize;

    public float m_NormalizedSwipeDistance = 0.2f;
    /// <summary>
    /// Seconds that swipes stay blocked after each island move.
    /// </summary>
    private float m_fTimeoutDuration = 1.0f;

    public void OnAwake()
    {
        Main.TitleScreen = this;
        Main.ClassInitialised( this );

        // A save without the TOM island gets that island and its character owned, with the unlock
        // marked as shown.
        if( !Main.SaveDataPlayer.GetIslandOwned( Enums.eIsland.TOM ) )
        {
            Main.SaveDataPlayer.SetCharacterOwned( true, Enums.eCharacter.TOM );
            Main.SaveDataPlayer.SetIslandOwned( true, Enums.eIsland.TOM );
            Main.SaveDataPlayer.SetIslandUnlockShown( true, Enums.eIsland.TOM );
        }

        // ORed, so this can switch the jetski CTA on but never clears an earlier true value.
        m_bDisplayJetskiSelectCTA |= ( Main.GameManager.FindJetskiReadyToUpgrade() != Enums.eJetski.NOT_SET );

        RecalculateNewJetskiViewedIcon();

        m_MainCamera = Camera.main;
        Transform UIHolder = null;
        Main.UIManager.FindUIHolder( ref UIHolder );
        m_CanvasSize = UIHolder.GetComponent<RectTransform>().sizeDelta;
    }

    public void Refresh()
    {
        m_GoLabel.SetActive( true );
        m_BossFace.gameObject.SetActive( false );

        // Each Refresh hides the character-select CTA and clears its flag, so it reappears only
        // after the new delay runs out in Update.
        m_bShouldShowCharSelectCTA = false;
        if( m_CharacterSelect_CTA.gameObject.activeSelf )
        {
            m_CharacterSelect_CTA.gameObject.SetActive( false );
        }

        bool bDisplayCharacterCTA = Main.SaveDataPlayer.CharacterSelectCTA;
        // After the second competitive race and until the character CTA step is complete, the CTA
        // is armed even if the saved flag is off.
        if( Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.COMPETITIVE_RACING_02 ) && !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.CHARACTER_CTA ) )
        {
            bDisplayCharacterCTA = true;
        }

        if( bDisplayCharacterCTA )
        {
            m_fCharSelectCTA_DelayTimer = 0.5f;
		}
		else
		{
			m_fCharSelectCTA_DelayTimer = -1.0f;
		}

        // This toggle and those below call SetActive only when the current state differs from the
        // wanted one.
        if( m_Jetski_NEW.activeSelf != m_bDisplayJetskiSelectNEWCTA )
        {
            m_Jetski_NEW.SetActive( !m_Jetski_NEW.activeSelf );
        }

        if( m_Jetski_CTA.activeSelf != m_bDisplayJetskiSelectCTA )
        {
            m_Jetski_CTA.SetActive( !m_Jetski_CTA.activeSelf );
        }

        if (m_BuildButton_CTA.activeSelf != Main.IslandManager.IsCurrentIslandUpgradeAvailable())
        {
            m_BuildButton_CTA.SetActive(!m_BuildButton_CTA.activeSelf);
        }

        if ( m_ChestButton_CTA.activeSelf != Main.ChestsScreen.DisplayChestButtonCTA())
        {
			m_ChestButton_CTA.SetActive (!m_ChestButton_CTA.activeSelf);
        }

		if (m_ChestButton_MAX.activeSelf != Main.ChestsScreen.AllChestSlotsFull())
		{
			m_ChestButton_MAX.SetActive (!m_ChestButton_MAX.activeSelf);
		}

		// A visible chest CTA gets the tutorial animator and the sorting override. When the CTA is
		// hidden, both are reverted only if the tutorial animator is still assigned.
		if( m_ChestButton_CTA.activeSelf )
		{
			if( m_ChestButton.animator.runtimeAnimatorController != Main.TweakablesManager.m_FTUEButtonController )
			{
				m_ChestButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
				m_ChestButtonCanvas.overrideSorting = true; 
			}
		}
		else
		{
			if( m_ChestButton.animator.runtimeAnimatorController == Main.TweakablesManager.m_FTUEButtonController )
			{
				m_ChestButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
				m_ChestButtonCanvas.overrideSorting = false;
			}
		}

		// Boss race trigger: offered once the selected island's house and props are both at the final upgrade level
		bool bMaxHouse = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( Main.SaveDataPlayer.TitleIslandSelected ) == Enums.eIslandUpgrade.UPGRADE_5;
		bool bMaxProps = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( Main.SaveDataPlayer.TitleIslandSelected ) == Enums.eIslandUpgrade.UPGRADE_5;
		// The boss comes from the island after the selected one. For the last island the next
		// value equals COUNT, and no boss race is offered.
		Enums.eIsland eNextIsland = Main.SaveDataPlayer.TitleIslandSelected + 1;
		if( eNextIsland != Enums.eIsland.COUNT && bMaxHouse && bMaxProps && !Main.SaveDataPlayer.IsBossDefeated( eNextIsland ) )
		{
			Main.RaceManager.m_ActiveBossRace = eNextIsland;
			m_GoLabel.SetActive( false );
			// The island value is cast straight to a character to pick the boss icon, which relies
			// on the two enums sharing numbering here.
			m_BossFace.sprite = Main.CharacterManager.GetCharacterIcon( ( Enums.eCharacter )eNextIsland );
			m_BossFace.gameObject.SetActive( true );
			m_PlayButtonCanvas.overrideSorting = true;
			m_PlayButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;

			//Hide push to race as well
			m_RaceTypeButton.gameObject.SetActive( false );
			m_RaceTypeButton.m_Countdown.gameObject.SetActive( false );
		}
		else
		{
			// Enable push to race
			m_RaceTypeButton.Refresh();
			// This only clears a boss race offered earlier. When none is active, the play button
			// is left unchanged.
			if( Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE )
			{
				Main.RaceManager.m_ActiveBossRace = Enums.eIsland.NONE;
				m_PlayButtonCanvas.overrideSorting = true;
				m_PlayButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
			}
		}

		if( m_VideoButton.activeSelf != VALVATOR.isVideoGalleryAvailable() )
		{
			m_VideoButton.SetActive( !m_VideoButton.activeSelf );
			// Marks the parent layout for rebuild so the other buttons re-space around the video
			// button being shown or hidden.
			LayoutRebuilder.MarkLayoutForRebuild( m_VideoButton.transform.parent as RectTransform );
		}

		if( m_HorizontalLayoutGroup.enabled )
		{
			// Invoked by name string, this switches the group off two seconds later, after it has
			// arranged the buttons.
			Invoke( "DisableHorizontalLayoutGroup", 2.0f );
		}
    }

	/// <summary>
	/// Ends any tutorial step started by ShowNewJetskiFTUE or ShowPlayButtonFTUE. Swipes are
	/// unblocked, and the jetski and play buttons lose their pointer, sorting override and tutorial
	/// animator.
	/// </summary>
	public void ClearFTUE()
	{
        m_ActiveFTUE = Enums.eFTUETypes.COUNT;

        m_Foreground.SetActive( false );

        m_JetskiButtonFTUEPointer.SetActive( false );
        m_JetskiButtonCanvas.overrideSorting = false;
        m_JetskiButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;

        m_PlayButtonFTUEPointer.SetActive( false );
        m_PlayButtonCanvas.overrideSorting = false;
        m_PlayButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
    }

    private void DisableHorizontalLayoutGroup()
	{
		m_HorizontalLayoutGroup.enabled = false;
	}

    void Update()
    {
		m_fChestButtonCTATimer -= Time.deltaTime;
		if( m_fChestButtonCTATimer <= 0.0f )
		{
			m_fChestButtonCTATimer = 2.0f;

			// This check can only switch the chest CTA on, and switching it off is left to
			// Refresh. While the CTA is on, the sorting override follows whether the new-jetski
			// tutorial step is complete.
			if( !m_ChestButton_CTA.activeSelf && m_ChestButton_CTA.activeSelf != Main.ChestsScreen.DisplayChestButtonCTA() )
			{
				m_ChestButton_CTA.SetActive( !m_ChestButton_CTA.activeSelf );
			}

			if( m_ChestButton_CTA.activeSelf )
			{
				if( m_ChestButton.animator.runtimeAnimatorController != Main.TweakablesManager.m_FTUEButtonController )
				{
					m_ChestButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
				}
                m_ChestButtonCanvas.overrideSorting = Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.SELECT_NEW_JETSKI ); 
			}
			else
			{
				if( m_ChestButton.animator.runtimeAnimatorController == Main.TweakablesManager.m_FTUEButtonController )
				{
					m_ChestButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
					m_ChestButtonCanvas.overrideSorting = false;
				}
			}
		}

		// While the CTA is hidden, an armed delay counts down and then shows and positions it.
		// While it is shown, it keeps tracking the character, or it is hidden if this countdown
		// did not arm it.
		if( !m_CharacterSelect_CTA.gameObject.activeInHierarchy )
        {
            if ( m_fCharSelectCTA_DelayTimer > 0.0f )
            {
                m_fCharSelectCTA_DelayTimer -= Time.deltaTime;
                if ( m_fCharSelectCTA_DelayTimer <= 0.0f )
                {
                    m_bShouldShowCharSelectCTA = true;
                    m_CharacterSelect_CTA.gameObject.SetActive( true );
                    PositionCharSelectCTA();
                }
            }
        }
        else
        {
            if( m_bShouldShowCharSelectCTA )
            {
                PositionCharSelectCTA();
            }
            else
            {
                m_CharacterSelect_CTA.gameObject.SetActive( false );
            }
        }

		// Swipes are ignored until the move timer runs out, while a tutorial step is active, and
		// while the UI manager is transitioning.
		if( m_fTransitionTimer > 0.0f )
		{
			m_fTransitionTimer -= Time.deltaTime;
		}
		else
        {
            if( m_ActiveFTUE == Enums.eFTUETypes.COUNT 
            && !Main.UIManager.IsTransitioning() )
            {
                cInputManager.eSwipe eSwipe = Main.InputManager.GetHorizontalSwipe();
        	    if( eSwipe == cInputManager.eSwipe.LEFT && !Main.UIManager.IsTransitioning() )
        		{
        			MoveLeft();
        		}
        		else if( eSwipe == cInputManager.eSwipe.RIGHT  && !Main.UIManager.IsTransitioning() )
        		{
        			MoveRight();
        		}
            }
        }
    }

    /// <summary>
    /// Projects the island character's CTA target plus the offset into viewport coordinates from 0
    /// to 1, then scales them by the canvas size. For example, viewport (0.5, 0.25) on a 1080 by
    /// 1920 canvas gives (540, 480). It does nothing when the island has no character.
    /// </summary>
    private void PositionCharSelectCTA()
    {
        if( Main.IslandManager.m_CurrentIsland.m_Character == null )
        {
            return;
        }

        Vector2 screenPoint = m_MainCamera.WorldToViewportPoint( Main.IslandManager.m_CurrentIsland.m_Character.m_TitleCTATarget.position + m_CharacterSelectCTAOffset );
        screenPoint.x *= m_CanvasSize.x;
        screenPoint.y *= m_CanvasSize.y;
        m_CharacterSelect_CTA.anchoredPosition = screenPoint;
    }

    public void TurnOffWorldCTAs()
	{
		m_CharacterSelect_CTA.gameObject.SetActive( false );
    }

	/// <summary>
	/// Changes island, plays the camera transition, hides the world CTAs, stops voice-over, shows
	/// the transition page, then starts the swipe block.
	/// </summary>
	public void MoveLeft()
	{
		Main.IslandManager.MoveToPreviousTitleScreenIsland();
		Main.Camera.m_TitleCameraAnimation.PlayTitleTransitionLeftOut();
		TurnOffWorldCTAs();

        Main.AudioManager.StopVO();
        Main.UIManager.ShowPage( cPage.ePage.TITLE_TRANSITION_SCREEN );
        m_fTransitionTimer = m_fTimeoutDuration;
    }

	/// <summary>
	/// Same as MoveLeft, but with the next island, the right-out camera animation and the reverse
	/// transition page.
	/// </summary>
	public void MoveRight()
	{
		Main.IslandManager.MoveToNextTitleScreenIsland();
		Main.Camera.m_TitleCameraAnimation.PlayTitleTransitionRightOut();
		TurnOffWorldCTAs();

        Main.AudioManager.StopVO();
        Main.UIManager.ShowPage( cPage.ePage.TITLE_TRANSITION_REVERSE_SCREEN );
        m_fTransitionTimer = m_fTimeoutDuration;
    }

    /// <summary>
    /// Same as MoveLeft, but it jumps to the previous unlocked island.
    /// </summary>
    public void MoveToUnlocked()
    {
        Main.IslandManager.MoveToPreviousUnlockedIsland();
        Main.Camera.m_TitleCameraAnimation.PlayTitleTransitionLeftOut();
        TurnOffWorldCTAs();
        Main.AudioManager.StopVO();
        Main.UIManager.ShowPage( cPage.ePage.TITLE_TRANSITION_SCREEN );
        m_fTransitionTimer = m_fTimeoutDuration;
    }

    /// <summary>
    /// Sets the NEW badge flag when any owned jetski, skipping NOT_SET, has not been viewed, and
    /// stops at the first match. Otherwise it clears the flag, and Refresh then applies it to the
    /// badge.
    /// </summary>
    public void RecalculateNewJetskiViewedIcon()
    {
        for ( int i = 0; i < (int)Enums.eJetski.COUNT; ++i )
        {
            if ( i ==  (int)Enums.eJetski.NOT_SET )
            {
                continue;
            }
            if ( Main.SaveDataPlayer.IsJetskiOwned( (Enums.eJetski)i ) && !Main.SaveDataPlayer.GetJetskiViewed( (Enums.eJetski)i ) )
            {
                m_bDisplayJetskiSelectNEWCTA = true;
                return;
            }
        }
        m_bDisplayJetskiSelectNEWCTA = false;
    }

    public void ShowNewJetskiFTUE()
    {
        // If the starting JETSKI_1 is equipped, the player is led to the jetski button. Otherwise the
        // step is marked complete at once, the post-win AI loadout offset is applied and the game
        // is saved.
        if( Main.SaveDataPlayer.JetskiEquipped == Enums.eJetski.JETSKI_1 )
        {
            // A set step blocks swipes in Update until ClearFTUE runs.
            m_ActiveFTUE = Enums.eFTUETypes.SELECT_NEW_JETSKI;

            m_Foreground.SetActive( true );

            // Locks every page button first, then re-enables only the jetski button.
            Main.UIManager.TryGetPage(cPage.ePage.TITLE_SCREEN).SetButtonsInteractable( false );
            m_JetskiButton.interactable = true;

            m_JetskiButtonFTUEPointer.SetActive( true );
            m_JetskiButtonCanvas.overrideSorting = true;
            m_JetskiButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
        }
        else
        {
            m_PlayButtonCanvas.overrideSorting = true;
            m_PlayButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;

            Main.SaveDataPlayer.SetFTUETypeComplete( Enums.eFTUETypes.SELECT_NEW_JETSKI, true );
            Main.SaveDataPlayer.AIJetskiLoadoutOffset = Main.TweakablesManager.m_AILoadoutAfterWin;
            Main.AIDifficultyManager.RefreshScoreOffset();
            Main.SaveDataManager.SaveGame();
        }
    }

    /// <summary>
    /// Highlights the play button with the sorting override and tutorial animator, and ClearFTUE
    /// reverts both.
    /// </summary>
    public void ShowPlayButtonFTUE()
    {
        m_PlayButtonCanvas.overrideSorting = true;
        m_PlayButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
    }
}
