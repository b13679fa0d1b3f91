using UnityEngine;
using TMPro;

/// <summary>
/// Jetski ftue reference confirmation screen.
/// 
/// Can probably be re-used if needed
/// </summary>
public class cJetskiFTUEPopupScreen : MonoBehaviour, IAwake 
{
    public TextMeshProUGUI m_BodyText;

    public void OnAwake()
    {
        //We initialise in the root object. 
        //If this object is still inactive the monobehaviour wont be called yet, so the UI will be blank for a second.
    }

    /// <summary>
    /// Numbers other than 1 and 2 leave the current text unchanged.
    /// </summary>
    public void Refresh(int nPopupNumber)
    {
        if(nPopupNumber == 1)
            m_BodyText.SetText(I2.Loc.ScriptLocalization.UI_JETSKI.JetskiFTUEPopup);

        if(nPopupNumber == 2)
            m_BodyText.SetText(I2.Loc.ScriptLocalization.UI_JETSKI.JetskiFTUEPopup_LetsGo);
    }
}
