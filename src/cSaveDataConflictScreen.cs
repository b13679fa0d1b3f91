/*
 * Fills in the cloud-save coin and gem counts from the cloud save manager each time the conflict
 * screen is shown.
 */
using UnityEngine;
using TMPro;

public class cSaveDataConflictScreen : MonoBehaviour 
{

	[Header("CLOUD SAVE")]
	public TextMeshProUGUI	m_CloudCoinsText;
	public TextMeshProUGUI	m_CloudGemsText;

	private void OnEnable () 
	{
		int coins = 0;
		int gems = 0;

		Main.CloudSaveDataManager.GetCloudData(out coins, out gems);

		m_CloudCoinsText.SetText("{0}",coins);
		m_CloudGemsText.SetText("{0}",gems);
	}
}
