// Stand-in for the Fast Shadows asset: the shadow manager's switch and the blob shadow (no rendering).
using UnityEngine;

public class FS_ShadowManager
{
	static FS_ShadowManager s_Manager;

	public bool m_Enabled = true;

	public static FS_ShadowManager Manager()
	{
		if (s_Manager == null)
		{
			s_Manager = new FS_ShadowManager();
		}
		return s_Manager;
	}

	public void SetEnabled(bool enabled)
	{
		m_Enabled = enabled;
	}
}

public class FS_ShadowSimple : MonoBehaviour
{
	// Nothing is drawn, so there is no shadow to redraw.
	public void RefreshShadow()
	{
	}
}
