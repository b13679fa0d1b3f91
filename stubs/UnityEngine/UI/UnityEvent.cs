// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T>), calling the listeners the
// inspector holds (persistent: an object and its method's name), then those added at run time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners only: not serialized, so Instantiate's copy starts without them.
		[NonSerialized] private List<Delegate> m_Calls;

		// The inspector's listeners: serialized, so that Instantiate's copy calls the copied objects.
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		[Serializable]
		private class PersistentCall
		{
			public Object m_Target;
			public string m_MethodName;
			public bool m_TakesArgument;
		}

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

		/// <summary>What the inspector's wiring of the event to a method of an object in the scene holds (the editor's AddPersistentListener).</summary>
		protected void AddPersistent(Delegate call)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name, m_TakesArgument = call.Method.GetParameters().Length > 0 });
		}

		public void AddPersistentListener(UnityAction call) { AddPersistent(call); }

		/// <summary>The inspector's listeners whose objects are alive, each given the event's argument if its method takes one.</summary>
		protected void InvokePersistent(object arg, Type argType)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
				if (call.m_Target != null)
					MonoBehaviour.Call(call.m_Target, call.m_Target.GetType().GetMethod(call.m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
						null, call.m_TakesArgument ? new[] { argType } : Type.EmptyTypes, null), arg);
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
			InvokePersistent(null, null);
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
		public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0, typeof(T0));
			foreach (Delegate call in Snapshot())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}
}
