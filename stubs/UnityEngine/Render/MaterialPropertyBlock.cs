// Stand-in for the Unity engine: MaterialPropertyBlock, per-renderer property values kept by property id
using System.Collections.Generic;

namespace UnityEngine
{
	public class MaterialPropertyBlock
	{
		internal readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

		public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public float GetFloat(int nameID) { object v; return m_Values.TryGetValue(nameID, out v) ? (float)v : 0f; }
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

		public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }

		public void SetTexture(int nameID, Texture value) { m_Values[nameID] = value; }
		public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }

		public void Clear() { m_Values.Clear(); }

		/// <summary>Copies the values, as renderers keep their own copy of a set block.</summary>
		internal void CopyFrom(MaterialPropertyBlock other)
		{
			m_Values.Clear();
			foreach (KeyValuePair<int, object> pair in other.m_Values)
				m_Values[pair.Key] = pair.Value;
		}
	}
}
