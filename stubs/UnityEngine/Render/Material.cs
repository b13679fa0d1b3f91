// Stand-in for the Unity engine: Material, a shader plus property values kept by property id
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;

		// Values by Shader.PropertyToID; texture offsets and scales by the texture's id.
		[NonSerialized] private Dictionary<int, object> m_Values;
		[NonSerialized] private Dictionary<int, Vector2> m_Offsets;
		[NonSerialized] private Dictionary<int, Vector2> m_Scales;

		/// <summary>The renderer that made this material as its own copy (Renderer.material).</summary>
		[NonSerialized] internal Renderer m_Owner;

		public Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			if (source.m_Values != null) m_Values = new Dictionary<int, object>(source.m_Values);
			if (source.m_Offsets != null) m_Offsets = new Dictionary<int, Vector2>(source.m_Offsets);
			if (source.m_Scales != null) m_Scales = new Dictionary<int, Vector2>(source.m_Scales);
		}

		private Dictionary<int, object> Values { get { return m_Values ?? (m_Values = new Dictionary<int, object>()); } }

		private T Get<T>(int id)
		{
			object v;
			return m_Values != null && m_Values.TryGetValue(id, out v) && v is T ? (T)v : default(T);
		}

		public void SetFloat(int nameID, float value) { Values[nameID] = value; }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public float GetFloat(int nameID) { return Get<float>(nameID); }
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

		public void SetVector(int nameID, Vector4 value) { Values[nameID] = value; }
		public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
		public Vector4 GetVector(int nameID) { return Get<Vector4>(nameID); }
		public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }

		public void SetTexture(int nameID, Texture value) { Values[nameID] = value; }
		public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
		public Texture GetTexture(int nameID) { return Get<Texture>(nameID); }
		public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }

		public void SetTextureOffset(int nameID, Vector2 value) { (m_Offsets ?? (m_Offsets = new Dictionary<int, Vector2>()))[nameID] = value; }
		public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
		public Vector2 GetTextureOffset(int nameID) { Vector2 v; return m_Offsets != null && m_Offsets.TryGetValue(nameID, out v) ? v : Vector2.zero; }

		public void SetTextureScale(int nameID, Vector2 value) { (m_Scales ?? (m_Scales = new Dictionary<int, Vector2>()))[nameID] = value; }
		public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
		public Vector2 GetTextureScale(int nameID) { Vector2 v; return m_Scales != null && m_Scales.TryGetValue(nameID, out v) ? v : Vector2.one; }
	}
}
