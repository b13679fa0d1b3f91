// Stand-in for the Unity engine: Sprite, a rectangle of a texture
namespace UnityEngine
{
	public class Sprite : Object
	{
		private Texture2D m_Texture;
		private Rect m_Rect;

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { m_Texture = texture, m_Rect = rect };
		}
	}
}
