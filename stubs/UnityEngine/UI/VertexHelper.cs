// Stand-in for the Unity engine: UIVertex and UnityEngine.UI.VertexHelper, a real list of UI vertices and triangle indices.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector4 uv0;
		public Vector4 uv1;
		public Vector4 uv2;
		public Vector4 uv3;

		public static UIVertex simpleVert = new UIVertex
		{
			normal = new Vector3(0f, 0f, -1f),
			tangent = new Vector4(1f, 0f, 0f, -1f),
			color = new Color32(255, 255, 255, 255),
		};
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// This stub only keeps lists; Unity's VertexHelper also fills a mesh through FillMesh.
	/// </summary>
	public class VertexHelper
	{
		private readonly List<UIVertex> m_Verts = new List<UIVertex>();
		private readonly List<int> m_Indices = new List<int>();

		public int currentVertCount
		{
			get { return m_Verts.Count; }
		}

		public int currentIndexCount
		{
			get { return m_Indices.Count; }
		}

		public void Clear()
		{
			m_Verts.Clear();
			m_Indices.Clear();
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i)
		{
			vertex = m_Verts[i];
		}

		public void SetUIVertex(UIVertex vertex, int i)
		{
			m_Verts[i] = vertex;
		}

		public void AddVert(UIVertex v)
		{
			m_Verts.Add(v);
		}

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
			UIVertex v = UIVertex.simpleVert;
			v.position = position;
			v.color = color;
			v.uv0 = uv0;
			m_Verts.Add(v);
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			m_Indices.Add(idx0);
			m_Indices.Add(idx1);
			m_Indices.Add(idx2);
		}
	}
}
