// Replacement for TextMeshPro: TMP_Text, TextMeshProUGUI and TextMeshPro, text labels that hold what the game writes (no rendering).
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	/// <summary>
	/// A text label. SetText with a format really formats: "{n}" is argument n as it is, "{n:d}" is
	/// argument n with d decimal places; everything else is copied.
	/// </summary>
	public class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
		[SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
		[SerializeField] protected float m_fontSize = 36f;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; SetVerticesDirty(); }
		}

		public TextAlignmentOptions alignment
		{
			get { return m_textAlignment; }
			set { m_textAlignment = value; }
		}

		public FontStyles fontStyle
		{
			get { return m_fontStyle; }
			set { m_fontStyle = value; }
		}

		public float fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		public void SetText(string text)
		{
			this.text = text;
		}

		public void SetText(string text, float arg0)
		{
			this.text = Format(text, arg0, 0f, 0f);
		}

		public void SetText(string text, float arg0, float arg1)
		{
			this.text = Format(text, arg0, arg1, 0f);
		}

		public void SetText(string text, float arg0, float arg1, float arg2)
		{
			this.text = Format(text, arg0, arg1, arg2);
		}

		// Nothing is drawn, so there is no mesh to bring up to date.
		public void ForceMeshUpdate()
		{
		}

		static string Format(string format, float arg0, float arg1, float arg2)
		{
			StringBuilder result = new StringBuilder();
			int i = 0;
			while (i < format.Length)
			{
				int close = format[i] == '{' ? format.IndexOf('}', i) : -1;
				if (close > i + 1 && format[i + 1] >= '0' && format[i + 1] <= '2')
				{
					float value = format[i + 1] == '0' ? arg0 : format[i + 1] == '1' ? arg1 : arg2;
					string spec = format.Substring(i + 2, close - i - 2);
					int decimals;
					if (spec.StartsWith(":") && int.TryParse(spec.Substring(1), out decimals))
					{
						result.Append(value.ToString("F" + decimals, CultureInfo.InvariantCulture));
					}
					else
					{
						result.Append(value.ToString(CultureInfo.InvariantCulture));
					}
					i = close + 1;
				}
				else
				{
					result.Append(format[i]);
					i++;
				}
			}
			return result.ToString();
		}
	}

	/// <summary>
	/// The UI label (on a canvas).
	/// </summary>
	public class TextMeshProUGUI : TMP_Text
	{
	}

	/// <summary>
	/// The label placed in the 3-D world.
	/// </summary>
	public class TextMeshPro : TMP_Text
	{
	}
}
