/*
 * On entering its animator state, it summons or removes the sticker on the animator's cCharacter,
 * as m_bActivateSticker selects.
 */
using UnityEngine;

public class cTitleCharacterAnimatorCallbacks : StateMachineBehaviour
{
    private cCharacter m_Character;

    public bool m_bActivateSticker;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Looked up on the first entry and reused on later entries.
        if(m_Character == null)
        {
            m_Character = animator.GetComponent<cCharacter>();
        }

        if(m_bActivateSticker)
        {
            m_Character.SummonSticker();
        }
        else
        {
            m_Character.KillSticker();
        }
    }
}
