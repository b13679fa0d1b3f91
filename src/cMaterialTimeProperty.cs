/*
 * Animates a float shader property on a material copy used by a UI Image, a Renderer, or both. The
 * value advances each frame and wraps within m_TimeMax.
 */
using UnityEngine;
using UnityEngine.UI;

public class cMaterialTimeProperty : MonoBehaviour 
{
	public string m_PropertyName = "_MaterialTime";
	public Image m_Image;
	public Renderer m_Renderer;

    public float m_TimeMax = 1;
    public float m_TimeMultiplier = 1;

    public float m_CurrentTime = 0;

	protected Material m_MaterialInstance;
	private int m_MaterialPropertyNameID;

    void Start()
    {
		m_MaterialPropertyNameID = Shader.PropertyToID(m_PropertyName);
        SetupImageMaterial();
		SetupRendererMaterial ();
    }

    void Update()
    {
        if (m_MaterialInstance == null)
            return;

        m_CurrentTime += Time.deltaTime * m_TimeMultiplier;

        // Subtracts one period instead of resetting, so overshoot carries over. For example, with
        // max 1, a time of 0.95 plus 0.1 becomes 0.05.
        if (m_CurrentTime > m_TimeMax)
            m_CurrentTime -= m_TimeMax;

		m_MaterialInstance.SetFloat(m_MaterialPropertyNameID, m_CurrentTime);
    }

    private void SetupImageMaterial()
    {
        if (m_Image == null)
            return;

        if (m_MaterialInstance == null)
		{
            m_MaterialInstance = new Material(m_Image.material);
		}
		m_Image.material = m_MaterialInstance;
    }

    public void SetupRendererMaterial(bool bForceChange = false)
    {
        if (m_Renderer == null)
            return;

        // If both an Image and a Renderer are set, Start has already made the Image's copy, and
        // the else branch gives that copy to the Renderer. Forcing destroys that copy and adopts
        // the Renderer's own instance instead.
        if (m_MaterialInstance == null || bForceChange)
        {
            if (m_MaterialInstance)
                Destroy(m_MaterialInstance);
            m_MaterialInstance = m_Renderer.material;
        }
        else if (m_MaterialInstance)
            m_Renderer.material = m_MaterialInstance;
    }
}
