/*
 * Deactivates its own GameObject in Awake when a flag matches: the iOS or Android flag on that
 * platform, or the store-build flag on any platform at all.
 */
using UnityEngine;

namespace ElneRex.UI
{
	public class cDisableOnDevice : MonoBehaviour
	{
		public bool m_DisableOnAndroid;
		public bool m_DisableOniOS;
		public bool m_DisableOnStoreBuild;

		private void Awake()
		{
			if (m_DisableOniOS == true && Application.platform == RuntimePlatform.IPhonePlayer)
			{
				gameObject.SetActive(false);
				return;
			}

			if (m_DisableOnAndroid == true && Application.platform == RuntimePlatform.Android)
			{
				gameObject.SetActive(false);
				return;
			}

			if (m_DisableOnStoreBuild == true)
			{
				gameObject.SetActive(false);
				return;
			}
		}
	}
}
