// Stand-in for the Unity engine: ScriptableObject (data assets) and TextAsset
using System;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		/// <summary>Makes the object, then sends it Awake and OnEnable, as the engine does.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateQuiet(type);
			so.Wake();
			return so;
		}

		internal static ScriptableObject CreateQuiet(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}

		internal void Wake()
		{
			var messages = MonoBehaviour.MessagesOf(GetType());
			MonoBehaviour.Call(this, messages[(int)Messages.Awake], null);
			MonoBehaviour.Call(this, messages[(int)Messages.OnEnable], null);
		}
	}

	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		public TextAsset() { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}
}
