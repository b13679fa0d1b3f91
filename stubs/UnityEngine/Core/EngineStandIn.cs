// Stand-in for the Unity engine: EngineStandIn, the driver that does the engine's frame loop (not a Unity API), and SceneManager
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the stand-in engine: the start program and the tests call Step/Run to play frames.
	/// A frame: pending Starts, FixedUpdate (per fixed step), Update, due Invokes, coroutines, engine components' StandInUpdate,
	/// LateUpdate, WaitForEndOfFrame coroutines, pending Destroys, a pending scene load, then Time advances.
	/// </summary>
	public static class EngineStandIn
	{
		internal struct PendingInvoke
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
		}

		internal static int s_Generation;
		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
		internal static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Action> s_NativeMessages = new List<Action>();
		internal static bool s_InEndOfFrame;
		static string s_PendingScene;
		static float s_FixedTime;

		/// <summary>Seconds of unscaled time a frame lasts (default 1/30 s).</summary>
		public static float FrameDeltaTime = 1f / 30f;

		/// <summary>Rebuilds a scene after SceneManager.LoadScene has cleared the old one (there are no scene files). The start program sets it.</summary>
		public static Action<string> SceneLoader;

		/// <summary>Every GameObject of the scene (not prefabs), depth first from the roots.</summary>
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in s_Roots)
				root.AddTree(all);
			return all;
		}

		public static GameObject[] GetRootGameObjects() { return s_Roots.ToArray(); }

		/// <summary>Destroys every object (scene, DontDestroyOnLoad and assets), empties the Resources cache and resets Time.</summary>
		public static void Reset()
		{
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroys.Clear();
			s_PendingScene = null;
			s_NativeMessages.Clear();
			foreach (GameObject root in s_Roots.ToArray())
				Object.DestroyImmediate(root);
			s_Roots.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroys.Clear();
			s_Generation++;
			Resources.ClearCache();
			Time.Reset();
			Input.ResetKeys();
			StandInStatics.Reset();   // audio, render and physics statics (stubs/UnityEngine/Render)
			s_FixedTime = 0f;
			FrameDeltaTime = 1f / 30f;
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Step();
		}

		/// <summary>One frame.</summary>
		public static void Step()
		{
			List<Behaviour> behaviours = new List<Behaviour>();
			foreach (GameObject g in SceneObjects())
				foreach (Component c in g.m_Components)
					if (c is Behaviour)
						behaviours.Add((Behaviour)c);

			foreach (Behaviour b in behaviours)
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null && mb.m_Live && !mb.m_Started)
				{
					mb.m_Started = true;
					System.Collections.IEnumerator routine = mb.Send(Messages.Start) as System.Collections.IEnumerator;
					if (routine != null && mb.m_Live)
						mb.StartCoroutine(routine);
				}
			}
			// FixedUpdate as many times as fixed steps fit in the time that passed (at most 1/3 s of them), with
			// Time.deltaTime reading fixedDeltaTime meanwhile, as in the engine.
			s_FixedTime = Math.Max(s_FixedTime, Time.time - 1f / 3f);
			float frameDelta = Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && s_FixedTime + Time.fixedDeltaTime <= Time.time)
			{
				s_FixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				SendToStarted(behaviours, Messages.FixedUpdate);
			}
			Time.deltaTime = frameDelta;
			// Messages the native side sent since the last frame reach the game on the main thread, before Update.
			foreach (Action message in s_NativeMessages.ToArray())
			{
				s_NativeMessages.Remove(message);
				message();
			}
			SendToStarted(behaviours, Messages.Update);

			foreach (PendingInvoke i in s_Invokes.ToArray())
				if (i.Due <= Time.time && s_Invokes.Remove(i) && i.Owner)
					i.Owner.CallByName(i.Method);

			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.Ready(false))
					c.Resume();

			foreach (Behaviour b in behaviours)
				if (b.m_Live)
				{
					try { b.StandInUpdate(); }
					catch (Exception e) { Debug.LogException(e); }
				}

			SendToStarted(behaviours, Messages.LateUpdate);

			s_InEndOfFrame = true;
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.Ready(true))
					c.Resume();
			s_InEndOfFrame = false;

			for (int guard = 0; guard < 100; guard++)
			{
				KeyValuePair<Object, float>[] due = s_PendingDestroys.FindAll(d => d.Value <= Time.time).ToArray();
				if (due.Length == 0)
					break;
				s_PendingDestroys.RemoveAll(d => d.Value <= Time.time);
				foreach (KeyValuePair<Object, float> d in due)
					Object.DestroyImmediate(d.Key);
			}

			if (s_PendingScene != null)
			{
				string scene = s_PendingScene;
				s_PendingScene = null;
				foreach (GameObject root in s_Roots.ToArray())
					if (!root.m_DontDestroyOnLoad)
						Object.DestroyImmediate(root);
				if (SceneLoader != null)
					SceneLoader(scene);
			}

			Time.Advance(FrameDeltaTime);
		}

		static void SendToStarted(List<Behaviour> behaviours, Messages message)
		{
			foreach (Behaviour b in behaviours)
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null && mb.m_Live && mb.m_Started && mb.HasMessage(message))
					mb.Send(message);
			}
		}

		internal static void LoadScene(string sceneName) { s_PendingScene = sceneName; }

		/// <summary>Sends OnApplicationPause(paused) to every enabled MonoBehaviour of the scene.</summary>
		public static void SetApplicationPause(bool paused)
		{
			foreach (GameObject g in SceneObjects())
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Live)
						mb.Send(Messages.OnApplicationPause, paused);
				}
		}

		/// <summary>
		/// A physics trigger: there is no physics simulation, so only a test's own call makes a collider enter another.
		/// Calls OnTriggerEnter(other) (any visibility) on the target's enabled MonoBehaviours.
		/// </summary>
		public static void TriggerEnter(GameObject target, Collider other)
		{
			foreach (Component c in target.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || !mb.m_Live)
					continue;
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(Collider) }, null);
					if (m != null)
					{
						MonoBehaviour.Call(c, m, other);
						break;
					}
				}
			}
		}

		/// <summary>What native code's UnitySendMessage does: calls the method (any visibility, one string argument or none) on the named active GameObject's components.</summary>
		public static void SendMessage(string gameObjectName, string method, string arg)
		{
			GameObject go = GameObject.Find(gameObjectName);
			if (go == null)
			{
				Debug.LogError("SendMessage: object " + gameObjectName + " not found!");
				return;
			}
			bool sent = false;
			foreach (Component c in go.m_Components.ToArray())
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					MethodInfo m = t.GetMethod(method, flags, null, new[] { typeof(string) }, null) ?? t.GetMethod(method, flags, null, Type.EmptyTypes, null);
					if (m != null)
					{
						MonoBehaviour.Call(c, m, arg);
						sent = true;
						break;
					}
				}
			if (!sent)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		/// <summary>Makes the GameObject (and its children) a prefab: out of the scene, no messages, not found by Find.</summary>
		public static void MarkAsAsset(GameObject go)
		{
			if (go.m_Parent != null)
				go.m_Parent.m_Children.Remove(go);
			go.m_Parent = null;
			s_Roots.Remove(go);
			foreach (GameObject g in go.Tree())
			{
				g.m_Asset = true;
				foreach (Component c in g.m_Components)
				{
					Behaviour b = c as Behaviour;
					if (b != null)
						b.m_Live = false;
					if (c is MonoBehaviour)
						((MonoBehaviour)c).StopAllCoroutines();
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// At the end of this frame (the engine loads on the next one) destroys every object not kept by
		/// DontDestroyOnLoad, then calls EngineStandIn.SceneLoader to build the scene: there are no scene files.
		/// </summary>
		public static void LoadScene(string sceneName) { EngineStandIn.LoadScene(sceneName); }
	}
}
