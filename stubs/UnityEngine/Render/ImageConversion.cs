// Stand-in for the Unity engine: ImageConversion.LoadImage, decoding 8-bit non-interlaced PNG files
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class ImageConversion
	{
		/// <summary>Decodes a PNG into the texture, which takes the picture's size. Other data
		/// (including JPEG, which this stand-in cannot decode) returns false and leaves the texture as it was.</summary>
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
		{
			// markNonReadable is not used in this stub, unlike Unity, where true frees the
			// texture's CPU copy after upload so scripts can no longer read its pixels.
			byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data == null || data.Length < 8)
				return false;
			for (int i = 0; i < 8; i++)
				if (data[i] != sig[i])
					return false;

			int w = 0, h = 0, depth = 0, colorType = 0, interlace = 0;
			byte[] palette = null, paletteAlpha = null;
			MemoryStream idat = new MemoryStream();
			for (int p = 8; p + 8 <= data.Length; )
			{
				int len = BigEndian(data, p);
				string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
				int at = p + 8;
				if (type == "IHDR")
				{
					w = BigEndian(data, at);
					h = BigEndian(data, at + 4);
					depth = data[at + 8];
					colorType = data[at + 9];
					interlace = data[at + 12];
				}
				else if (type == "PLTE") palette = Slice(data, at, len);
				else if (type == "tRNS") paletteAlpha = Slice(data, at, len);
				else if (type == "IDAT") idat.Write(data, at, len);
				else if (type == "IEND") break;
				p = at + len + 4;
			}

			int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
			if (w <= 0 || h <= 0 || depth != 8 || interlace != 0 || channels == 0 || (colorType == 3 && palette == null))
				return false;

			int stride = w * channels;
			byte[] raw = new byte[(stride + 1) * h];
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
			{
				int read = 0, n;
				while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0)
					read += n;
			}

			byte[] cur = new byte[stride], prev = new byte[stride];
			Color32[] pixels = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				int filter = raw[y * (stride + 1)];
				for (int x = 0; x < stride; x++)
				{
					int v = raw[y * (stride + 1) + 1 + x];
					int a = x >= channels ? cur[x - channels] : 0, b = prev[x], c = x >= channels ? prev[x - channels] : 0;
					switch (filter)
					{
						case 1: v += a; break;
						case 2: v += b; break;
						case 3: v += (a + b) / 2; break;
						case 4: v += Paeth(a, b, c); break;
					}
					cur[x] = (byte)v;
				}
				// PNG rows run top to bottom, texture rows bottom to top.
				int row = (h - 1 - y) * w;
				for (int x = 0; x < w; x++)
				{
					int i = x * channels;
					switch (colorType)
					{
						case 0: pixels[row + x] = new Color32(cur[i], cur[i], cur[i], 255); break;
						case 2: pixels[row + x] = new Color32(cur[i], cur[i + 1], cur[i + 2], 255); break;
						case 3:
							int e = cur[i];
							byte alpha = paletteAlpha != null && e < paletteAlpha.Length ? paletteAlpha[e] : (byte)255;
							pixels[row + x] = new Color32(palette[e * 3], palette[e * 3 + 1], palette[e * 3 + 2], alpha);
							break;
						case 4: pixels[row + x] = new Color32(cur[i], cur[i], cur[i], cur[i + 1]); break;
						default: pixels[row + x] = new Color32(cur[i], cur[i + 1], cur[i + 2], cur[i + 3]); break;
					}
				}
				byte[] t = prev; prev = cur; cur = t;
			}
			tex.Replace(w, h, pixels);
			return true;
		}

		private static int BigEndian(byte[] d, int i)
		{
			return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
		}

		private static byte[] Slice(byte[] d, int at, int len)
		{
			byte[] r = new byte[len];
			Array.Copy(d, at, r, 0, len);
			return r;
		}

		private static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
	}
}
