/*
 * Tints the title transition overlay by whether the island being left is locked or unlocked. One
 * component serves both transition pages and registers under the page its parent declares.
 */
using UnityEngine;
using UnityEngine.UI;

public class cTitleTransitionScreen : MonoBehaviour, IAwake
{
	public Image m_TransitionImage;

	public Color m_ImageColorFromLockedIsland;
	public Color m_ImageColorFromUnlockedIsland;

	public void OnAwake()
	{
		// Any other page value leaves this instance unregistered.
		cPage.ePage page = transform.parent.GetComponent<cPage>().m_Page;
		if( page == cPage.ePage.TITLE_TRANSITION_SCREEN )
		{
			Main.TitleTransitionScreen = this;
		}
		else if( page == cPage.ePage.TITLE_TRANSITION_REVERSE_SCREEN )
		{
			Main.TitleTransitionReverseScreen = this;
		}
	}

	public void TransitionFromUnlockedIsland()
	{
		m_TransitionImage.color = m_ImageColorFromUnlockedIsland;
	}

	public void TransitionFromLockedIsland()
	{
		m_TransitionImage.color = m_ImageColorFromLockedIsland;
	}
}
