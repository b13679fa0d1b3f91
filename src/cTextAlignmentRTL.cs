/*
 * When the active I2 Localization language reads right to left, Awake swaps left alignment for
 * right alignment on every TextMeshProUGUI found under this object.
 */
using UnityEngine;
using I2.Loc;
using TMPro;

public class cTextAlignmentRTL : MonoBehaviour
{
    private TextMeshProUGUI[] m_Texts;

    void Awake()
    {
        m_Texts = GetComponentsInChildren<TextMeshProUGUI>();
        if (LocalizationManager.IsRight2Left)
        {
            for (int i = 0; i < m_Texts.Length; i++)
            {
                int align = ((int)m_Texts[i].alignment);
                // In TextMeshPro's alignment values, bit 1 means horizontal left and bit 4 means
                // right. The vertical bits are untouched, so TopLeft becomes TopRight.
                bool bIsRight = (align & 1) != 0;
                if (bIsRight)
                {
                    align &= ~1;
                    align |= 4;
                }
                m_Texts[i].alignment = (TextAlignmentOptions)align;
            }
        }
    }
}
