/*
 * Moves a racing camera rig in fixed steps. A holder follows a target only along local z, while
 * the camera inside it is posed by keyframed animations or by an eased offset transition. Awake
 * registers the component with Main, builds the phased renderer and disables the component, so
 * FixedUpdate and LateUpdate stay idle until MoveToRace turns it on. MoveToIsland and
 * MoveToCustomisation leave the camera at fixed, unparented poses and disable it again.
 * LeaveTarget, PauseGameCamera and ResumeGameCamera choose how the holder follows each step, and
 * an attached player slides into place before the death animation starts.
 */
using UnityEngine;

public class cCamera : MonoBehaviour
{
    private Camera m_Camera;

    [HideInInspector]
    public Transform m_HolderTransform;
    public Transform m_CameraTransform;
    public Transform m_PhasedCameraTransform;
    public Transform m_Target;
    public GameObject m_CurvedWorldController;
    public MeshRenderer m_Skybox;

    // Holders and scriptables
    private Vector3 m_HolderPosition = new Vector3();

    /// <summary>
    /// Base camera pose inside the holder. Animation curves are added on top of these offsets, and
    /// ResetCamera snaps back to them.
    /// </summary>
    [Header("Game Camera Settings")]
    public Vector3 m_CameraPositionOffset = new Vector3();
    public Vector3 m_CameraRotationOffset = new Vector3();
    [Range(1.0f, 179.0f)]
    public float m_FOV = 70.0f;
    private Vector3 m_CameraPosition = new Vector3();
    private Vector3 m_CameraRotation = new Vector3();
    /// <summary>
    /// Used instead of m_FOV when the native height exceeds twice the width; see UpdateFOV.
    /// </summary>
    [Range(1.0f, 179.0f)]
    public float m_iPhoneX_FOV_InGame = 75.0f;
    [Range(1.0f, 179.0f)]
    public float m_iPhoneX_FOV_Island = 80.0f;
    [Range(1.0f, 179.0f)]
    public float m_iPhoneX_FOV_CurvedWorld = 80.0f;

    /// <summary>
    /// Target pose for PlayFinishLineAnimation, reached over the transition time through the curve.
    /// The x target also adds the target's local x each step.
    /// </summary>
    [Header("Finish Line Camera Settings")]
    public Vector3 m_FinishLineCameraPositionOffset;
    public Vector3 m_FinishLineCameraRotationOffset;
    public float m_FinishLineOffsetTransitionTime = 2.0f;
    public AnimationCurve m_FinishLineTransitionCurve;
    /// <summary>
    /// Working state of the active offset transition. PlayFinishLineAnimation fills it and
    /// FixedUpdate reads it until the timer reaches m_fTransitionTime.
    /// </summary>
    private Vector3 m_TransitionFromPosition = new Vector3();
    private Vector3 m_TransitionFromRotation = new Vector3();
    private Vector3 m_TransitionToPosition = new Vector3();
    private Vector3 m_TransitionToRotation = new Vector3();
    private AnimationCurve m_TransitionCurve = new AnimationCurve();

    // Animation
    private bool m_bAnimating = false;
    /// <summary>
    /// Holds a struct copy of the chosen animation, but its curves are still shared with the
    /// inspector field because AnimationCurve is a class.
    /// </summary>
    private sCameraAnimation m_CurrentAnimation;
    private float m_fAnimationTimer = 0.0f;

