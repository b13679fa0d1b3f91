/*
 * Pulls coins toward the player while the magnet trigger is active. Coins on the coin layer that
 * enter the trigger are added to three parallel lists, and Update walks those lists backwards each
 * frame. It drops coins whose magnet flag is off and moves the rest toward the player's local
 * position. When no coins remain and the collider is disabled, the object deactivates itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class cMagnet : MonoBehaviour
{
	private Collider m_Collider;
	public int m_MagnetCoinLayerID;
	[HideInInspector]
	public cPlayerController m_Player;
	public string m_MagnetCoinLayer = string.Empty;

	/// <summary>
	/// These three lists are parallel: index i in each list refers to the same coin, so every add
	/// and remove must touch all three.
	/// </summary>
	public List<cCoin> m_CoinsAttracted    = new List<cCoin>(30);
	public List<Transform> m_CoinsAttractedTransform = new List<Transform>(30);
	public List<float> m_Acceleration    = new List<float>(30);

	private void Awake()
	{
		m_Player     = GetComponentInParent<cPlayerController>();
		m_Collider   = GetComponent<BoxCollider>();
		m_MagnetCoinLayerID = LayerMask.NameToLayer(m_MagnetCoinLayer);
	}

	private void OnDisable()
	{
		m_CoinsAttracted.Clear();
		m_CoinsAttractedTransform.Clear();
		m_Acceleration.Clear();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == cGlobalData.Layer_Coins)
		{
			m_CoinsAttractedTransform.Add(other.transform);
			float z = other.transform.position.z - transform.position.z;
			// Starting acceleration falls with forward distance: z of 3 or less gives 1, z of 17.5
			// or more gives 0, and z of 10.25 gives 0.5.
			m_Acceleration.Add(Mathf.Lerp(1.0f, 0.0f, Mathf.InverseLerp(3f, 17.5f, z)));

			cCoin coin = other.GetComponent<cCoin>();
			m_CoinsAttracted.Add(coin);
			coin.ActivateMagnet(this);
		}
	}

	private void Update()
	{
		int count = m_CoinsAttracted.Count;

		if (count == 0)
		{
			if (!m_Collider.enabled)
			{ gameObject.SetActive(false); }

			return;
		}

		float deltaTime    = Time.deltaTime * 0.5f;
		float playerSpeed  = m_Player.GetSpeedPercentage();

		Vector3 position = m_Player.transform.localPosition;

		// Iterating backwards lets RemoveAt drop entries without skipping the next one.
		for (int i = count - 1; i >= 0; --i)
		{
			Transform target = m_CoinsAttractedTransform[i];
			if (!m_CoinsAttracted[i].HasMagnet())
			{
				m_CoinsAttracted.RemoveAt(i);
				m_CoinsAttractedTransform.RemoveAt(i);
				m_Acceleration.RemoveAt(i);
				continue;
			}

			Vector3 dir = position;
			dir -= target.localPosition;
			// Within about 1.41 units (squared distance under 2), adding dir places the coin
			// exactly on the player position instead of stepping past it.
			if (dir.sqrMagnitude < 2.0f)
			{
				target.localPosition += dir;
				continue;
			}
			else
			{
				m_Acceleration[i] += deltaTime;
				// The step is per frame and grows as acceleration gains half of deltaTime each
				// frame.
				target.localPosition += dir.normalized * (playerSpeed + m_Acceleration[i]);
				continue;
			}
		}
	}
}
