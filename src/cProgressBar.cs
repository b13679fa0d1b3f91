using TMPro;
using UnityEngine;

/// <summary>
/// A fill bar that grows in width: the fill's width goes from m_fMinWidth (empty) to m_fMaxWidth
/// (full). An optional label shows "current/required".
/// </summary>
public class cProgressBar : MonoBehaviour
{
	public RectTransform m_Fill;
	public TMP_Text m_Text;

	public float m_fMinWidth = 0.0f;
	public float m_fMaxWidth = 100.0f;

	/// <summary>
	/// Uses the widths set in the inspector.
	/// </summary>
	public void Initialise()
	{
		Initialise(m_fMinWidth, m_fMaxWidth);
	}

	public void Initialise(float minWidth, float maxWidth)
	{
		m_fMinWidth = minWidth;
		m_fMaxWidth = maxWidth;
	}

	/// <summary>
	/// normalised runs from 0 (empty) to 1 (full); values outside are clamped.
	/// </summary>
	public void UpdateBar(float normalised)
	{
		Vector2 size = m_Fill.sizeDelta;
		size.x = Mathf.Lerp(m_fMinWidth, m_fMaxWidth, normalised);
		m_Fill.sizeDelta = size;
	}

	public void UpdateBar(int current, int required)
	{
		UpdateBar((float)current / required, current, required);
	}

	public void UpdateBar(float normalised, int current, int required)
	{
		UpdateBar(normalised);

		if (m_Text != null)
		{
			m_Text.SetText(current + "/" + required);
		}
	}
}
