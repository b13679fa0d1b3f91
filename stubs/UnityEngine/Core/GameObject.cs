// Stand-in for the Unity engine: GameObject, its components, its place in the hierarchy and its active state
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps an object's components with its Transform always at index 0, plus its parent, children
	/// and active flag; SetActive, AddComponent and the hierarchy walks call RefreshLive on each
	/// Behaviour, so its messages follow the active state. Copies and loaded prefabs are built
	/// outside the scene's root list, and destroying an object detaches it and marks its whole
	/// subtree destroyed.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal GameObject m_Parent;
		[NonSerialized] internal readonly List<GameObject> m_Children = new List<GameObject>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_Asset;            // a prefab: no messages, not in the scene
		[NonSerialized] internal bool m_Building;         // being copied or loaded: no messages yet
		[NonSerialized] internal bool m_DontDestroyOnLoad;
		[NonSerialized] string m_Tag = "Untagged";
		[NonSerialized] int m_Layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			AttachTransform(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			EngineStandIn.s_Roots.Add(this);
			foreach (Type t in components)
				if (t != typeof(Transform) && t != typeof(RectTransform))
					AddComponent(t);
		}

		/// <summary>A GameObject outside the scene, for Instantiate's copies and loaded prefabs.</summary>
		internal GameObject(string name, Transform transform, bool asset)
		{
			m_Name = name;
			m_Asset = asset;
			m_Building = !asset;
			AttachTransform(transform);
		}

		void AttachTransform(Transform t)
		{
			t.m_GameObject = this;
			m_Transform = t;
			m_Components.Insert(0, t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// The setter takes any string, unlike Unity, which throws when the tag is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }

		/// <summary>
		/// Any int is stored here, unlike Unity, which only accepts layers 0 to 31 and logs an
		/// error for others.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (GameObject g = this; g != null; g = g.m_Parent)
					if (!g.m_ActiveSelf)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			RefreshTree();
		}

		/// <summary>Brings the messages of this object and everything below it up to date (after SetActive or SetParent).</summary>
		internal void RefreshTree()
		{
			if (m_Destroyed)
				return;
			foreach (Component c in m_Components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null)
					b.RefreshLive();
			}
			foreach (GameObject child in m_Children.ToArray())
				if (child.m_Parent == this)
					child.RefreshTree();
		}

		internal GameObject Root()
		{
			GameObject g = this;
			while (g.m_Parent != null)
				g = g.m_Parent;
			return g;
		}

		/// <summary>This object and everything below it, depth first.</summary>
		internal List<GameObject> Tree()
		{
			List<GameObject> all = new List<GameObject>();
			AddTree(all);
			return all;
		}

		internal void AddTree(List<GameObject> into)
		{
			into.Add(this);
			foreach (GameObject child in m_Children)
				child.AddTree(into);
		}

		// ---- Components --------------------------------------------------------------------------------------

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component (and those it requires); Awake and OnEnable run at once on an active object.</summary>
		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentQuiet(componentType, null);
			Behaviour b = c as Behaviour;
			if (b != null)
				b.RefreshLive();
			return c;
		}

		/// <summary>Adds a component without sending messages. Components it requires are added first (and listed in added).</summary>
		internal Component AddComponentQuiet(Type type, List<Component> added)
		{
			foreach (object attr in type.GetCustomAttributes(true))
			{
				if (attr.GetType().Name != "RequireComponent")
					continue;
				foreach (Type req in RequiredTypes(attr))
					if (GetComponent(req) == null)
					{
						Component r = AddComponentQuiet(req, added);
						if (added != null)
							added.Add(r);
						Behaviour rb = r as Behaviour;
						if (added == null && rb != null)
							rb.RefreshLive();
					}
			}
			if (type == typeof(Transform))
				return m_Transform;
			if (type == typeof(RectTransform))
			{
				if (!(m_Transform is RectTransform))
				{
					RectTransform rt = new RectTransform();
					rt.CopyLocalFrom(m_Transform);
					m_Transform.m_Destroyed = true;
					m_Components.RemoveAt(0);
					AttachTransform(rt);
				}
				return m_Transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		static IEnumerable<Type> RequiredTypes(object requireComponent)
		{
			foreach (System.Reflection.FieldInfo f in requireComponent.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
				if (f.FieldType == typeof(Type) && f.GetValue(requireComponent) != null)
					yield return (Type)f.GetValue(requireComponent);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type) { return Collect<Component>(type, false, false, false).ToArray(); }
		public T[] GetComponents<T>() { return Collect<T>(typeof(T), false, false, false).ToArray(); }

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			List<Component> all = Collect<Component>(type, true, false, includeInactive);
			return all.Count > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect<Component>(type, true, false, includeInactive).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(typeof(T), true, false, includeInactive).ToArray(); }

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			List<Component> all = Collect<Component>(type, false, true, includeInactive);
			return all.Count > 0 ? all[0] : null;
		}

		public T GetComponentInParent<T>(bool includeInactive = false) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }

		/// <summary>Components of the type on this object, then its children (depth first) or its parents.</summary>
		List<T> Collect<T>(Type type, bool children, bool parents, bool includeInactive)
		{
			List<T> found = new List<T>();
			IEnumerable<GameObject> objects = children ? Tree() : parents ? Parents() : new[] { this };
			foreach (GameObject g in objects)
			{
				if ((children || parents) && !includeInactive && !g.activeInHierarchy)
					continue;
				foreach (Component c in g.m_Components)
					if (type.IsInstanceOfType(c))
						found.Add((T)(object)c);
			}
			return found;
		}

		IEnumerable<GameObject> Parents()
		{
			for (GameObject g = this; g != null; g = g.m_Parent)
				yield return g;
		}

		// ---- Find and destroy --------------------------------------------------------------------------------

		/// <summary>The first active GameObject in the scene with this name ("A/B" is a path from a root).</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in EngineStandIn.s_Roots.ToArray())
					if (root.name == parts[0] && root.activeInHierarchy)
					{
						Transform t = root.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy)
							return t.gameObject;
					}
				return null;
			}
			foreach (GameObject g in EngineStandIn.SceneObjects())
				if (g.m_Name == name && g.activeInHierarchy)
					return g;
			return null;
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed)
				return;
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			else
				EngineStandIn.s_Roots.Remove(this);
			DestroyTree();
			m_Parent = null;
		}

		void DestroyTree()
		{
			foreach (Component c in m_Components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && !m_Asset)
					b.Shutdown();
				c.m_Destroyed = true;
			}
			m_Destroyed = true;
			foreach (GameObject child in m_Children.ToArray())
				child.DestroyTree();
		}
	}
}
