/*
 * Passes an animation's completion on to the chest reward screen.
 */
using UnityEngine;

public class cChestUpgradedAnimation : MonoBehaviour
{
    public void AnimationComplete()
    {
        Main.ChestRewardScreen.UpgradeAnimationComplete();
    }
}
