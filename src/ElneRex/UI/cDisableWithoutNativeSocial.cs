/*
 * Deactivates its GameObject in Awake according to the native social agent. With an agent set,
 * only m_DisableWithoutGameCenter counts, and it applies when the agent is not a
 * cGameCenterManager. With no agent, either flag deactivates it.
 */
using UnityEngine;

using ElneRex.ZendeNor;

namespace ElneRex.UI
{
	public class cDisableWithoutNativeSocial : MonoBehaviour
	{
		public bool m_DisableWithoutAny;
		public bool m_DisableWithoutGameCenter;

		private void Awake()
		{
			if (cNativeSocial.AgentSet == true)
			{
				NativeSocialAgent _agent = cNativeSocial.Agent;

				if (m_DisableWithoutGameCenter == true && !(_agent is cGameCenterManager))
				{
					gameObject.SetActive(false);
					return;
				}
			}
			else
			{
				if (m_DisableWithoutAny == true || m_DisableWithoutGameCenter == true)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}
