using UnityEngine;

public class cCountdownAnimationTrigger : MonoBehaviour
{
	private Animation				m_Animation;				//The animation component of the countdown (not the button)
	private AnimationEvent			m_Event;					//The event that's added to the m_Animation clip

	public GameObject				m_StandardButton;			//The green/red button
	public GameObject				m_GreyButton;				//The grey button
	public GameObject				m_FailedButton;				//The failed button (aka "toggle finished")
	public GameObject				m_PressedButton;			//The button pushed-down button
	/// <summary>
	/// Must match the clip name in m_ButtonAnimation; indexing with an unknown name throws.
	/// </summary>
	private string					m_ButtonAnimName = "StartButtonPressed";			//This name cannot be changed from the editor.
	public Animation				m_ButtonAnimation;			//The animation of the buttons
	public Animation				m_ButtonCountdownAnimation; //The animation of the external elements surrounding the buttons

	public GameObject				m_Foreground;				//Dim foreground for activating FTUE
	public GameObject				m_Finger;					//The pointer object activated during FTUE
	public Animator					m_FingerAnimator;			//The animator of the pointer

	private bool					m_bFTUEActive = false;		//Are we currently in the FTUE mode

	private void Awake ()
	{
		m_Animation = GetComponent<Animation>();

		AddEvent(Enums.eSpeedStartStates.EARLY_BURNOUT, Main.TweakablesManager.m_SpeedStart_EarlyBurnoutEventTime);
		AddEvent(Enums.eSpeedStartStates.GOOD, Main.TweakablesManager.m_SpeedStart_GoodEventTime);
		AddEvent(Enums.eSpeedStartStates.GREAT, Main.TweakablesManager.m_SpeedStart_GreatEventTime);
		AddEvent(Enums.eSpeedStartStates.TOO_LATE, Main.TweakablesManager.m_SpeedStart_LateEventTime);
	}

	private void Start()
	{
		// Registers this instance on the player controller.
		Main.RaceManager.m_PlayerController.m_CountdownAnimationTrigger = this;
	}

	// Called when we enable the button countdown animation from cUIScreen
	private void OnEnable()
	{
		//NOTE: kind of a redundancy.
		m_StandardButton.SetActive(true);
		m_GreyButton.SetActive(true);
		m_FailedButton.SetActive(false);
		m_PressedButton.SetActive(false);

		//Reset the buttons to their default state (unpushed)
		m_ButtonAnimation.Play(m_ButtonAnimName);
		m_ButtonAnimation[m_ButtonAnimName].time = 0;
		m_ButtonAnimation.Sample();
		m_ButtonAnimation.Stop();

		m_Foreground.SetActive(false);
		m_Finger.SetActive(false);
		m_bFTUEActive = false;
	}

	/// <summary>
	/// Each call overwrites m_Event; only the clip keeps the added events.
	/// </summary>
	private void AddEvent(Enums.eSpeedStartStates boostState, float time)
	{
		m_Event = new AnimationEvent();
		// Must stay the name of SetPlayerState; renaming that method stops the event from reaching
		// it.
		m_Event.functionName = "SetPlayerState";
		// The enum travels as an int and is cast back in SetPlayerState.
		m_Event.intParameter = (int)boostState;
		m_Event.time = time;

		m_Animation.clip.AddEvent(m_Event);
	}

	// Called from the countdown animation thanks to an event that's being pushed within the AnimationClip.
	// 'Time' in the method of this event is expecting a float value requiring a parameter of type Float, meaning we can't currently pass an enumerator directly.
	public void SetPlayerState (int nBoostState)
	{
		Main.RaceManager.m_PlayerController.SetSpeedStartState((Enums.eSpeedStartStates)nBoostState);
	}

	public void CountdownComplete()
	{
		// The first time through, both countdown animations are frozen at speed 0 and the race is
		// not started until InputReceived resumes them.
		if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SPEED_START))
		{
			m_Animation[m_Animation.clip.name].speed = 0;
			m_ButtonCountdownAnimation[m_ButtonCountdownAnimation.clip.name].speed = 0;

			m_Foreground.SetActive(true);
			m_Finger.SetActive(true);
			m_FingerAnimator.SetTrigger("Tap&Hold");

			m_bFTUEActive = true;
		}
		else
		{
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.COUNTDOWN_GO);
			Main.RaceManager.CountdownComplete();
		}
	}

	public void NotYet ()
	{
		Main.AudioManager.TryPlaySound(cAudioManager.eSound.COUNTDOWN_READY);
	}

	public void InputReceived (Enums.eSpeedStartStates boostState)
	{
		if(boostState == Enums.eSpeedStartStates.EARLY_BURNOUT || boostState == Enums.eSpeedStartStates.GOOD)
		{
			m_ButtonAnimation.Play(m_ButtonAnimName);
		}

		// Standard and grey buttons stay visible only on GREAT; failed shows for early burnout or
		// too late, pressed for GOOD.
		m_StandardButton.SetActive(boostState == Enums.eSpeedStartStates.GREAT);
		m_GreyButton.SetActive(boostState == Enums.eSpeedStartStates.GREAT);

		m_FailedButton.SetActive(boostState == Enums.eSpeedStartStates.EARLY_BURNOUT || boostState == Enums.eSpeedStartStates.TOO_LATE);

		m_PressedButton.SetActive(boostState == Enums.eSpeedStartStates.GOOD);

		// During the tutorial the first input starts the race held back in CountdownComplete, and
		// marking it complete means the pause happens only once.
		if(m_bFTUEActive)
		{
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.COUNTDOWN_GO);
			Main.RaceManager.CountdownComplete();

			m_Animation[m_Animation.clip.name].speed = 1;
			m_ButtonCountdownAnimation[m_ButtonCountdownAnimation.clip.name].speed = 1;

			m_Foreground.SetActive(false);
			m_Finger.SetActive(false);
			m_bFTUEActive = false;

			Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.SPEED_START, true);
		}
	}

	public bool IsFTUEActive()
	{
		return m_bFTUEActive;
	}
}
