// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (messages by reflection, coroutines, Invoke)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Component forwards its tag and component lookups to the GameObject it sits on, and a
	/// destroyed Behaviour is taken out of that GameObject's component list. Behaviour.RefreshLive
	/// compares the enabled flag and the hierarchy's activity with what has already been sent:
	/// Awake goes out once, the first time the object is found active, then OnEnable or OnDisable
	/// and the StandInEnabled hook whenever the live state flips. Shutdown undoes this as
	/// destruction begins, stopping coroutines, dropping pending Invoke calls and sending OnDestroy
	/// only after Awake was sent. MonoBehaviour finds message methods by reflection, caches them
	/// per type and logs exceptions they throw. Coroutines and Invoke calls go into lists held by
	/// EngineStandIn.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentInParent<T>(includeInactive); }
		public Component GetComponentInParent(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInParent(type, includeInactive); }

		internal override void DestroyNow()
		{
			if (m_Destroyed)
				return;
			if (this is Transform)
			{
				Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
				return;
			}
			Behaviour b = this as Behaviour;
			if (b != null)
				b.Shutdown();
			m_Destroyed = true;
			m_GameObject.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		[NonSerialized] internal bool m_Awoken;   // Awake sent
		[NonSerialized] internal bool m_Live;     // OnEnable sent and OnDisable not yet

		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled != value) { m_Enabled = value; RefreshLive(); } }
		}

		public bool isActiveAndEnabled { get { return m_Live; } }

		/// <summary>Called once a frame, after Update, while enabled and active (engine components that act each frame).</summary>
		internal virtual void StandInUpdate() { }

		/// <summary>Called when this becomes enabled and active (true) or stops being so (false).</summary>
		internal virtual void StandInEnabled(bool on) { }

		/// <summary>Brings Awake / OnEnable / OnDisable up to date with the enabled flag and the hierarchy.</summary>
		internal void RefreshLive()
		{
			if (m_Destroyed || m_GameObject.m_Asset || m_GameObject.m_Building)
				return;
			bool active = m_GameObject.activeInHierarchy;
			MonoBehaviour mb = this as MonoBehaviour;
			if (active && !m_Awoken)
			{
				m_Awoken = true;
				if (mb != null)
					mb.Send(Messages.Awake);
				if (m_Destroyed)
					return;
				active = m_GameObject.activeInHierarchy;
			}
			bool want = active && m_Enabled;
			if (!active && mb != null)
				mb.StopAllCoroutines();
			if (want == m_Live)
				return;
			m_Live = want;
			if (mb != null)
				mb.Send(want ? Messages.OnEnable : Messages.OnDisable);
			StandInEnabled(want);
		}

		/// <summary>OnDisable then OnDestroy (for an awoken object), as its destruction begins.</summary>
		internal void Shutdown()
		{
			MonoBehaviour mb = this as MonoBehaviour;
			if (m_Live)
			{
				m_Live = false;
				if (mb != null)
					mb.Send(Messages.OnDisable);
				StandInEnabled(false);
			}
			if (mb != null)
			{
				mb.StopAllCoroutines();
				EngineStandIn.s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, mb));
				if (m_Awoken)
					mb.Send(Messages.OnDestroy);
			}
			m_Awoken = false;
		}
	}

	internal enum Messages { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationPause, Count }

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<Type, MethodInfo[]> s_MessageCache = new Dictionary<Type, MethodInfo[]>();

		[NonSerialized] internal bool m_Started;

		/// <summary>The message methods a type declares (any visibility, most derived first), cached per type.</summary>
		internal static MethodInfo[] MessagesOf(Type type)
		{
			MethodInfo[] found;
			if (s_MessageCache.TryGetValue(type, out found))
				return found;
			found = new MethodInfo[(int)Messages.Count];
			for (int i = 0; i < found.Length; i++)
			{
				Type[] args = i == (int)Messages.OnApplicationPause ? new[] { typeof(bool) } : Type.EmptyTypes;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && found[i] == null; t = t.BaseType)
					found[i] = t.GetMethod(((Messages)i).ToString(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
			}
			s_MessageCache[type] = found;
			return found;
		}

		/// <summary>Sends a message if the type has it; an exception is logged and the frame goes on. Returns what the method returned.</summary>
		internal object Send(Messages message, object arg = null)
		{
			return Call(this, MessagesOf(GetType())[(int)message], arg);
		}

		internal static object Call(object target, MethodInfo method, object arg)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal bool HasMessage(Messages message) { return MessagesOf(GetType())[(int)message] != null; }

		// ---- Coroutines --------------------------------------------------------------------------------------

		/// <summary>Runs the routine at once up to its first yield, then frame by frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			EngineStandIn.s_Coroutines.Add(c);
			c.Resume();
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.m_Owner, this))
				routine.Finish(false);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in EngineStandIn.s_Coroutines.ToArray())
				if (ReferenceEquals(c.m_Owner, this) && c.m_Routine == routine)
					c.Finish(false);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineStandIn.s_Coroutines.ToArray())
				if (ReferenceEquals(c.m_Owner, this))
					c.Finish(false);
		}

		// ---- Invoke ------------------------------------------------------------------------------------------

		/// <summary>Calls the named method of this behaviour after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineStandIn.s_Invokes.Add(new EngineStandIn.PendingInvoke { Owner = this, Method = methodName, Due = Time.time + time });
		}

		internal void CallByName(string methodName)
		{
			MethodInfo m = null;
			for (Type t = GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null)
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
			else
				Call(this, m, null);
		}
	}
}
