/*
 * Locks the gameplay screen's pointer to the centre while this animator state is active, and
 * unlocks it when the state is left.
 */
using UnityEngine;

public class cGameplayPointerAnimatorCallbacks : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Main.GameplayScreen.m_bLockPointerToCentre = true;
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Main.GameplayScreen.m_bLockPointerToCentre = false;
	}
}