    /// <summary>
    /// Curves are evaluated in seconds from 0 to m_AnimationTime and added to the base position and
    /// rotation offsets. A curve that stays at zero leaves that axis at its offset.
    /// </summary>
    [System.Serializable]
    public struct sCameraAnimation
    {
        public float m_AnimationTime;
        public AnimationCurve m_PositionX;
        public AnimationCurve m_PositionY;
        public AnimationCurve m_PositionZ;
        public AnimationCurve m_RotationX;
        public AnimationCurve m_RotationY;
        public AnimationCurve m_RotationZ;
    }
    [Space]
    public sCameraAnimation m_RacingIntro_StartLineAnimation;
    public sCameraAnimation m_RaceType_StartLineAnimation;
    public sCameraAnimation m_StartLineAnimation;
    public sCameraAnimation m_DeathAnimation;
    private bool m_bTransitioningOffset = false;
    private float m_fTransitionTimer = 0.0f;
    private float m_fTransitionTime = 0.0f;
    /// <summary>
    /// The timer starts equal to the duration, which keeps the attached-player slide off until
    /// AttachPlayer resets the timer to zero.
    /// </summary>
    private float m_fAttachedPlayerMovementTime = 0.25f;
    private float m_fAttachedPlayerMovementTimer = 0.25f;
    private Transform m_AttachedPlayerTransform;
    private Vector3 m_AttachedPlayerStartPosition;
    private Vector3 m_AttachedPlayerTargetPosition;

    // Title animation
    public cCameraAnimations m_TitleCameraAnimation;

    private void Awake()
    {
        Main.Camera = this;
        Main.ClassInitialised(this);

        // The phased renderer gets the Camera on the phased transform, which is separate from the
        // main m_Camera cached below.
        Main.PhasedRender = new cPhasedRender(m_PhasedCameraTransform.GetComponent<Camera>());

        m_Camera = m_CameraTransform.GetComponent<Camera>();
        m_HolderTransform = transform;
        // Keeps FixedUpdate and LateUpdate idle until MoveToRace turns the component back on.
        enabled = false;
    }

    public void MoveToRace()
    {
        m_CurvedWorldController.SetActive(true);
        // Re-parents the camera under the holder, because the island and customisation moves leave
        // it unparented.
        m_Camera.transform.SetParent(m_HolderTransform);

        FS_ShadowManager.Manager().SetEnabled(false);
        UpdateFOV(true);
        enabled = true;
        // Clears any leave in progress so the holder goes back to following the target.
        m_bLeavingTarget = false;
    }
    
    public void MoveToIsland()
    {
        FS_ShadowManager.Manager().SetEnabled(true);
        // Parent the camera to the island camera holder
        m_Camera.transform.SetParent(Main.IslandManager.m_CurrentIsland.m_CameraHolder);
        // Zeroing the local pose while parented puts the camera exactly at the holder's world
        // pose. Unparenting next keeps that pose but stops the camera from moving with the holder.
        m_Camera.transform.localPosition = Vector3.zero;
        m_Camera.transform.localEulerAngles = Vector3.zero;

        // We want to ensure it's not parented to that holder at all times
        m_Camera.transform.SetParent(null);

        m_CurvedWorldController.SetActive(false);

        // Passing false selects the island FOV on tall screens.
        UpdateFOV(false);
        enabled = false;
    }

    public void MoveToCustomisation()
    {
        FS_ShadowManager.Manager().SetEnabled(false);

        // Uses the same place-then-detach steps as MoveToIsland, with the customisation scene's
        // holder.
        m_Camera.transform.SetParent(Main.IslandManager.m_CustomisationSceneInstance.m_CameraHolder);
        m_Camera.transform.localPosition = Vector3.zero;
        m_Camera.transform.localEulerAngles = Vector3.zero;

        // We want to ensure it's not parented to that holder at all times
        m_Camera.transform.SetParent(null);

        m_CurvedWorldController.SetActive(false);

        UpdateFOV(false);
        enabled = false;
    }

