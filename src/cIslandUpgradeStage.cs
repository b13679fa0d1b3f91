/*
 * Represents one visible upgrade stage of an island house or prop set. ToggleVisiblity activates
 * the stage and queues its looping clip. StartUpgrade stores the character, parents it to the
 * stage's holder and plays the stage's Animation with input disabled. SetCharacterBuildAnim turns
 * build event types into Animator triggers on that stored character, so it only works after
 * StartUpgrade. On the finished event it also spawns a build pickup and plays a sound.
 */
using UnityEngine;

public class cIslandUpgradeStage : MonoBehaviour
{
	public Transform m_CharacterHolder;
	public Animation m_Animation;
	public string m_LoopedAnimation;

	private int ANIM_BUILD_LEFT;
	private int ANIM_BUILD_CENTRE;
	private int ANIM_BUILD_RIGHT;
	private int ANIM_BUILD_IDLE;

	private cCharacter m_Character;

	public enum eEventType
	{
		BUILD_LEFT,
		BUILD_CENTRE,
		BUILD_RIGHT,
		BUILD_FINISHED,
	}
 
	/// <summary>
	/// The hashes stay zero until Awake runs. StartUpgrade calls ToggleVisiblity(true) first, and
	/// activating a stage that was never active runs Awake before any trigger is set.
	/// </summary>
	void Awake()
	{
		ANIM_BUILD_LEFT = Animator.StringToHash("Build_Left");
		ANIM_BUILD_CENTRE = Animator.StringToHash("Build_Centre");
		ANIM_BUILD_RIGHT = Animator.StringToHash("Build_Right");
		ANIM_BUILD_IDLE = Animator.StringToHash("Build_Idle");
	}

	public void ToggleVisiblity(bool bEnabled)
	{
		if(this.gameObject.activeSelf != bEnabled)
		{
			this.gameObject.SetActive(bEnabled);
		}

		if(bEnabled)
		{
			PlayLoopedAnimations();
		}
	}
	
	public void StartUpgrade(cCharacter character)
	{
		m_Character = character;

		// The crab and the fly are removed before the build animation starts.
		m_Character.KillCrab();
		m_Character.KillFly();

		ToggleVisiblity(true);

		// With no Animation or no clips, the character is not reparented and input stays enabled.
		// The stage is still shown and its looped clip is still queued.
		if(m_Animation != null && m_Animation.GetClipCount() > 0)
		{
			Main.InputManager.SetEventSystemEnabled(false);
			
			if(m_CharacterHolder != null)
			{
				Transform characterTransform = character.transform;
				characterTransform.SetParent(m_CharacterHolder);
				characterTransform.localPosition = new Vector3(0,0,0);
				characterTransform.localEulerAngles = new Vector3(0,0,0);
				characterTransform.localScale = new Vector3(1,1,1);
			}
			else
			{
				Debug.LogError("House upgrade -> character holder is null -> animation: " + m_Animation.clip.name);
			}

			m_Animation.Play();
		}
		else
		{
			Debug.LogWarning("Skip upgrade animation for character " + character + " -> animation clip not assigned!");
		}
		
		PlayLoopedAnimations();
	}
	
	private void PlayLoopedAnimations()
	{
		if(!string.IsNullOrEmpty(m_LoopedAnimation))
		{
			if(m_Animation.GetClip(m_LoopedAnimation))
			{
				// PlayQueued waits for the clip that is currently playing, so the loop starts
				// after the upgrade animation finishes.
				m_Animation.PlayQueued(m_LoopedAnimation);
			}
			else
			{
				Debug.LogError("Trying to play " + m_LoopedAnimation + ", but the animation clip is missing. -> " + gameObject.transform.parent.name);
			}
		}
	}

	public void SetCharacterBuildAnim(eEventType type)
	{
		if(type == eEventType.BUILD_LEFT)
		{
			m_Character.m_Animator.SetTrigger(ANIM_BUILD_LEFT);
		}
		else if(type == eEventType.BUILD_CENTRE)
		{
			m_Character.m_Animator.SetTrigger(ANIM_BUILD_CENTRE);
		}
		else if(type == eEventType.BUILD_RIGHT)
		{
			m_Character.m_Animator.SetTrigger(ANIM_BUILD_RIGHT);
		}
		else if(type == eEventType.BUILD_FINISHED)
		{
			// Returns the character to its idle build animation. A build-bar pickup then spawns at
			// the character's current world position.
			m_Character.m_Animator.SetTrigger(ANIM_BUILD_IDLE);
			
			Main.PickupManager.SpawnWorldPickup(cPickupManager.ePickupType.BUILD_BAR, m_Character.transform.position);
			
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.UPGRADE_STAR);
		}
	}


}// End class
