// Stand-in for the Unity engine: UnityEngine.EventSystems (EventSystem, PointerEventData, RaycastResult, StandaloneInputModule,
// EventTrigger); no raycaster hits anything.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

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

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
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

	public enum EventTriggerType { PointerUp = 3 }

	/// <summary>Calls the inspector's listeners of the pointer events it lists.</summary>
	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] private List<Entry> m_Delegates = new List<Entry>();

		public List<Entry> triggers
		{
			get { return m_Delegates; }
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			foreach (Entry entry in m_Delegates)
				if (entry.eventID == EventTriggerType.PointerUp)
					entry.callback.Invoke(eventData);
		}
	}
}
