/*
 * Plays the finger Animation once m_fEnableTime seconds have passed since it was enabled, and
 * hides the finger image on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class cUIFinger : MonoBehaviour 
{
	private Animation   m_Animation;
	private float       m_fEnableTimer;
	public float        m_fEnableTime = 2;
    public Image        m_FingerImage;

    // Use this for initialization
    void OnEnable () 
	{
		m_Animation = GetComponent< Animation >();
		// Re-enabling restarts the full wait.
		m_fEnableTimer = m_fEnableTime;
	}

    void OnDisable()
    {
        if( m_FingerImage != null )
        {
            m_FingerImage.gameObject.SetActive( false );
        }
    }

    // Update is called once per frame
    void Update () 
	{
		m_fEnableTimer -= Time.deltaTime;
		
		// After the delay, Play is called on every frame.
		if( m_fEnableTimer <= 0.0f )
		{
			m_Animation.Play();
		}
	}
}
