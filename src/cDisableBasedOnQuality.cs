/*
 * Turns the object or one script off in Awake when the current quality level from
 * Main.QualityManager is below a chosen threshold.
 */
using UnityEngine;

public class cDisableBasedOnQuality : MonoBehaviour 
{
    [Header("If scirpt is not set then the whole game object will be disabled")]
    public MonoBehaviour m_ScriptToDisable;
    [Header("Only disables if game quality level is LOWER than selected value")]
    public cQualityManager.eQuality m_DisableBelow;

    void Awake()
    {
        cQualityManager.eQuality _currentLevel = Main.QualityManager.GetQualityLevel();

        // Compares the enums' underlying values. An equal level leaves everything enabled.
        if (_currentLevel < m_DisableBelow)
        {
            if (m_ScriptToDisable)
                m_ScriptToDisable.enabled = false;
            else
                this.gameObject.SetActive(false);
        }
    }
}
