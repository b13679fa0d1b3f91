/*
 * Routes each Escape key press to registered back-button listeners, then always raises the static
 * OnBackButtonPressed event. Awake publishes this instance as Main.BackButtonManager, and
 * listeners add or remove themselves through the register methods.
 */
using UnityEngine;

namespace ElneRex.UI
{

public class cUIBackButtonManager : MonoBehaviour
{
    // STATICS
    public static System.Action OnBackButtonPressed = delegate { };
    // STATICS END
    
    private System.Collections.Generic.List<IUIBackButtonListener> m_ButtonContainers = new System.Collections.Generic.List<IUIBackButtonListener>();

    ////////////////////////////////////////////////////////////////////////

    void Awake ()
    {
        Main.BackButtonManager = this;
        Main.ClassInitialised(this);
    }

    public void RegisterBackButton(IUIBackButtonListener buttonContainer)
    {
        m_ButtonContainers.Add(buttonContainer);
    }

    public void DeRegisterBackButton(IUIBackButtonListener buttonContainer)
    {
        // List.Remove drops only the first match, so a listener registered twice stays in the list
        // once.
        m_ButtonContainers.Remove(buttonContainer);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            int nCount = m_ButtonContainers.Count;
            // Walks backwards so the most recently registered listener is asked first; a true
            // return stops older listeners from seeing the press.
            for (int i = nCount - 1; i >= 0; i--)
            {
                if (m_ButtonContainers[i] != null)
                {
                    if (m_ButtonContainers[i].BackButtonPressed())
                    {
                        break;
                    }
                }
            }
            
            // Runs whether or not a listener handled the press.
            OnBackButtonPressed();
        }
    }
}

}
