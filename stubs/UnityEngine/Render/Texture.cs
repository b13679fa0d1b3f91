// Stand-in for the Unity engine: Texture, Texture2D (a real pixel buffer), RenderTexture and their enums
using System;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureFormat { RGBA32 = 4 }
	public enum RenderTextureFormat { ARGB32 = 0 }
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		// Rows run bottom to top, as in the engine.
		[NonSerialized] private Color32[] m_Pixels;

		public Texture2D() { }

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear = false)
			: this(width, height) { }

		private Color32[] Pixels { get { return m_Pixels ?? (m_Pixels = new Color32[m_Width * m_Height]); } }

		public Color32[] GetPixels32()
		{
			return (Color32[])Pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			Array.Copy(colors, Pixels, Pixels.Length);
		}

		/// <summary>Nothing is uploaded anywhere, so there is nothing to apply.</summary>
		public void Apply() { }

		/// <summary>Copies a block of RenderTexture.active. Nothing is ever drawn into a render
		/// texture, so the block reads as cleared (transparent black).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color32[] pixels = Pixels;
			for (int y = 0; y < (int)source.height && destY + y < m_Height; y++)
				for (int x = 0; x < (int)source.width && destX + x < m_Width; x++)
					pixels[(destY + y) * m_Width + destX + x] = new Color32(0, 0, 0, 0);
		}

		/// <summary>Replaces size and pixels (used by ImageConversion.LoadImage).</summary>
		internal void Replace(int width, int height, Color32[] pixels)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = pixels;
		}
	}

	public class RenderTexture : Texture
	{
		/// <summary>The render texture that ReadPixels reads from; null means the screen.</summary>
		public static RenderTexture active;

		public int antiAliasing = 1;
		public bool useMipMap;
		public bool autoGenerateMips = true;
		public Rendering.TextureDimension dimension = Rendering.TextureDimension.Tex2D;

		public RenderTexture() { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32,
			RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>There is no GPU memory to free.</summary>
		public void Release() { }
	}
}

namespace UnityEngine.Rendering
{
	public enum TextureDimension { Tex2D = 2 }
}
