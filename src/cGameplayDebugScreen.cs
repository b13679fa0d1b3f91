/*
 * Shows live jetski values on a debug overlay: Start caches the player controller, and each Update
 * asks it for speed, acceleration, boost and air state and maps them onto fill bars, colours and
 * text. OnEnable refreshes the objective label each time the screen is shown, and Reset rebuilds
 * the track and resets the player and AI.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;
using UnityEngine.UI;

public class cGameplayDebugScreen : MonoBehaviour
{
    public Image m_CurrentSpeedImage;
    public Text m_CurrentSpeedText;
    public Image m_CurrentAccelerationImage;
    public Text m_CurrentAccelerationText;
    public Text m_CurrentObjectiveText;

    public Color m_BoostBkgColor;
    public Image m_CurrentBoostImage;
    public Text m_CurrentBoostText;

    public GameObject m_InAirHolder;

    private cPlayerController m_PlayerController;

    // Values shown
    private float currentSpeed;
    private float targetSpeed;
    private float currentAcceleration;
    private float targetAcceleration;
    private bool inAir;
    private float currentBoost;

    private void Start()
    {
        m_PlayerController = Main.RaceManager.m_PlayerController;
    }

    private void OnEnable()
    {
        m_CurrentObjectiveText.text = Main.RaceManager.GetRaceObjective().ToString();
    }

    private void Update()
    {
        // Update Text
        m_PlayerController.GetDebugJetskiValues(out currentSpeed, out targetSpeed, out inAir, out currentAcceleration, out targetAcceleration, out currentBoost);

        // Boost is added to speed before dividing, so with speed 20, boost 5 and target 50 the bar
        // fills to 0.5.
        m_CurrentSpeedImage.fillAmount = (currentSpeed + currentBoost) / targetSpeed;
        m_CurrentSpeedText.text = "Speed: " + currentSpeed.ToString("F");

        // SetActive is only called when the air state changes.
        if (m_InAirHolder.activeSelf != inAir)
        {
            m_InAirHolder.SetActive(inAir);
        }

        m_CurrentAccelerationImage.fillAmount = currentAcceleration / targetAcceleration;
        m_CurrentAccelerationText.text = "Acceleration\n" + currentAcceleration.ToString("F") + "/" + targetAcceleration.ToString("F");

        if (currentBoost >= 0)
        {
            // InverseLerp clamps, so boost 5 blends halfway towards the background colour and
            // anything from 10 up uses it fully; negative boost fades towards red in the same way
            // over 0 to -10.
            m_CurrentBoostImage.color = Color.Lerp(Color.white, m_BoostBkgColor, Mathf.InverseLerp(0f, 10f, currentBoost));
        }
        else if (currentBoost < 0)
        {
            m_CurrentBoostImage.color = Color.Lerp(Color.white, Color.red, Mathf.InverseLerp(0f, -10f, currentBoost));
        }
        m_CurrentBoostText.text = "Boost: +" + currentBoost.ToString("F");
    }

    public void Reset()
    {
        Main.TrackManager.GenerateInitialTrack();

        m_PlayerController.ResetPlayer(0);
        Main.AIManager.ResetAI();
    }
}
