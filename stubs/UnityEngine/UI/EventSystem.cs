// Stand-in for the Unity engine: UnityEngine.EventSystems (EventSystem, PointerEventData, RaycastResult, StandaloneInputModule); no raycaster hits anything.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

		// The most recently enabled EventSystem that is still enabled and alive.
		public static EventSystem current
		{
			get
			{
				s_Enabled.RemoveAll(e => e == null);
				return s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null;
			}
		}

		internal override void StandInEnabled(bool on)
		{
			s_Enabled.Remove(this);

			if (on)
			{
				s_Enabled.Add(this);
			}
		}

		// No graphics are drawn, so no raycaster reports a hit.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}
	}

	public class PointerEventData
	{
		public Vector2 position { get; set; }

		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public class StandaloneInputModule : MonoBehaviour
	{
		[SerializeField] private bool m_ForceModuleActive;

		public bool forceModuleActive
		{
			get { return m_ForceModuleActive; }
			set { m_ForceModuleActive = value; }
		}
	}
}
