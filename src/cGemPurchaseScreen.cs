/*
 * When enabled, shows the player's unconfirmed gem count prefixed with a plus sign.
 */
using UnityEngine;
using TMPro;

public class cGemPurchaseScreen : MonoBehaviour
{
    public TextMeshProUGUI m_GemText;

    private void OnEnable()
    {
        m_GemText.SetText("+" + Main.SaveDataPlayer.UnconfirmedGems);
    }
}
