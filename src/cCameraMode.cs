using UnityEngine;
using UnityEngine.Rendering;
using System;

/// <summary>
/// Scriptable object responsible for storing the camera setup used in the game and at the finish line
/// </summary>
[CreateAssetMenu(fileName = "CameraMode_", menuName = "Scriptable Objects/Camera Mode")]
public class cCameraMode : ScriptableObject
{
	[Header("Game Camera Settings")]
	public Vector3 m_CameraPositionOffset = new Vector3();
	public Vector3 m_CameraRotationOffset = new Vector3();

	/// <summary>
	/// Range only clamps the inspector slider. The value is a field of view in degrees from 1 to
	/// 179.
	/// </summary>
	[Range(1, 179)] 
	public float m_FOV;

	/// <summary>
	/// Kept as separate fields so these devices can use their own FOV without changing m_FOV.
	/// </summary>
	[Range(1, 179)] 
	public float m_iPhoneX_FOV_InGame;

	[Range(1, 179)] 
	public float m_iPhoneX_FOV_CurvedWorld;

	[Header("Finish Line Camera Settings")]
	public Vector3 m_FinishLineCameraPositionOffset = new Vector3();
	public Vector3 m_FinishLineCameraRotationOffset = new Vector3();
	public AnimationCurve m_FinishLineTransitionCurve;

	[Space]

	public cCamera.sCameraAnimation m_RacingIntro_StartLineAnimation;
	public cCamera.sCameraAnimation m_StartLineAnimation;

}
