/*
 * Shows a per-frame text readout of speed, acceleration and boost for the objects named Player,
 * AI_1 and AI_2, visible only while the game manager is in its PLAYING state. Start looks the
 * three controllers up once, and Update rebuilds the whole string each frame and writes it to the
 * text mesh.
 */
using UnityEngine;
using TMPro;

public class cAIDebug : MonoBehaviour
{
    public  TextMeshProUGUI                         m_TextMesh;
    public  CanvasGroup                             m_Group;
    
    /// <summary>
    /// One line per controller: a label, then three values with at least two integer digits and one
    /// decimal, so a speed of 5.27 prints as 05.3.
    /// </summary>
    private const string                            m_Format = "{0} {1:00.0} + {2:00.0} + {3:00.0}\n";
    
    private cPlayerController                       m_PlayerController;
    private cPlayerController                       m_AI1Controller;
    private cPlayerController                       m_AI2Controller;
    
    private float                                   currentSpeed;
    private float                                   targetSpeed;
    private bool                                    inAir;
    private float                                   currentAcc;
    private float                                   targetAcc;
    private float                                   boost;
    
    private string                                  text;
    
    void Start()
    {
        // Each named object must exist when Start runs, because Find returns null otherwise and
        // the GetComponent call on that result fails.
        m_PlayerController  = GameObject.Find( "Player" ).GetComponent<cPlayerController>();
        m_AI1Controller     = GameObject.Find( "AI_1"   ).GetComponent<cPlayerController>();
        m_AI2Controller     = GameObject.Find( "AI_2"   ).GetComponent<cPlayerController>();
    }
    
    void Update()
    {
        // The panel is hidden through alpha rather than deactivated, so the text below is still
        // rebuilt every frame while not playing.
        if( Main.GameManager.m_State == cGameManager.eState.PLAYING )
        {
            m_Group.alpha = 1.0f;
        }
        else
        {
            m_Group.alpha = 0.0f;
        }
        
        // Cleared every frame so lines do not pile up; with no usable controller the readout
        // becomes empty.
        text = string.Empty;
        
        // Player
        if( m_PlayerController != null && m_PlayerController.isActiveAndEnabled )
        {
            m_PlayerController.GetDebugJetskiValues( out currentSpeed, out targetSpeed, out inAir, out currentAcc, out targetAcc, out boost );
        
            text += string.Format( m_Format, "PLA", currentSpeed, currentAcc, boost );
        }
        
        // AI 1
        if( m_AI1Controller != null && m_AI1Controller.isActiveAndEnabled )
        {
            m_AI1Controller.GetDebugJetskiValues( out currentSpeed, out targetSpeed, out inAir, out currentAcc, out targetAcc, out boost );
        
            text += string.Format( m_Format, "AI1", currentSpeed, currentAcc, boost );
        }
        
        // AI 2
        if( m_AI2Controller != null && m_AI2Controller.isActiveAndEnabled )
        {
            m_AI2Controller.GetDebugJetskiValues( out currentSpeed, out targetSpeed, out inAir, out currentAcc, out targetAcc, out boost );
        
            text += string.Format( m_Format, "AI2", currentSpeed, currentAcc, boost );
        }
        
        m_TextMesh.text = text;
    }
}
