/*
 * Displays the player's equipped jetski under m_JetskiHolder while the screen is enabled. Awake
 * registers the component with Main's customisation screen, OnEnable refreshes the model, and
 * OnDisable refreshes the island's jetski and hands the instance back to the character manager's
 * pool.
 */
using UnityEngine;

public class cCustomisationScreen3D : MonoBehaviour 
{
	// VARIABLES --------------------------------------------

	public Transform	m_CameraHolder;
	public Transform	m_JetskiHolder;

	private cJetski		m_JetskiInstance;

	// BASE FUNCTIONS ---------------------------------------

	public cCustomisationScreen3D()
	{
	}

	private void Awake()
	{
		// Set self in main
		Main.JetskiCustomisationScreen.m_CustomisationScreen3D = this;
	}

	private void OnEnable()
	{
		RefreshModel();
	}

	private void OnDisable()
	{
		// Update island jetski
		if (Main.IslandManager != null && m_JetskiInstance != null)
		{
			Main.IslandManager.m_CurrentIsland.UpdateJetskiModel();
		}

		if (Main.CharacterManager != null)
		{
			Main.CharacterManager.ReturnJetskiToPool (m_JetskiInstance);
			m_JetskiInstance = null;
		}
	}

	// REFRESH MODEL

	public void RefreshModel()
	{
		// Add new jetski
		Enums.eJetski jetskiType = Main.SaveDataPlayer.JetskiEquipped;

		// Check if current jetski is already correct
		if (m_JetskiInstance != null && m_JetskiInstance.m_Type != jetskiType)
		{
			Main.CharacterManager.ReturnJetskiToPool (m_JetskiInstance);
			m_JetskiInstance = null;
		}

		if (m_JetskiInstance == null)
		{
			m_JetskiInstance = Main.CharacterManager.GetJetskiFromPool (jetskiType);
		}
		
		// Reparenting and zeroing the local transform places the model at the holder's origin,
		// whatever pose it had in the pool.
		m_JetskiInstance.transform.SetParent(m_JetskiHolder);
		m_JetskiInstance.transform.localScale = new Vector3(1f, 1f, 1f);
		m_JetskiInstance.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		m_JetskiInstance.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_JetskiInstance.gameObject.SetActive (true);

		m_JetskiInstance.SetHomeAnimator ();
	}
}
