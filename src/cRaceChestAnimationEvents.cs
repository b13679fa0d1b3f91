/*
 * MonoBehaviour whose AnimationComplete method makes the results screen play its chest button
 * animation.
 */
using UnityEngine;

public class cRaceChestAnimationEvents : MonoBehaviour
{
	public void AnimationComplete()
	{
		Main.ResultsScreen.PlayChestButtonAnimation();
	}
}
