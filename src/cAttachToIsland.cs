/*
 * On entering this animator state, finds and caches the cCharacter on the animator's object, then
 * calls AttachToIsland with the inspector flag m_bForce.
 */
using UnityEngine;

public class cAttachToIsland : StateMachineBehaviour {

	public bool		m_bForce;

	cCharacter m_Character;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

		if(m_Character == null)
		{
			m_Character = animator.GetComponent<cCharacter>();
		}

		m_Character.AttachToIsland(m_bForce);
	}

}
