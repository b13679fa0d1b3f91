using UnityEngine;

public class cPageStaticOn : StateMachineBehaviour
{
	private cPage m_CurrentPage;

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (m_CurrentPage == null)
		{
			m_CurrentPage = animator.gameObject.GetComponent<cPage>();
		}

		// Called on every state update; TransitionInComplete acts only on the first call.
		m_CurrentPage.TransitionInComplete();
	}
}
