/*
 * When the animator leaves this state, tells the celebration screen that the chest animation has
 * finished.
 */
using UnityEngine;


public class cChestAnimationHelper : StateMachineBehaviour {

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Main.CelebrationScreen.ChestAnimationComplete();
	}

}
