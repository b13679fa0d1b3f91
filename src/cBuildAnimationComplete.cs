/*
 * On entering this animator state, asks the island upgrade screen to close itself if no further
 * upgrade can be made.
 */
using UnityEngine;

public class cBuildAnimationComplete : StateMachineBehaviour {

	cCharacter m_Character;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

		if(m_Character == null)
		{
			m_Character = animator.GetComponent<cCharacter>();
		}

		Main.IslandManager.m_IslandsUpgradeScreen.CloseIfCannotUpgrade();
	}

}
