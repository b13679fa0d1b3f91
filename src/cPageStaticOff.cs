using UnityEngine;

public class cPageStaticOff : StateMachineBehaviour
{
	private cPage m_CurrentPage;

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (m_CurrentPage == null)
		{
			m_CurrentPage = animator.gameObject.GetComponent<cPage>();
		}

		// Runs on each state update; TransitionOutComplete disables the animator, which stops
		// further calls.
		m_CurrentPage.TransitionOutComplete();
	}
}
