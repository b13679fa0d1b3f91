/*
 * Drives the in-race HUD. OnAwake registers the screen with Main, maps powerup types to sprites
 * and initialises the icon slots. RaceStart chooses which widgets show: the racing-introduction
 * tutorial, a boss or survival race, or a normal race with AI progress icons. It also clears every
 * powerup slot. Each frame, Update moves the progress icons, ticks the active powerup slots and
 * fades the tutorial images toward a target alpha that UpdatePointer sets. Powerup icons come from
 * a fixed pool of slots: ActivatePowerupIcon fills the first idle slot, and DeactivatePowerupIcon
 * fades out or hides the slots showing a given type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cGameplayScreen : MonoBehaviour, IAwake
{
	 #region Serialised Members
	 public GameObject             m_PauseButton;
	 public GameObject             m_MiniMap;
	 public cSpeedometer           m_Speedometer;
	 public GameObject             m_TextPosition1st, m_TextPosition2nd, m_TextPosition3rd;

	 public RectTransform          m_IconPlayer, m_IconAI_1, m_IconAI_2;
	 public Image                  m_IconAI_1_Image, m_IconAI_2_Image;

	 public Material               m_AI_Alive, m_AI_Dead;
	 /// <summary>
	 /// Set only by RaceStart's normal-race branch; while one is non-null, Update moves that AI's
	 /// progress icon.
	 /// </summary>
	 private cPlayerController     m_AIPlayer1, m_AIPlayer2;

	 // Powerup UI Icons
	 public Sprite                 m_PowerupIconSprite_Submarine;
	 public Sprite                 m_PowerupIconSprite_Glider;
	 public Sprite                 m_PowerupIconSprite_Magnet;
	 public Sprite                 m_PowerupIconSprite_DoubleCoins;
	 public GameObject             m_SpeedBoostEffect;

	 public Image                  m_PowerupFlashImage;
	 public Animation              m_PowerupFlashAnimation;

	 /// <summary>
	 /// Filled in OnAwake for four powerup types. FlashPowerupIcon and ActivatePowerupIcon index it
	 /// directly, so any other type throws KeyNotFoundException.
	 /// </summary>
	 private Dictionary<Enums.ePowerups,Sprite> m_PowerupIconSprites = new Dictionary<Enums.ePowerups,Sprite>(new Enums.sPowerupsComparer());

	 /// <summary>
	 /// Pool size caps how many powerup icons can show at once; an activation made while every slot
	 /// is busy shows nothing.
	 /// </summary>
	 public cPowerupUIIcon[]       m_PowerupUIIcons = new cPowerupUIIcon[3];
	 private int                   m_nPowerupUIIconCount;

	 /// <summary>
	 /// One powerup slot. It moves through OFF, TRANS_IN, ON, TRANS_OUT and back to OFF, fading its
	 /// three images together while the fill tracks the powerup time left.
	 /// </summary>
	 [System.Serializable]
	 public class cPowerupUIIcon
	 {
		  private enum eIconStates { OFF, TRANS_IN, ON, TRANS_OUT }

		  public bool                    m_bActive;

		  public Enums.ePowerups         m_PowerupType;

		  public GameObject              m_IconBase;

		  public Image                   m_BaseSprite;
		  public Image                   m_PowerupIcon;
		  public Image                   m_PowerupFill;

		  private Color                  m_BaseSpriteColor;
		  /// <summary>
		  /// The alphas the images had when Init ran count as fully visible; fades interpolate
		  /// between 0 and these values.
		  /// </summary>
		  private float                  m_fBaseSpriteFullAlpha;

		  private Color                  m_PowerupIconColor;
		  private float                  m_fPowerupIconFullAlpha;

		  private Color                  m_PowerupFillColor;
		  private float                  m_fPowerupFillFullAlpha;

		  private eIconStates            m_IconState;

		  /// <summary>
		  /// Counts up from 0 to m_fTransitionTime while fading in and down from it while fading
		  /// out; normalised, it is the alpha factor.
		  /// </summary>
		  private float                  m_fTransitionTimer;
		  private float                  m_fTransitionTime = 0.5f;

		  /// <summary>
		  /// Must run before any fade, because it reads the editor-set colours that the fades
		  /// scale. The screen's OnAwake calls it for every slot.
		  /// </summary>
		  public void Init ()
		  {
				m_BaseSpriteColor = m_BaseSprite.color;
				m_fBaseSpriteFullAlpha = m_BaseSpriteColor.a;

				m_PowerupIconColor = m_PowerupIcon.color;
				m_fPowerupIconFullAlpha = m_PowerupIconColor.a;

				m_PowerupFillColor = m_PowerupFill.color;
				m_fPowerupFillFullAlpha = m_PowerupFillColor.a;
		  }

		  /// <summary>
		  /// Image alphas are not raised here. A slot hidden by DeactivateIcon is at alpha 0, so
		  /// the first UpdateIcon calls fade it in from transparent.
		  /// </summary>
		  public void Display (Enums.ePowerups powerupType, Sprite icon)
		  {
				m_PowerupType = powerupType;

				m_PowerupIcon.sprite = icon;
				m_PowerupFill.fillAmount = 1f;

				m_bActive = true;
				m_IconBase.SetActive(true);

				m_fTransitionTimer = 0f;
				m_IconState = eIconStates.TRANS_IN;
		  }

		  /// <summary>
		  /// Sets the timer to full, so the fade-out starts at full alpha even when the slot was
		  /// still part-way through fading in.
		  /// </summary>
		  public void TransitionOut ()
		  {
				m_fTransitionTimer = m_fTransitionTime;
				m_IconState = eIconStates.TRANS_OUT;
		  }

		  public void UpdateIcon ()
		  {
				// The fill follows the player's remaining powerup time in every state, ON
				// included, not only during fades.
				float t = Main.RaceManager.m_PlayerController.GetPowerupTimePercentage(m_PowerupType);
				m_PowerupFill.fillAmount = t;

				if (m_IconState == eIconStates.TRANS_IN || m_IconState == eIconStates.TRANS_OUT)
				{
					 if (m_IconState == eIconStates.TRANS_IN)
							m_fTransitionTimer += Time.deltaTime;
					 else
							m_fTransitionTimer -= Time.deltaTime;

					 // InverseLerp clamps to 0..1, so a timer that overshoots still gives exactly
					 // 0 or 1, which the equality checks below depend on. Example: timer 0.25 of
					 // 0.5 gives 0.5, so each image shows half its full alpha.
					 float inverse = Mathf.InverseLerp(0f,m_fTransitionTime,m_fTransitionTimer);

					 // Tested before the alpha update so a finished fade-out switches the slot off
					 // directly instead of drawing a last transparent frame.
					 if (m_IconState == eIconStates.TRANS_OUT && inverse == 0)
					 {
							DeactivateIcon();
							return;
					 }

					 UpdateIconAlphas(inverse);

					 // Pins the timer at the end of the fade once fully visible; from then on only
					 // the fill changes.
					 if (m_IconState == eIconStates.TRANS_IN && inverse == 1)
					 {
							m_fTransitionTimer = m_fTransitionTime;
							m_IconState = eIconStates.ON;
					 }
				}
		  }

		  private void UpdateIconAlphas (float inverse)
		  {
				m_BaseSpriteColor.a = Mathf.Lerp(0f,m_fBaseSpriteFullAlpha,inverse);
				
				m_PowerupIconColor.a = Mathf.Lerp(0f,m_fPowerupIconFullAlpha,inverse);
				
				m_PowerupFillColor.a = Mathf.Lerp(0f,m_fPowerupFillFullAlpha,inverse);

				m_BaseSprite.color = m_BaseSpriteColor;
				m_PowerupIcon.color = m_PowerupIconColor;
				m_PowerupFill.color = m_PowerupFillColor;
		  }

		  /// <summary>
		  /// Hides the slot at once. It also zeroes the alphas, so the next Display starts from
		  /// transparent.
		  /// </summary>
		  public void DeactivateIcon ()
		  {
				UpdateIconAlphas(0f);

				m_fTransitionTimer = 0f;
				m_IconState = eIconStates.OFF;

				m_bActive = false;
				m_IconBase.SetActive(false);
		  }
	 }

	 public Animation              m_BoostTextAnimation;

	 // Pointer/Tutorial
	 public RectTransform          m_PointerTransform;
	 public Animator               m_PointerAnimator;
	 public float                  m_fPointerSwipeDelay = 7f;
	 private float                 m_fPointerSwipeLength = 1.15f;
	 /// <summary>
	 /// A value of -1 means the swipe countdown is not running; UpdatePointer starts it on first
	 /// use.
	 /// </summary>
	 private float                 m_fPointerSwipeTimer = -1f;

	 private readonly int          ANIM_TAPANDHOLD = Animator.StringToHash("Tap&Hold");
	 private readonly int          ANIM_SWIPE = Animator.StringToHash("Swipe");

	 public bool                   m_bLockPointerToCentre;
	 /// <summary>
	 /// x is the pointer's anchored x at a normalised position of 0, and y its x at 1.
	 /// </summary>
	 public Vector2                m_ThumbXPositionLimits = new Vector2();
	 /// <summary>
	 /// Its y is taken from the pointer in OnAwake and never changes; only x is recomputed.
	 /// </summary>
	 private Vector2               m_PointerPosition = new Vector2();

	 // Boss Transition
	 public Image                  m_BossTransitionScreenFade;
	 private Color                 m_BossTransitionScreenFadeColor = new Color(0f,0f,0f,0f);
	 private float                 m_fBossTransitionMaxScreenFadeAlpha = 0.6f;

	 // First Time User Experience
	 public GameObject             m_FTUEText;
	 public GameObject             m_FTUEImageHolder;
	 public Image[]                m_FTUEImages;
	 /// <summary>
	 /// Either 0 or 1, set by UpdatePointer; Update moves the tutorial image alpha toward it.
	 /// </summary>
	 private float                 m_fTargetFTUEImageAlpha = 0f;
	 [Range(0f,1f)]
	 public float                  m_FTUEImagesMaxAlpha;
	 /// <summary>
	 /// Fade progress from 0 to 1; the image alpha is this progress scaled to m_FTUEImagesMaxAlpha.
	 /// </summary>
	 private float                 m_fFTUEFadeTimer = 0f;
	 private Color                 m_FTUEImageColor = Color.white;

	 #endregion

	 public void OnAwake()
	 {
		  Main.GameplayScreen = this;
		  Main.ClassInitialised(this);

		  m_nPowerupUIIconCount = m_PowerupUIIcons.Length;

		  // Dictionary.Add throws on a duplicate key, so this setup can run only once per
		  // instance.
		  m_PowerupIconSprites.Add(Enums.ePowerups.SUBMARINE,m_PowerupIconSprite_Submarine);
		  m_PowerupIconSprites.Add(Enums.ePowerups.GLIDER,m_PowerupIconSprite_Glider);
		  m_PowerupIconSprites.Add(Enums.ePowerups.MAGNET,m_PowerupIconSprite_Magnet);
		  m_PowerupIconSprites.Add(Enums.ePowerups.DOUBLE_COINS,m_PowerupIconSprite_DoubleCoins);

		  m_PointerPosition.y = m_PointerTransform.anchoredPosition.y;

		  for (int i = 0; i < m_PowerupUIIcons.Length; i++)
		  {
				m_PowerupUIIcons[i].Init();
		  }
	 }

	 public void RaceStart ()
	 {
		  // In the tutorial race the minimap and pause button are hidden. The tutorial images are
		  // switched on at alpha 0, so they appear only once UpdatePointer asks for them.
		  if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION))
		  {
				if (m_MiniMap.activeSelf)
					 m_MiniMap.SetActive(false);

				if (m_PauseButton.activeSelf)
					 m_PauseButton.SetActive(false);

				m_FTUEImageHolder.SetActive(true);

				m_fTargetFTUEImageAlpha = 0f;
				m_FTUEImageColor.a = 0f;
				SetFTUEImagesColor();

				if (m_FTUEText.activeSelf)
					 m_FTUEText.SetActive(false);
		  }

		  else if (Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE || Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SURVIVAL_RACE)
		  {
				if (m_MiniMap.activeSelf)
					 m_MiniMap.SetActive(false);

				if (!m_PauseButton.activeSelf)
					 m_PauseButton.SetActive(true);

				if (m_FTUEImageHolder.activeSelf)
					 m_FTUEImageHolder.SetActive(false);

				if (m_FTUEText.activeSelf)
					 m_FTUEText.SetActive(false);
		  }

		  else
		  {
				if (!m_MiniMap.activeSelf)
					 m_MiniMap.SetActive(true);

				if (!m_PauseButton.activeSelf)
					 m_PauseButton.SetActive(true);

				if (m_FTUEImageHolder.activeSelf)
					 m_FTUEImageHolder.SetActive(false);

				if (m_FTUEText.activeSelf)
					 m_FTUEText.SetActive(false);

				// AI progress icons are set up only in a normal race. An AI that is missing or
				// inactive has its reference cleared so Update leaves its icon alone.
				cPlayerController aiPlayer = Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_1);
				if (aiPlayer != null && aiPlayer.IsActive())
				{
					 m_AIPlayer1 = aiPlayer;
					 m_IconAI_1_Image.material = m_AI_Alive;
					 m_IconAI_1.gameObject.SetActive(true);
				}
				else
				{
					 m_AIPlayer1 = null;
					 m_IconAI_1.gameObject.SetActive(false);
				}

				aiPlayer = Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_2);
				if (aiPlayer != null && aiPlayer.IsActive())
				{
					 m_AIPlayer2 = aiPlayer;
					 m_IconAI_2_Image.material = m_AI_Alive;
					 m_IconAI_2.gameObject.SetActive(true);
				}
				else
				{
					 m_AIPlayer2 = null;
					 m_IconAI_2.gameObject.SetActive(false);
				}
		  }

		  // Clears the boss fade and every powerup slot so nothing carries over from a previous
		  // race.
		  SetBossTransitionScreenFadeAlpha(0f);

		  for (int i = 0; i < m_nPowerupUIIconCount; i++)
		  {
				// deactivate the powerup Icon
				m_PowerupUIIcons[i].DeactivateIcon();
		  }
	 }

	 private void Update ()
	 {
		  float percentage = Main.RaceManager.m_fPlayer_RacePercentage;
		  if (percentage > 1f)
				percentage = 1f;

		  Vector2 newPosition = m_IconPlayer.anchoredPosition;
		  // Maps race progress to a vertical track: 0 gives 80, 0.5 gives 230 and 1 gives 380.
		  // Values above 1 are capped just before, so an icon never passes 380.
		  newPosition.y = 80f + 300f * percentage;
		  m_IconPlayer.anchoredPosition = newPosition;

		  if (m_AIPlayer1 != null)
		  {
				percentage = Main.RaceManager.m_fAI1_RacePercentage;
				if (percentage > 1f)
					 percentage = 1f;

				newPosition = m_IconAI_1.anchoredPosition;
				newPosition.y = 80f + 300f * percentage;
				m_IconAI_1.anchoredPosition = newPosition;
		  }

		  if (m_AIPlayer2 != null)
		  {
				percentage = Main.RaceManager.m_fAI2_RacePercentage;
				if (percentage > 1f)
					 percentage = 1f;

				newPosition = m_IconAI_2.anchoredPosition;
				newPosition.y = 80f + 300f * percentage;
				m_IconAI_2.anchoredPosition = newPosition;
		  }

		  for (int i = 0; i < m_nPowerupUIIconCount; i++)
		  {
				if (m_PowerupUIIcons[i].m_bActive)
				{
					 m_PowerupUIIcons[i].UpdateIcon();
				}
		  }

		  // Fading in adds 2 per second (about 0.5 s from clear to full). Fading out subtracts
		  // 0.33 per second (about 3 s). The target decides which direction to move.
		  if (m_fTargetFTUEImageAlpha != m_FTUEImageColor.a)
		  {
				if (m_fTargetFTUEImageAlpha == 0f)
					 m_fFTUEFadeTimer = Mathf.Clamp(m_fFTUEFadeTimer - Time.deltaTime * 0.33f, 0f, 1f);
				else
					 m_fFTUEFadeTimer = Mathf.Clamp(m_fFTUEFadeTimer + Time.deltaTime * 2f, 0f, 1f);

				m_FTUEImageColor.a = Mathf.Lerp(0f, m_FTUEImagesMaxAlpha, m_fFTUEFadeTimer);
				SetFTUEImagesColor();
		  }
	 }

	 /// <summary>
	 /// Marks a dead AI by swapping its icon material; any other enum value changes nothing.
	 /// </summary>
	 public void AIDied (Enums.eAIPlayers aiPlayer)
	 {
		  if (aiPlayer == Enums.eAIPlayers.AI_1)
				m_IconAI_1_Image.material = m_AI_Dead;

		  else if (aiPlayer == Enums.eAIPlayers.AI_2)
				m_IconAI_2_Image.material = m_AI_Dead;
	 }

	 /// <summary>
	 /// Returns early while the game is paused (timeScale 0) and during the first 3 s of racing
	 /// time. The swipe countdown subtracts Time.deltaTime on each call, so it assumes one call per
	 /// frame.
	 /// </summary>
	 public void UpdatePointer (float fNormalisedPosition, bool bShowPointer = false, bool bTapAndHold = false, bool bTransitionToSwipe = false, bool bTryShowFTUEPanel = false)
	 {
		  if (Time.timeScale == 0f)
				return;

		  if (Main.RaceManager.m_fRacingTime < 3f)
				return;

		  if (bShowPointer)
		  {
				if (!m_PointerAnimator.gameObject.activeSelf)
				{
					 m_PointerAnimator.gameObject.SetActive(true);

					 // The tap-and-hold trigger fires only when the pointer is first shown, not
					 // while it stays visible.
					 if (bTapAndHold)
						  m_PointerAnimator.SetTrigger(ANIM_TAPANDHOLD);
				}

				if (bTransitionToSwipe)
				{
					 if (m_fPointerSwipeTimer == -1f)
					 {
							// Initialise the Timer
							m_fPointerSwipeTimer = m_fPointerSwipeLength + m_fPointerSwipeDelay;
					 }

					 m_fPointerSwipeTimer -= Time.deltaTime;

					 if (m_fPointerSwipeTimer <= 0f)
					 {
							m_PointerAnimator.SetTrigger(ANIM_SWIPE);
							m_fPointerSwipeTimer = m_fPointerSwipeLength + m_fPointerSwipeDelay;
					 }
				}
		  }
		  else
		  {
				if (m_PointerAnimator.gameObject.activeSelf)
				{
					 m_PointerAnimator.gameObject.SetActive(false);
					 // Resets the countdown so the next time the pointer is shown, it waits the
					 // full interval before swiping.
					 m_fPointerSwipeTimer = -1f;
				}
		  }
		  
		  if (m_bLockPointerToCentre)
				m_PointerPosition.x = 0f;
		  else
				m_PointerPosition.x = Mathf.Lerp(m_ThumbXPositionLimits.x,m_ThumbXPositionLimits.y,fNormalisedPosition);

		  m_PointerTransform.anchoredPosition = m_PointerPosition;

		  // Only the target changes here; Update performs the fade over later frames.
		  if (bTryShowFTUEPanel && m_fTargetFTUEImageAlpha != 1f)
				m_fTargetFTUEImageAlpha = 1f;
		  else if (!bTryShowFTUEPanel && m_fTargetFTUEImageAlpha != 0f)
				m_fTargetFTUEImageAlpha = 0f;
	 }

	 private void SetFTUEImagesColor ()
	 {
		  for (int i = 0; i < m_FTUEImages.Length; i++)
				m_FTUEImages[i].color = m_FTUEImageColor;
	 }

	 /// <summary>
	 /// Ranks 3 and 4 share the same clip; any rank outside 1 to 4 plays nothing.
	 /// </summary>
	 public void PlayStartBoostText (int nBoostRank)
	 {
		  if (nBoostRank == 1)
				m_BoostTextAnimation.Play("StartBoost_Great");

		  else if (nBoostRank == 2)
				m_BoostTextAnimation.Play("StartBoost_Good");

		  else if (nBoostRank == 3)
				m_BoostTextAnimation.Play("StartBoost_Bad");

		  else if (nBoostRank == 4)
				m_BoostTextAnimation.Play("StartBoost_Bad");
	 }

	 /// <summary>
	 /// Positions other than 1 to 3 hide all three labels. SetActive is called only when a label's
	 /// state must change.
	 /// </summary>
	 public void UpdatePlayerPositionText (int nNewPosition)
	 {
		  bool bFirst = (nNewPosition == 1);
		  bool bSecond = (nNewPosition == 2);
		  bool bThird = (nNewPosition == 3);

		  if (m_TextPosition1st.activeSelf != bFirst)
				m_TextPosition1st.SetActive(bFirst);

		  if (m_TextPosition2nd.activeSelf != bSecond)
				m_TextPosition2nd.SetActive(bSecond);

		  if (m_TextPosition3rd.activeSelf != bThird)
				m_TextPosition3rd.SetActive(bThird);
	 }

	 public void FlashPowerupIcon (Enums.ePowerups powerupType)
	 {
		  m_PowerupFlashImage.sprite = m_PowerupIconSprites[powerupType];
		  m_PowerupFlashImage.SetNativeSize();

		  // Rewinds the clip so a second flash restarts it even if the first is still playing.
		  m_PowerupFlashAnimation["PowerupFlash"].time = 0f;
		  m_PowerupFlashAnimation.Play("PowerupFlash");
	 }

	 /// <summary>
	 /// Takes the first idle slot. If every slot is busy, nothing is shown, and activating the same
	 /// type twice uses two slots.
	 /// </summary>
	 public void ActivatePowerupIcon (Enums.ePowerups powerupType)
	 {
		  for (int i = 0; i < m_nPowerupUIIconCount; i++)
		  {
				if (m_PowerupUIIcons[i].m_bActive == false)
				{
					 m_PowerupUIIcons[i].Display(powerupType,m_PowerupIconSprites[powerupType]);
					 return;
				}
		  }
	 }

	 public void DeactivatePowerupIcon (Enums.ePowerups powerupType, bool instant = false)
	 {
		  for (int i = 0; i < m_nPowerupUIIconCount ; i++)
		  {
				// Every active slot with this type is handled. A slot keeps its last type after
				// hiding, so idle slots are skipped.
				if (m_PowerupUIIcons[i].m_bActive && m_PowerupUIIcons[i].m_PowerupType == powerupType)
				{
					 // If instant, the icon is hidden at once; otherwise it fades out over the
					 // slot's transition time.
					 if (instant)
							m_PowerupUIIcons[i].DeactivateIcon();
					 else if (m_PowerupUIIcons[i].m_bActive)
							m_PowerupUIIcons[i].TransitionOut();
				}
		  }
	 }

	 /// <summary>
	 /// Maps 0..1 onto alpha 0..0.6, so 0.5 gives 0.3. The fade object is switched off whenever the
	 /// input is 0 or less.
	 /// </summary>
	 public void SetBossTransitionScreenFadeAlpha (float inverse)
	 {
		  if ((inverse > 0f) != m_BossTransitionScreenFade.gameObject.activeSelf)
				m_BossTransitionScreenFade.gameObject.SetActive(inverse > 0f);

		  m_BossTransitionScreenFadeColor.a = Mathf.Lerp(0f,m_fBossTransitionMaxScreenFadeAlpha,inverse);
		  m_BossTransitionScreenFade.color = m_BossTransitionScreenFadeColor;
	 }

	 public void ToggleSpeedBoostEffect (bool enable)
	 {
		  m_SpeedBoostEffect.SetActive(enable);
	 }

}
