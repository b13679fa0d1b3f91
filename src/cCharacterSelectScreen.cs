/*
 * Runs a character carousel. Characters taken from a pool sit around a spotlight slot; the player
 * swipes through them with wrap-around, and they play idle, spotlight and unlock animations. The
 * calls must come in order: OnEnable picks the equipped character's index, SpawnCharacters places
 * the instances and moves to a starting slot, TransitionedIn allows input, and OnDisable returns
 * the instances to the pool and saves. MoveTo sets the spotlight, starts the slide and refreshes
 * the name, ability panel and buttons; Update then advances the slide and the fade of the premium
 * background. Characters are unlocked with gems or bought through the IAP helper, and
 * UpdatePurchases grants resolved purchases each frame.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/* Character selection screen.
 * - Character can only be changed before a race */
public class cCharacterSelectScreen : MonoBehaviour
{
	public float m_fMinTimeToFidget = 10f;
	public float m_fMaxTimeToFidget = 20f;
	public float m_fTravelDuration = 0.5f;

	public Enums.eCharacter[] m_Characters;

	public RectTransform m_CharacterHolder;
	public Transform m_SpotlightCharacter;
	public Transform m_SideCharacter;

	public GameObject m_SelectButton;
	public GameObject m_SelectedButton;
	public GameObject m_LockedButton;
	public GameObject m_PurchaseButton;
	public GameObject m_PurchaseDisabled;

	public GameObject m_SpecialHolder;
	public TextMeshProUGUI m_LockedDescription;
	public TextMeshProUGUI m_UnlockPrice;
	public TextMeshProUGUI m_PurchasePrice;
	public TextMeshProUGUI m_CharacterName;
	public TextMeshProUGUI m_AbilityText;
	public TextMeshProUGUI m_AbilityDescriptionText;

	public Image m_PremiumBackground;
	public Image m_AbilityIcon;

	public AnimationCurve m_TravelSmoothing;
	public List<sCharacterAbilityDisplay> m_CharacterAbilitiesDisplay = new List<sCharacterAbilityDisplay>();
	/// <summary>
	/// Built in Awake from m_CharacterAbilitiesDisplay. Duplicate abilities in that list make Add
	/// throw. A non-NONE ability without an entry makes the lookup in MoveTo throw.
	/// </summary>
	private Dictionary<Enums.eCharacterAbilities, sCharacterAbilityDisplay> m_CharacterAbilitiesDisplayDictionary = new Dictionary<Enums.eCharacterAbilities, sCharacterAbilityDisplay>();

	// Character parameters
	private int m_nCharacterCount = 0;
	/// <summary>
	/// Used to wrap signed distances between slots into the range -half to +half, so characters
	/// take the short way round the carousel.
	/// </summary>
	private int m_nHalfCharacterCount = 0;
	private cCharacter[] m_CharacterInstances = null;
	/// <summary>
	/// Set to half the holder's width, this is the horizontal distance between neighbouring slots.
	/// A character this far from centre gets the full side pose.
	/// </summary>
	private float m_fSpaceBetweenCharacters = 0;
	private int m_nSpotlightIndex = 0;
	private int m_nPreviousSpotlightIndex = 0;
	private float m_fTravelProgress = 0;
	/// <summary>
	/// Set as 1 / (m_fTravelDuration * slots moved), so longer jumps take proportionally longer.
	/// </summary>
	private float m_fInverseTravelDuration = 0;
	private bool m_bSpotlightChanged = false;
	/// <summary>
	/// When false, the next Update turns on every instance's shadow and sets it back to true.
	/// OnEnable sets it to true because the instances do not exist yet, and SpawnCharacters clears
	/// it once they do.
	/// </summary>
	private bool m_bShadowsSpawned = false;
	private bool m_bCharacterUnlocked = false;

	// Layers
	private int m_nUILayer = 0;
	private int m_nDefaultLayer = 0;

	// Idle animation
	private readonly int SPOTLIGHT = Animator.StringToHash("Select_Me");
	private readonly int UNLOCKED = Animator.StringToHash("Selected");
	private readonly int FIDGET = Animator.StringToHash("Fidget");
	private float m_fFidgetTimer = 0f;

