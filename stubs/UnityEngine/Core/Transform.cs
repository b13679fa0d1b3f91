// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world position, rotation and scale)
using System;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal void CopyLocalFrom(Transform other)
		{
			m_LocalPosition = other.m_LocalPosition;
			m_LocalRotation = other.m_LocalRotation;
			m_LocalScale = other.m_LocalScale;
		}

		// ---- Hierarchy ---------------------------------------------------------------------------------------

		public Transform parent
		{
			get { GameObject p = gameObject.m_Parent; return p != null ? p.transform : null; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			GameObject go = gameObject, newParent = p != null ? p.gameObject : null;
			if (go.m_Parent == newParent)
				return;
			for (GameObject g = newParent; g != null; g = g.m_Parent)
				if (g == go)
					return;   // can't become its own descendant
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (go.m_Parent != null)
				go.m_Parent.m_Children.Remove(go);
			else
				EngineStandIn.s_Roots.Remove(go);
			go.m_Parent = newParent;
			if (newParent != null)
				newParent.m_Children.Add(go);
			else if (!go.m_Asset && !go.m_Building)
				EngineStandIn.s_Roots.Add(go);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			go.RefreshTree();
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public int childCount { get { return gameObject.m_Children.Count; } }

		public Transform GetChild(int index) { return gameObject.m_Children[index].transform; }

		/// <summary>The child with this name, or a path of names "A/B" down the children.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (GameObject child in t.gameObject.m_Children)
					if (child.m_Name == part)
					{
						next = child.transform;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		System.Collections.Generic.List<GameObject> Siblings
		{
			get { GameObject p = gameObject.m_Parent; return p != null ? p.m_Children : EngineStandIn.s_Roots; }
		}

		public int GetSiblingIndex() { return Math.Max(0, Siblings.IndexOf(gameObject)); }

		public void SetSiblingIndex(int index)
		{
			var list = Siblings;
			if (!list.Remove(gameObject))
				return;
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), gameObject);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		// ---- Local values ------------------------------------------------------------------------------------

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		// ---- World values, through the parents ---------------------------------------------------------------

		public Vector3 position
		{
			get { Transform p = parent; return p == null ? m_LocalPosition : p.TransformPoint(m_LocalPosition); }
			set { Transform p = parent; m_LocalPosition = p == null ? value : p.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { Transform p = parent; return p == null ? m_LocalRotation : p.rotation * m_LocalRotation; }
			set { Transform p = parent; m_LocalRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get
			{
				Transform p = parent;
				if (p == null)
					return m_LocalScale;
				Vector3 s = p.lossyScale;
				return new Vector3(s.x * m_LocalScale.x, s.y * m_LocalScale.y, s.z * m_LocalScale.z);
			}
		}

		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
		public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

		/// <summary>A point from this transform's local space to world space.</summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			return position + rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}

		/// <summary>A point from world space to this transform's local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		/// <summary>Rotates by Euler angles (degrees) about this transform's own axes.</summary>
		public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		/// <summary>Moves along this transform's own axes.</summary>
		public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
	}

	public class RectTransform : Transform
	{
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		/// <summary>Kept as the local position's x and y (the anchors are taken to meet at the parent's pivot).</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		/// <summary>The size (anchors meet, so the size delta is the whole size).</summary>
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

		/// <summary>The rectangle in local space, around the pivot.</summary>
		public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }
	}
}
