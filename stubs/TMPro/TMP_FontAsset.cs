// Replacement for TextMeshPro: TMP_FontAsset and TMP_Glyph, a font whose glyph table the game reads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public class TMP_Glyph
	{
		public int id;
	}

	/// <summary>
	/// Nothing is drawn, so the font holds every printable character of ASCII (32-126) and of the
	/// Latin-1 supplement (160-255), the characters a Latin font such as the name entry one carries.
	/// </summary>
	public class TMP_FontAsset : ScriptableObject
	{
		[NonSerialized] Dictionary<int, TMP_Glyph> m_characterDictionary;

		public Dictionary<int, TMP_Glyph> characterDictionary
		{
			get
			{
				if (m_characterDictionary == null)
				{
					m_characterDictionary = new Dictionary<int, TMP_Glyph>();
					for (int code = 32; code <= 255; code++)
					{
						if (code <= 126 || code >= 160)
						{
							m_characterDictionary.Add(code, new TMP_Glyph { id = code });
						}
					}
				}
				return m_characterDictionary;
			}
		}
	}

	public static class TMP_TextUtilities
	{
		/// <summary>
		/// The text is not laid out, so no point lies on a link: always -1.
		/// </summary>
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			return -1;
		}
	}
}