	private bool m_bTransitionedIn = false;
	/// <summary>
	/// Signed slot count of the last move, so the slide starts with each character where it stood
	/// relative to the previous spotlight.
	/// </summary>
	private int m_nOffset = 0;
	private bool m_bCharactersSpawned = false;

	private bool m_bPurchaseInitiated = false;

	private float m_fPremiumAlpha;
	private float m_fPremiumTargetAlpha;

	/// <summary>
	/// Unity calls this function when the script is first loaded
	/// </summary>
	private void Awake()
	{
		Main.CharacterSelectScreen = this;
		Main.ClassInitialised( this );

		m_nCharacterCount = m_Characters.Length;
		m_nHalfCharacterCount = m_nCharacterCount / 2;

		m_CharacterInstances = new cCharacter[m_nCharacterCount];
		m_fSpaceBetweenCharacters = m_CharacterHolder.rect.width * 0.5f;

		m_nUILayer = LayerMask.NameToLayer( "UI" );
		m_nDefaultLayer = LayerMask.NameToLayer ("Default");

		for ( int nCount = m_CharacterAbilitiesDisplay.Count, nType = 0; nType < nCount; ++nType)
		{
			m_CharacterAbilitiesDisplayDictionary.Add(m_CharacterAbilitiesDisplay[nType].m_Ability, m_CharacterAbilitiesDisplay[nType]);
		}
	}

	/// <summary>
	/// Unity calls this function when the script is becoming active
	/// </summary>
	private void OnEnable()
	{
		m_bTransitionedIn = false;
		// Without this, Update would call ToggleShadow on empty array slots before SpawnCharacters
		// has filled them.
		m_bShadowsSpawned = true; // falsely set this to mark we do not need to re-toggle this
		m_bPurchaseInitiated = false;

		// GetCharacterIndex falls back to 0 when the equipped character is not in m_Characters.
		m_nSpotlightIndex = GetCharacterIndex(Main.SaveDataPlayer.CharacterEquipped);

		cCharacter equippedCharacter = Main.CharacterManager.m_Characters[(int)Main.SaveDataPlayer.CharacterEquipped];
		// The premium background is set straight to its final alpha for the equipped character, so
		// nothing fades in when the screen opens.
		m_fPremiumAlpha = m_fPremiumTargetAlpha = equippedCharacter.IsPremium() ? 1f : 0f;
		m_PremiumBackground.color = new Color( 1f, 1f, 1f, m_fPremiumAlpha );
	}

