/*
 * Lets an animation event start the celebration screen's progress-bar animation.
 */
using UnityEngine;

public class cCelebrationProgressBarEvent : MonoBehaviour
{
    public void StartProgressBarAnimationEvent()
    {
        Main.CelebrationScreen.StartProgressBarAnimation();
    }
}