    /// <summary>
    /// Runs in three stages each fixed step: move the holder along z, pose the camera from the
    /// animation or else from the transition, then advance any attached-player slide.
    /// </summary>
    private void FixedUpdate()
    {
        // We want to follow the target position
        if (m_bLeavingTarget)
        {
            // The speed eases from 1 toward 0 over about m_fLeaveTargetTime and is used as the
            // lerp factor. At first the holder keeps up with the target, then it falls behind and
            // stops. For example, at a factor of 0.5 a gap of 8 becomes 4 in one step.
            m_fLeaveTargetSpeed = Mathf.SmoothDamp(m_fLeaveTargetSpeed, 0.0f, ref m_fLeaveTargetVelocity, m_fLeaveTargetTime, Mathf.Infinity, Time.fixedDeltaTime);
            m_HolderPosition.z = Mathf.Lerp(m_HolderPosition.z, m_Target.localPosition.z, m_fLeaveTargetSpeed);
        }
        else if (!m_bGameCameraPaused)
        {
            // Once the resume timer has run out, the holder tracks the target exactly. Before
            // ResumeGameCamera is first called the difference is zero, so the curve branch gives
            // the same result.
            if (m_fResumeGameCameraTimer >= m_fResumeGameCameraTime)
            {
                m_HolderPosition.z = m_Target.localPosition.z;
            }
            else
            {
                m_fResumeGameCameraTimer += Time.fixedDeltaTime;
                // The trailing offset is the curve at the raw timer in seconds times the gap
                // recorded on resume. For example, a gap of 4 with a curve falling from 1 to 0
                // starts the holder 4 behind the target and closes the gap by
                // m_fResumeGameCameraTime.
                m_HolderPosition.z = m_Target.localPosition.z - m_ResumeGameCameraCurve.Evaluate(m_fResumeGameCameraTimer)*m_fResumeGameCameraDifference;
            }            
        }
        else
        {
            // While paused, the holder still drifts toward the target by 10% of the gap each step:
            // a gap of 10 becomes 9, then 8.1.
            m_HolderPosition.z = Mathf.Lerp(m_HolderPosition.z, m_Target.localPosition.z, 0.1f);
        }
        
        m_HolderTransform.localPosition = m_HolderPosition;
        
        // The animation takes priority. A pending transition keeps its timer frozen and continues
        // once the animation ends.
        if (m_bAnimating)
        {
            // Increment timer
            m_fAnimationTimer += Time.fixedDeltaTime;
            // Cap
            if (m_fAnimationTimer >= m_CurrentAnimation.m_AnimationTime)
            {
                // Capping makes the last step sample the curves at exactly their end time, and the
                // pose stays there after the flag clears.
                m_fAnimationTimer = m_CurrentAnimation.m_AnimationTime;
                m_bAnimating = false;
            }
            // Move
            m_CameraPosition.x = m_CameraPositionOffset.x + m_CurrentAnimation.m_PositionX.Evaluate(m_fAnimationTimer);
            m_CameraPosition.y = m_CameraPositionOffset.y + m_CurrentAnimation.m_PositionY.Evaluate(m_fAnimationTimer);
            m_CameraPosition.z = m_CameraPositionOffset.z + m_CurrentAnimation.m_PositionZ.Evaluate(m_fAnimationTimer);
            m_CameraTransform.localPosition = m_CameraPosition;
            // Rotate
            m_CameraRotation.x = m_CameraRotationOffset.x + m_CurrentAnimation.m_RotationX.Evaluate(m_fAnimationTimer);
            m_CameraRotation.y = m_CameraRotationOffset.y + m_CurrentAnimation.m_RotationY.Evaluate(m_fAnimationTimer);
            m_CameraRotation.z = m_CameraRotationOffset.z + m_CurrentAnimation.m_RotationZ.Evaluate(m_fAnimationTimer);
            m_CameraTransform.localEulerAngles = m_CameraRotation;
        }
        // Transitioning
        else if (m_bTransitioningOffset)
        {
            // Increment timer
            m_fTransitionTimer += Time.fixedDeltaTime;
            // Cap
            if (m_fTransitionTimer >= m_fTransitionTime)
            {
                m_fTransitionTimer = m_fTransitionTime;
                m_bTransitioningOffset = false;
            }
            // The timer is normalised to 0..1 before the curve is evaluated, unlike the animation
            // curves, which take seconds.
            float fT = m_TransitionCurve.Evaluate(m_fTransitionTimer / m_fTransitionTime);
            // Move
            m_CameraPosition.x = Mathf.Lerp(m_TransitionFromPosition.x, m_TransitionToPosition.x + m_Target.localPosition.x, fT);
            m_CameraPosition.y = Mathf.Lerp(m_TransitionFromPosition.y, m_TransitionToPosition.y, fT);
            m_CameraPosition.z = Mathf.Lerp(m_TransitionFromPosition.z, m_TransitionToPosition.z, fT);
            m_CameraTransform.localPosition = m_CameraPosition;
            // Rotate
            m_CameraRotation.x = Mathf.Lerp(m_TransitionFromRotation.x, m_TransitionToRotation.x, fT);
            m_CameraRotation.y = Mathf.Lerp(m_TransitionFromRotation.y, m_TransitionToRotation.y, fT);
            m_CameraRotation.z = Mathf.Lerp(m_TransitionFromRotation.z, m_TransitionToRotation.z, fT);
            m_CameraTransform.localEulerAngles = m_CameraRotation;
        }

        // Handle the player movement animation
        if(m_fAttachedPlayerMovementTimer < m_fAttachedPlayerMovementTime)
        {
            // Increment the timer
            m_fAttachedPlayerMovementTimer += Time.fixedDeltaTime;
            // Cap
            if (m_fAttachedPlayerMovementTimer >= m_fAttachedPlayerMovementTime)
            {
                m_fAttachedPlayerMovementTimer = m_fAttachedPlayerMovementTime;
                // The death animation starts in the same step the slide finishes, and the lerp
                // below still places the player exactly at its target position.
                PlayDeathAnimation();
            }
            m_AttachedPlayerTransform.localPosition = Vector3.Lerp(m_AttachedPlayerStartPosition, m_AttachedPlayerTargetPosition, (m_fAttachedPlayerMovementTimer / m_fAttachedPlayerMovementTime));
        }
    }