	public void SpawnCharacters()
	{
		// The spawned flag stops repeated calls from pulling a second set of characters from the
		// pool. OnDisable clears it.
		if (gameObject.activeInHierarchy && !m_bCharactersSpawned)
		{
			for( int nCharIndex = 0; nCharIndex < m_nCharacterCount; ++nCharIndex )
			{		
				m_CharacterInstances[nCharIndex] = Main.CharacterManager.GetCharacterFromPool(m_Characters[nCharIndex]);
				m_CharacterInstances[nCharIndex].m_Transform.parent = m_CharacterHolder;

				Vector3 localPosition = m_SideCharacter.localPosition;
				// Characters start strung out to the right. UpdateCharacters(1f) below moves them
				// into their carousel slots.
				localPosition.x = m_fSpaceBetweenCharacters * (nCharIndex+1);
				m_CharacterInstances[nCharIndex].m_Transform.localPosition = localPosition;

				m_CharacterInstances[nCharIndex].m_Transform.localRotation = m_SideCharacter.localRotation;
				m_CharacterInstances[nCharIndex].m_Transform.localScale = m_SideCharacter.localScale;
				m_CharacterInstances[nCharIndex].SetCharacterSelectAnimator();

				cGlobalData.SetLayerRecursively(m_CharacterInstances[nCharIndex].m_Transform, m_nUILayer);

				m_CharacterInstances[nCharIndex].gameObject.SetActive( true );
			}

			m_bCharactersSpawned = true;
			m_bShadowsSpawned = false;

			// With progress at 1, UpdateCharacters places every character at its final slot around
			// the current spotlight, and MoveLeft and MoveRight are allowed.
			m_fTravelProgress = 1f;
			m_nPreviousSpotlightIndex = m_nSpotlightIndex;
			UpdateCharacters( 1f );

			// A pending call-to-action moves to the last unlocked character and plays its unlock
			// trigger once the slide ends. Otherwise the FTUE step can move to BEN_IRON once, or
			// the view stays on the equipped character.
			if (Main.SaveDataPlayer.CharacterSelectCTA)
			{
				Main.SaveDataPlayer.CharacterSelectCTA = false;
				m_bCharacterUnlocked = true;
				MoveTo( GetCharacterIndex(Main.SaveDataPlayer.LastUnlockedCharacter) );
			}
			else
			{
				m_bCharacterUnlocked = false;

				// If player is implementing the lock arrows, show the Ben Iron UI just one time
				if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02) &&
					!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.CHARACTER_CTA))
				{
					Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.CHARACTER_CTA, true);
					MoveTo(GetCharacterIndex(Enums.eCharacter.BEN_IRON));
				}
				else
				{
					MoveTo( m_nSpotlightIndex );
				}
			}
		}
	}

	public void TransitionedIn()
	{
		if (gameObject.activeInHierarchy)
		{
			// Hides the island's own character while this screen shows, and lets Update accept
			// swipes.
			Main.IslandManager.m_CurrentIsland.ToggleCharacter( false, true, true );
			m_bTransitionedIn = true;
		}
	}

	/// <summary>
	/// Unity calls this function
	/// </summary>
	private void OnDisable()
	{
		m_bShadowsSpawned = false; // stop the function next Update() from running
		m_bCharactersSpawned = false;

		if( Main.CharacterManager != null )
		{
			for( int nCharIndex = 0; nCharIndex < m_nCharacterCount; ++nCharIndex )
			{
				if( m_CharacterInstances[nCharIndex] == null )
				{
					continue;
				}
				cGlobalData.SetLayerRecursively(m_CharacterInstances[nCharIndex].m_Transform, m_nDefaultLayer);
				m_CharacterInstances[nCharIndex].ToggleShadow( false );
				// Each instance goes back to the pool with the default layer restored and its
				// shadow off. The slot is then set to null, so a repeated disable skips it.
				Main.CharacterManager.ReturnCharacterToPool(m_CharacterInstances[nCharIndex]);
				m_CharacterInstances[nCharIndex] = null;
			}
		}

		if( Main.IslandManager != null && Main.IslandManager.m_CurrentIsland != null )
		{
			// Shows the island character again now that the carousel is gone.
			Main.IslandManager.m_CurrentIsland.ToggleCharacter( true, true, false );
		}

		Main.SaveDataManager.SaveGame();
	}

	/// <summary>
	/// Update is called every frame if the MonoBehaviour is enabled
	/// </summary>
	private void Update()
	{
		if (!m_bShadowsSpawned) // to stop us running a useless FOR loop
		{
			m_bShadowsSpawned = true;
			
			for (int nCharIndex = 0; nCharIndex < m_nCharacterCount; ++nCharIndex)
			{
				m_CharacterInstances[nCharIndex].ToggleShadow( true );
			}
		}

		// Don't allow input until transition has fully in
		// Player input
		if (!m_bTransitionedIn)
		{
			return;
		}

		cInputManager.eSwipe horizontalSwipe = Main.InputManager.GetHorizontalSwipe();
		if( horizontalSwipe == cInputManager.eSwipe.LEFT )
		{
			// A left swipe moves the spotlight to the previous index. MoveLeft and MoveRight
			// ignore swipes while a slide is still running.
			MoveLeft();
		}
		else if (horizontalSwipe == cInputManager.eSwipe.RIGHT)
		{
			MoveRight();
		}

		if( m_fTravelProgress < 1f )
		{
			m_fTravelProgress = Mathf.Min( m_fTravelProgress + Time.deltaTime * m_fInverseTravelDuration, 1f );
			if (m_fTravelProgress >= 1f)
			{
				// When the slide ends, the current alpha takes the target value, so the lerp below
				// stays at the new alpha until the next move.
				m_fPremiumAlpha = m_fPremiumTargetAlpha;
			}
		}
		else if( m_bCharacterUnlocked )
		{
			// The unlock trigger comes first, so a character reached through the call-to-action
			// plays Selected rather than Select_Me. Clearing m_bSpotlightChanged here skips that
			// trigger too.
			m_CharacterInstances[m_nSpotlightIndex].m_Animator.SetTrigger(UNLOCKED);
			m_fFidgetTimer = UnityEngine.Random.Range(m_fMinTimeToFidget, m_fMaxTimeToFidget);
			m_bCharacterUnlocked = false;
			m_bSpotlightChanged = false;
		}
		else if (m_bSpotlightChanged)
		{
			m_CharacterInstances[m_nSpotlightIndex].m_Animator.SetTrigger(SPOTLIGHT);
			m_fFidgetTimer = UnityEngine.Random.Range(m_fMinTimeToFidget, m_fMaxTimeToFidget);
			m_bSpotlightChanged = false;

			// Runs once per move, after the slide has finished.
			Main.AudioManager.StopCharacterSelectVO();
		}
		else if( m_fFidgetTimer < 0 )
		{
			m_CharacterInstances[m_nSpotlightIndex].m_Animator.SetTrigger(FIDGET);
			m_fFidgetTimer = UnityEngine.Random.Range(m_fMinTimeToFidget, m_fMaxTimeToFidget);
		}
		else
		{
			m_fFidgetTimer -= Time.deltaTime;
		}

		// The same eased factor drives both the background fade and the character slide, so the
		// two finish together.
		float alpha = m_TravelSmoothing.Evaluate(m_fTravelProgress);
		float fAlpha = Mathf.Lerp(m_fPremiumAlpha, m_fPremiumTargetAlpha, alpha);
		m_PremiumBackground.color = new Color(1f, 1f, 1f, fAlpha);

		UpdateCharacters( alpha );
		UpdatePurchases();
	}

	private void UpdateCharacters( float progress )
	{
		for( int nCharIndex = 0; nCharIndex < m_nCharacterCount; ++nCharIndex )
		{
			// Signed slot distance from the spotlight, wrapped. Example with 5 characters (half 2)
			// and spotlight 0: index 4 gives 4, which is more than 2, so it becomes -1, one slot
			// to the left.
			int from = nCharIndex - m_nSpotlightIndex;
			from += from < -m_nHalfCharacterCount ? m_nCharacterCount : 0;
			from -= from > m_nHalfCharacterCount ? m_nCharacterCount : 0;

			int to = from + m_nOffset;

			/// Position
			Vector3 position = m_CharacterInstances[nCharIndex].m_Transform.localPosition;
			// At progress 0 a character stands at (from + offset) slots, its place relative to the
			// old spotlight; at 1 it reaches from slots. Example: moving from 0 to 1 gives offset
			// 1, and character 1 slides from +1 slot to the centre.
			position.x = Mathf.Lerp( to * m_fSpaceBetweenCharacters, from * m_fSpaceBetweenCharacters, progress );

			// Gives 1 at the centre and 0 at one slot or farther out. Height, depth and uniform
			// scale blend from the side pose to the spotlight pose by this value.
			float scaleCurve = Mathf.InverseLerp( m_fSpaceBetweenCharacters, 0f, Mathf.Abs( position.x ) );
			position.y = Mathf.Lerp( m_SideCharacter.localPosition.y, m_SpotlightCharacter.localPosition.y, scaleCurve );
			position.z = Mathf.Lerp( m_SideCharacter.localPosition.z, m_SpotlightCharacter.localPosition.z, scaleCurve );

			m_CharacterInstances[nCharIndex].m_Transform.localPosition = position;

			/// Scale
			Vector3 scale = m_CharacterInstances[nCharIndex].m_Transform.localScale;
			scale.x = Mathf.Lerp( m_SideCharacter.localScale.x, m_SpotlightCharacter.localScale.x, scaleCurve );
			scale.y = scale.x;
			scale.z = scale.x;

			m_CharacterInstances[nCharIndex].m_Transform.localScale = scale;
		}
	}

	private void UpdatePurchases()
	{
		// If there are unresolved purchases, we cannot continue purchase checks
		if( Main.IAPHelper.UpdatePurchaseStartingScreen() )
		{
			return;
		}

		cPage characterSelectPage = Main.UIManager.TryGetPage( cPage.ePage.CHARACTER_SELECT_SCREEN );
		if( characterSelectPage.IsInTransition() || Main.IAPHelper.HasAnyUnresolvedCharacterPurchases() == false )
		{
			return;
		}

		// Products that have no pack, or whose pack gives no content, are skipped. The characters
		// in the remaining packs are all granted.
		List<string> characterPurchases = Main.IAPHelper.GetUnresolvedCharacterPurchases();
		if( characterPurchases.Count <= 0 )
		{
			return;
		}

		List<cPackValue.sContent> contentsToGrant = new List<cPackValue.sContent>();
		for( int nPurchase = 0; nPurchase < characterPurchases.Count; ++nPurchase )
		{
			Dictionary<string, object> currentIAPPack = Main.IAPHelper.SearchForIAPuPack( characterPurchases[nPurchase] );
			if( currentIAPPack == null )
			{
				continue;
			}

			cPackValue.sContent purchasePackContent;
			if( cPackValue.TryGetContent( currentIAPPack, out purchasePackContent ) )
			{
				contentsToGrant.Add( purchasePackContent );
			}
		}

		// Each granted character is stored as owned. Characters below HANK_KUNG_FU share their enum value
		// with an island, so that island is also owned.
		for ( int nContent = 0; nContent < contentsToGrant.Count; ++ nContent )
		{
			for (int nCharIndex = 0; nCharIndex < contentsToGrant[nContent].characters.Count; ++nCharIndex)
			{
				// Character permanence
				Enums.eCharacter character = (Enums.eCharacter) contentsToGrant[nContent].characters[nCharIndex];
				Main.SaveDataPlayer.SetCharacterOwned( true, character );

				// Island permanence
				// Purchasing a character at this moment also purchases the linked island
				if( character < Enums.eCharacter.HANK_KUNG_FU )
				{
					Main.SaveDataPlayer.SetIslandOwned( true, (Enums.eIsland)character );
					// This will stop an FTUE from starting once we login in the corresponding island
					Main.SaveDataPlayer.SetIslandUnlockShown( true, (Enums.eIsland)character );
				}
			}
		}

		// The purchases are consumed after granting, so the next frame does not grant them again.
		Main.IAPHelper.ConsumeCharacterPurchase();

		// Only a purchase started from this screen equips the character and closes the page.
		// Purchases that arrive otherwise are only recorded as owned.
		if( m_bPurchaseInitiated == true )
		{
			m_LockedButton.SetActive( false );
			OnCharacterSelected();
		}
	}

	[Serializable]
	public struct sCharacterAbilityDisplay
	{
		public Enums.eCharacterAbilities m_Ability;
		/// <summary>
		/// TermsPopup marks these strings as localization term keys. MoveTo translates them with
		/// GetTermTranslation.
		/// </summary>
		[TermsPopup]
		public string m_AbilityName;
		[TermsPopup]
		public string m_AbilityDescription;
		public Sprite m_AbilitySprite;
	}

	public void MoveLeft()
	{
		if (m_fTravelProgress >= 1f)
		{
			MoveTo( m_nSpotlightIndex - 1 );
		}
	}

	public void MoveRight()
	{
		if( m_fTravelProgress >= 1f )
		{
			MoveTo( m_nSpotlightIndex + 1 );
		}
	}

	public int GetSpotlightIndex ()
	{
		return m_nSpotlightIndex;
	}

	private void MoveTo( int index )
	{
		m_nPreviousSpotlightIndex = m_nSpotlightIndex;

		// Apply wrapping to index if index is incorrect
		m_nSpotlightIndex = (index + m_nCharacterCount) % m_nCharacterCount;

		m_bSpotlightChanged = m_nSpotlightIndex != m_nPreviousSpotlightIndex;

		m_nOffset = m_nSpotlightIndex - m_nPreviousSpotlightIndex;
		// Shortest signed move. Example with 5 characters: going from 4 to 0 gives -4, which is
		// below -2, so it becomes +1, one slot to the right.
		m_nOffset = m_nOffset > m_nHalfCharacterCount ? m_nOffset - m_nCharacterCount : m_nOffset;
		m_nOffset = m_nOffset < -m_nHalfCharacterCount ? m_nOffset + m_nCharacterCount : m_nOffset;

		// Animating progress
		if( m_bSpotlightChanged )
		{
			m_fTravelProgress = 0f;
			// Only runs when the index changed, so m_nOffset is never 0 here. Example: a 2-slot
			// jump with 0.5 seconds per slot takes 1 second.
			m_fInverseTravelDuration = 1f / ( m_fTravelDuration * Mathf.Abs( m_nOffset ) );
		}
		else
		{
			// otherwise fidget
			m_fFidgetTimer = UnityEngine.Random.Range(m_fMinTimeToFidget, m_fMaxTimeToFidget);
		}

		Enums.eCharacterAbilities ability = m_CharacterInstances[ m_nSpotlightIndex ].m_Ability;
		string characterName = Main.CharacterManager.GetCharacterName( GetSelectedCharacter() );
		bool isCharacterSelected = GetSelectedCharacter() == Main.SaveDataPlayer.CharacterEquipped;

		// Check if we already have this character
		bool isThisCharacterOwned = Main.SaveDataPlayer.GetCharacterOwned( GetSelectedCharacter() );

		bool isPremium = m_CharacterInstances[ m_nSpotlightIndex ].IsPremium();

		m_fPremiumTargetAlpha = isPremium ? 1f : 0f;
		
		m_CharacterName.text = LocalizationManager.FixRTL_IfNeeded(characterName);

		// Exactly one of the four buttons is shown. Locked is for unowned normal characters,
		// Purchase for unowned premium ones, and Select or Selected for owned ones, depending on
		// whether the character is equipped.
		m_LockedButton.SetActive( !isThisCharacterOwned && !isPremium );
		m_PurchaseButton.SetActive( !isThisCharacterOwned && isPremium );
		m_SelectButton.SetActive( isThisCharacterOwned && !isCharacterSelected );
		m_SelectedButton.SetActive( isThisCharacterOwned && isCharacterSelected );

		if( isPremium )
		{
			RefreshPurchaseButton( m_CharacterInstances[m_nSpotlightIndex].m_PurchaseIDStem );
		}
		
		// Handle special text and its corresponding panel visibility
		if( ability == Enums.eCharacterAbilities.NONE )
		{
			// Characters without an ability show the unlock text instead. The character enum value
			// is read as the island the character unlocks, and the island's name goes into the
			// localized format string.
			string islandName = Main.IslandManager.GetIslandName((Enums.eIsland) GetSelectedCharacter());
			string descriptionText = ScriptLocalization.Get( "UI/CHARACTER_SELECT/unlock_description" );
			descriptionText = string.Format(descriptionText, characterName, islandName);
			descriptionText = LocalizationManager.FixRTL_IfNeeded(descriptionText);
			m_LockedDescription.SetText( descriptionText );

			m_SpecialHolder.SetActive( false );
		}
		else
		{
			m_SpecialHolder.SetActive( true );

			m_AbilityText.SetText( LocalizationManager.GetTermTranslation( m_CharacterAbilitiesDisplayDictionary[ability].m_AbilityName ) );
			m_AbilityDescriptionText.SetText( LocalizationManager.GetTermTranslation( m_CharacterAbilitiesDisplayDictionary[ability].m_AbilityDescription ) );
			m_AbilityIcon.sprite = m_CharacterAbilitiesDisplayDictionary[ability].m_AbilitySprite;
		}

		int price = 0;
		// Only characters below HANK_KUNG_FU have a gem price, taken from the island buy prices; all
		// others show 0.
		if( (int) GetSelectedCharacter() < (int) Enums.eIsland.COUNT )
		{
			// The gem price shown on the locked button; OnCharacterUnlock repeats this rule to
			// charge it.
			price = Main.TweakablesManager.m_IslandBuyPrices[(int) GetSelectedCharacter()];
		}

		m_UnlockPrice.SetText ( price.ToString() );
	}

	public void OnCharacterSelected()
	{
		// Equips the character in spotlight, then Close hides the page and returns the game to the
		// title screen state.
		Main.SaveDataPlayer.CharacterEquipped = GetSelectedCharacter();

		m_SelectButton.SetActive( false );
		m_SelectedButton.SetActive( true );

		Close ();
	}

	public void Close()
	{
		Main.UIManager.HidePage( cPage.ePage.CHARACTER_SELECT_SCREEN );
		Main.GameManager.StartState( cGameManager.eState.TITLE_SCREEN );
	}

	public void OnCharacterUnlock()
	{
		// The price is passed as a function, so the not-enough-gems popup can read it again. The
		// popup is also given OnCharacterUnlock as the retry call.
		System.Func<int> getPrice = () =>
		{
			int price = 0;
			if ((int) GetSelectedCharacter() < (int) Enums.eIsland.COUNT)
			{
				price = Main.TweakablesManager.m_IslandBuyPrices[(int) GetSelectedCharacter()];
			}
			return price;
		};
		
		// The purchase only goes ahead when the balance stays at zero or above. Example: 100 gems
		// and a price of 60 leave 40, which is saved and shown.
		int balance = Main.SaveDataPlayer.Gems - getPrice.Invoke();

		if ( balance >= 0 )
		{
			Main.SaveDataPlayer.Gems = balance;
			Main.UIManager.UpdateText( cTextUpdater.eText.OVERALL_GEMS, Main.SaveDataPlayer.Gems );

			// Character permanence
			Main.SaveDataPlayer.SetCharacterOwned( true, GetSelectedCharacter() );

			// Island permanence
			// Purchasing a character at this moment also unlocks the linked island
			if( GetSelectedCharacter() < Enums.eCharacter.HANK_KUNG_FU )
			{
				Main.SaveDataPlayer.SetIslandOwned( true, (Enums.eIsland)GetSelectedCharacter());
				// This will stop an FTUE from starting once we login in the corresponding island
				Main.SaveDataPlayer.SetIslandUnlockShown( true, (Enums.eIsland)GetSelectedCharacter());
			}

			m_LockedButton.SetActive( false );
			OnCharacterSelected();
		}
		else
		{
			Main.NotEnoughGemsPopup.Show( getPrice, OnCharacterUnlock );
		}
	}

	public void OnCharacterPurchase()
	{
		string idStem = m_CharacterInstances[m_nSpotlightIndex].m_PurchaseIDStem;
		if( string.IsNullOrEmpty( idStem ) == false )
		{
			// This flag makes UpdatePurchases equip the character and close the page once the
			// store resolves the purchase. An empty ID stem does nothing.
			m_bPurchaseInitiated = true;
			string product = Main.IAPHelper.SearchForProductID( idStem );
			StartPurchasing( product );
		}
	}

	private int GetCharacterIndex( Enums.eCharacter character )
	{
		for( int nCharIndex = 0; nCharIndex < m_Characters.Length; ++nCharIndex )
		{
			if( m_Characters[nCharIndex] == character )
			{
				return nCharIndex;
			}
		}

		// An unknown character maps to index 0, the first carousel entry.
		return 0;
	}

	private Enums.eCharacter GetSelectedCharacter()
	{
		return m_CharacterInstances[m_nSpotlightIndex].m_Character;
	}

	private void RefreshPurchaseButton( string idStem )
	{
		bool interactable = false;
		if( string.IsNullOrEmpty( idStem ) == false )
		{
			// The button only becomes usable when no purchase for this stem is pending and a local
			// price and pack content both exist. Otherwise the disabled overlay stays on and the
			// price text keeps its old value.
			if( Main.IAPHelper.GetUnresolvedPurchase( idStem ) == null )
			{
				string localPrice = Main.IAPHelper.SearchForPrice( idStem );
				Dictionary<string, object> characterPack = Main.IAPHelper.SearchForIAPuPack( idStem );
				cPackValue.sContent packContent;
				
				if (localPrice != null && characterPack != null && cPackValue.TryGetContent( characterPack, out packContent ))
				{
					m_PurchasePrice.SetText( localPrice );
					interactable = true;
				}
			}
		}
		
		m_PurchaseDisabled.SetActive( !interactable );
	}

	private void StartPurchasing( string productID )
	{
		if ( !String.IsNullOrEmpty( productID ) )
		{
			string lastButton = Main.ScreenEventHelper.LastButton;
			VALVATOR.addEvent( "iap", "iap-click", Main.ScreenEventHelper.LastPage.ToString(),
				productID, null, null, lastButton == null ? "None" : lastButton );
			Main.IAPHelper.StartPurchasing( productID );
		}
	}
}
