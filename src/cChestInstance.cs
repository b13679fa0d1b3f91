using UnityEngine;

/// <summary>
/// A pooled 3D chest. cMetagameManager instantiates it from the chest data's prefab and keeps it
/// in a pool; screens borrow it and place it with Reset.
/// </summary>
public class cChestInstance : MonoBehaviour
{
	public Enums.eChestType m_Type;
	public Animator m_Animator;
	public cFishGlobalFlock m_FishFlock;

	private int m_nDefaultLayer;

	void Awake()
	{
		m_nDefaultLayer = gameObject.layer;
	}

	/// <summary>
	/// Moves the chest under parent with a zeroed local transform and shows it. Showing it again
	/// restarts its Animator from the idle state. isSelected marks the chest being opened on the
	/// celebration screen: only that one shows its fish flock (whose Start spawns fish only while
	/// the celebration screen is up). isUI puts it on the UI layer for the UI camera; otherwise it
	/// goes back to the prefab's layer.
	/// </summary>
	public void Reset(Transform parent, bool isSelected = false, bool isUI = false)
	{
		transform.SetParent(parent);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		cGlobalData.SetLayerRecursively(transform, isUI ? cGlobalData.Layer_UI : m_nDefaultLayer);

		if (m_FishFlock != null)
		{
			m_FishFlock.gameObject.SetActive(isSelected);
		}

		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
}
