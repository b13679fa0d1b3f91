/*
 * Turns off the camera's curved-world controller object when DeactivateCurvedWorld is called.
 */
using UnityEngine;

public class cDisableCurvedWorld : MonoBehaviour
{
	public void DeactivateCurvedWorld()
	{
		Main.Camera.m_CurvedWorldController.SetActive(false);
	}
}