    /// <summary>
    /// Runs after all Update calls, only while the component is enabled, and hands this component
    /// to the phased renderer.
    /// </summary>
    private void LateUpdate()
    {
        Main.PhasedRender.LateUpdate(this);
    }

    /// <summary>
    /// Snaps the camera to its base offsets and the holder to the target's z, and stops any
    /// animation or leave. The leave speed is reset to 1 so a later leave starts from full
    /// tracking.
    /// </summary>
    public void ResetCamera()
    {
        m_CameraPosition = m_CameraPositionOffset;
        m_CameraRotation = m_CameraRotationOffset;
        m_CameraTransform.localEulerAngles = m_CameraRotation;
        m_CameraTransform.localPosition = m_CameraPosition;
        m_HolderPosition.z = m_Target.localPosition.z;
        m_HolderTransform.localPosition = m_HolderPosition;
        m_bAnimating = false;
        m_fAnimationTimer = 0.0f;

        m_bLeavingTarget = false;
        m_fLeaveTargetSpeed = 1.0f;
    }

    /// <summary>
    /// Picks the start-line clip. The racing-introduction variant plays until that tutorial step is
    /// complete; after that, NORMAL races get the normal clip and every other race type gets the
    /// race-type clip.
    /// </summary>
    public void PlayStartLineAnimation()
    {
        if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION))
        {
            switch (Main.SaveDataPlayer.CurrentRaceType)
            {
                case Enums.eRaceTypes.NORMAL:
                    {
                        m_CurrentAnimation = m_StartLineAnimation;
                        break;
                    }
                default:
                    {
                        m_CurrentAnimation = m_RaceType_StartLineAnimation;
                        break;
                    }
            }
        }
        else
        {
            m_CurrentAnimation = m_RacingIntro_StartLineAnimation;
        }

        m_bAnimating = true;
        m_fAnimationTimer = 0.0f;
    }

    /// <summary>
    /// Eases from the camera's current pose, whatever set it, to the finish-line offsets. If an
    /// animation is still running, the transition waits for it.
    /// </summary>
    public void PlayFinishLineAnimation()
    {
        m_bTransitioningOffset = true;
        m_TransitionFromPosition = m_CameraPosition;
        m_TransitionFromRotation = m_CameraRotation;

        m_TransitionToPosition = m_FinishLineCameraPositionOffset;
        m_TransitionToRotation = m_FinishLineCameraRotationOffset;
        m_TransitionCurve = m_FinishLineTransitionCurve;
        m_fTransitionTime = m_FinishLineOffsetTransitionTime;

        m_fTransitionTimer = 0.0f;
    }
    /// <summary>
    /// Also started from FixedUpdate when an attached player's slide ends.
    /// </summary>
    public void PlayDeathAnimation()
    {
        m_CurrentAnimation = m_DeathAnimation;

        m_bAnimating = true;
        m_fAnimationTimer = 0.0f;
    }

    /// <summary>
    /// SetParent keeps the player's world position, so the local start recorded next is where the
    /// player already is in camera space. The slide then runs over m_fAttachedPlayerMovementTime
    /// toward a target given in camera-local coordinates.
    /// </summary>
    public void AttachPlayer(Transform player, Vector3 target)
    {
        m_AttachedPlayerTransform = player;

        // Need to set the player to be a child of the camera
        m_AttachedPlayerTransform.SetParent(m_CameraTransform);
        m_AttachedPlayerStartPosition = m_AttachedPlayerTransform.localPosition;
        m_AttachedPlayerTargetPosition = target;
        m_fAttachedPlayerMovementTimer = 0.0f;
    }

    public bool IsCameraAnimating()
    {
        return m_bAnimating;
    }
    public void SetCameraEnabled(bool bEnabled)
    {
        m_Camera.enabled = bEnabled;
    }

    /// <summary>
    /// Tall native resolutions, where the height is more than twice the width, use the dedicated
    /// FOVs. A height of 2400 with a width of 1080 qualifies since 2400 &gt; 2160, while 1920 by
    /// 1080 does not. The curved-world camera's FOV is set only on that branch.
    /// </summary>
    private void UpdateFOV(bool ingame)
    {
        // Check exceptions for iPhone X
        float height = Main.QualityManager.m_NativeResolution.height;
        float width = Main.QualityManager.m_NativeResolution.width;
        if (height > (width*2.0f))
        {
            if (ingame)
            {
                m_Camera.fieldOfView = m_iPhoneX_FOV_InGame;
            }
            else
            {
                m_Camera.fieldOfView = m_iPhoneX_FOV_Island;
            }
            VacuumShaders.CurvedWorld.CurvedWorld_EagleEye.get.fieldOfView = m_iPhoneX_FOV_CurvedWorld;
        }
        else // Revert back to normal
        {
            m_Camera.fieldOfView = m_FOV;
        }
    }

    // Methods for pausing and resuming the camera following the target

    public float m_fResumeGameCameraTime = 1.0f;
    public AnimationCurve m_ResumeGameCameraCurve = new AnimationCurve();
    private bool m_bGameCameraPaused = false;
    private float m_fResumeGameCameraTimer = 0.0f;
    private float m_fResumeGameCameraDifference = 0.0f;
    public void PauseGameCamera()
    {
        m_bGameCameraPaused = true;
    }
    /// <summary>
    /// Records how far the holder trails the target right now, which FixedUpdate then scales by the
    /// resume curve. For example, a target at 14 and a holder at 10 give 4.
    /// </summary>
    public void ResumeGameCamera()
    {
        m_bGameCameraPaused = false;
        m_fResumeGameCameraTimer = 0.0f;
        m_fResumeGameCameraDifference = m_Target.localPosition.z - m_HolderPosition.z;
    }

    private bool m_bLeavingTarget = false;
    private float m_fLeaveTargetSpeed;
    public float m_fLeaveTargetTime;
    private float m_fLeaveTargetVelocity = 0.0f;
    /// <summary>
    /// Starts the leave from full tracking with zero damping velocity. FixedUpdate checks this flag
    /// before the pause flag, and ResetCamera and MoveToRace clear it.
    /// </summary>
    public void LeaveTarget()
    {
        m_bLeavingTarget = true;
        m_fLeaveTargetSpeed = 1.0f;
        m_fLeaveTargetVelocity = 0.0f;
    }
}
