// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T>), calling their runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners only: not serialized, so Instantiate's copy starts without them.
		[NonSerialized] private List<Delegate> m_Calls;

		protected List<Delegate> Calls
		{
			get { return m_Calls ?? (m_Calls = new List<Delegate>()); }
		}

		protected void Add(Delegate call)
		{
			Calls.Add(call);
		}

		protected void Remove(Delegate call)
		{
			Calls.RemoveAll(c => c.Equals(call));
		}

		// A copy, so that listeners may add or remove listeners while the event runs.
		protected Delegate[] Snapshot()
		{
			return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray();
		}

		public void RemoveAllListeners()
		{
			m_Calls?.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (Delegate call in Snapshot())
			{
				((UnityAction)call)();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Snapshot())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}
}
