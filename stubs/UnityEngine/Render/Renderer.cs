// Stand-in for the Unity engine: Renderer and its kinds (mesh, sprite, trail, particle), holding their settings; nothing is drawn
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

		private Material[] m_Materials = new Material[0];
		[NonSerialized] private MaterialPropertyBlock m_PropertyBlock;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}

		/// <summary>This renderer's own copy of its first material, made on first use as in the engine.</summary>
		public Material material
		{
			get { return m_Materials.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		/// <summary>This renderer's own copies of all its materials.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
					Own(i);
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		private Material Own(int i)
		{
			Material m = m_Materials[i];
			if (m != null && m.m_Owner != this)
			{
				m = new Material(m);
				m.name = m_Materials[i].name + " (Instance)";
				m.m_Owner = this;
				m_Materials[i] = m;
			}
			return m;
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			if (m_PropertyBlock == null)
				m_PropertyBlock = new MaterialPropertyBlock();
			m_PropertyBlock.CopyFrom(properties);
		}

		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			if (m_PropertyBlock == null)
				dest.Clear();
			else
				dest.CopyFrom(m_PropertyBlock);
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer
	{
		public float widthMultiplier = 1f;
	}

	public class ParticleSystemRenderer : Renderer
	{
		private Mesh[] m_Meshes = new Mesh[0];

		public int meshCount { get { return m_Meshes.Length; } }

		/// <summary>Fills the given array with as many of the meshes as fit; returns how many.</summary>
		public int GetMeshes(Mesh[] meshes)
		{
			int n = Math.Min(meshes.Length, m_Meshes.Length);
			Array.Copy(m_Meshes, meshes, n);
			return n;
		}

		public void SetMeshes(Mesh[] meshes)
		{
			m_Meshes = (Mesh[])meshes.Clone();
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1 }
}
