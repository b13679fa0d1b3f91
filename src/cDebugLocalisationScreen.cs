/*
 * Holds the same inspector-set button and cHiddenDebug references, without any behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class cDebugLocalisationScreen : MonoBehaviour 
{
	public Button		m_CloseButton;
	public Button		m_BossActionsUp;
	public Button		m_BossActionsDown;
	public cHiddenDebug	m_HiddenDebug;
}
