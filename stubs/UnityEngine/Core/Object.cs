// Stand-in for the Unity engine: Object, the base of every engine object, with Unity's null rules, Instantiate and Destroy
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Gives engine objects Unity's null rules through the IsAlive check. An object also counts as
	/// dead once EngineStandIn.Reset has raised the generation after it was made.
	/// </summary>
	public class Object
	{
		static int s_NextInstanceID;

		[NonSerialized] internal string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] internal readonly int m_Generation = EngineStandIn.s_Generation;
		[NonSerialized] readonly int m_InstanceID = ++s_NextInstanceID;

		/// <summary>False once destroyed, or once EngineStandIn.Reset has run since it was made.</summary>
		internal bool IsAlive { get { return !m_Destroyed && m_Generation == EngineStandIn.s_Generation; } }

		public string name
		{
			get { Component c = this as Component; return c != null ? c.gameObject.m_Name : m_Name; }
			set { Component c = this as Component; if (c != null) c.gameObject.m_Name = value; else m_Name = value; }
		}

		public int GetInstanceID() { return m_InstanceID; }

		public override string ToString() { return IsAlive ? name + " (" + GetType().FullName + ")" : "null"; }

		// Unity's null rules: a destroyed object equals null, and two dead objects equal each other.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || !a.IsAlive;
			bool bNull = (object)b == null || !b.IsAlive;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return (object)o != null && o.IsAlive; }

		// ---- Instantiate -------------------------------------------------------------------------------------

		public static Object Instantiate(Object original) { return Copier.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Copier.Instantiate(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Copier.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copier.Instantiate(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Copier.Instantiate(original, parent, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Copier.Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Copier.Instantiate(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Copier.Instantiate(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Copier.Instantiate(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Copier.Instantiate(original, parent, true, position, rotation); }

		// ---- Destroy -----------------------------------------------------------------------------------------

		/// <summary>Destroys the object at the end of the frame (or t seconds of scaled time later).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj)
				EngineStandIn.s_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			// allowDestroyingAssets is ignored, so an asset is destroyed here too, unlike Unity,
			// which refuses unless it is true.
			if (obj)
				obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			m_Destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			// On a child this marks its root, unlike Unity, which only accepts root objects and
			// warns otherwise.
			if (go != null)
				go.Root().m_DontDestroyOnLoad = true;
		}

		// ---- Find --------------------------------------------------------------------------------------------

		/// <summary>Components of the type (class or interface) on the scene's active GameObjects.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineStandIn.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				// Only components are gathered, so asking for GameObject finds nothing here,
				// unlike Unity, which returns the active GameObjects.
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && c.IsAlive)
						found.Add(c);
			}
			return found.ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}
	}
}
