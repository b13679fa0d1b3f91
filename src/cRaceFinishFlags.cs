using UnityEngine;

/// <summary>
/// The flags won in a race, on the race finish panel. TriggerExit plays their exit, which flies
/// them to the results screen; the exit clip's event calls AnimationComplete.
/// </summary>
public class cRaceFinishFlags : MonoBehaviour
{
	private readonly int ANIM_EXIT = Animator.StringToHash("Exit");

	public Animator m_Animator;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void TriggerExit()
	{
		m_Animator.SetTrigger(ANIM_EXIT);
	}

	/// <summary>
	/// Called from the exit clip's animation event; the results screen waits for it to count the
	/// flags in.
	/// </summary>
	public void AnimationComplete()
	{
		Main.ResultsScreen.OnFlagExit();
	}
}
