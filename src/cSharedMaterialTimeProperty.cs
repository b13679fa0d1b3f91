using UnityEngine;

/// <summary>
/// Animates a time property on shared materials, as cMaterialTimeProperty does for one object's
/// material instance: every renderer using these materials moves together.
/// </summary>
public class cSharedMaterialTimeProperty : MonoBehaviour
{
	public string m_PropertyName = "_MaterialTime";
	public Material[] m_Materials;

	public float m_TimeMax = 1;
	public float m_TimeMultiplier = 1;

	public float m_CurrentTime = 0;

	private int m_MaterialPropertyNameID;

	void Awake()
	{
		Main.SharedMaterialTimeProperty = this;
		Main.ClassInitialised(this);

		m_MaterialPropertyNameID = Shader.PropertyToID(m_PropertyName);
	}

	void Start()
	{
		UpdateMaterialsBasedOnQuality();
	}

	void Update()
	{
		m_CurrentTime += Time.deltaTime * m_TimeMultiplier;

		// Wraps into the range from 0 to m_TimeMax.
		if (m_CurrentTime > m_TimeMax)
			m_CurrentTime -= m_TimeMax;

		for (int i = 0; i < m_Materials.Length; i++)
		{
			m_Materials[i].SetFloat(m_MaterialPropertyNameID, m_CurrentTime);
		}
	}

	/// <summary>
	/// Low quality swaps in shaders that may lack the time property (see cDisableOnQuality, which
	/// stops cMaterialTimeProperty then), so the animation only runs on high quality.
	/// </summary>
	public void UpdateMaterialsBasedOnQuality()
	{
		enabled = Main.QualityManager.GetQualityLevel() == cQualityManager.eQuality.HIGH;
	}
}
