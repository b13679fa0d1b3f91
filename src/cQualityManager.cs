using eageramoeba.DeviceRating;
using ElneRex;
using UnityEngine;

public class cQualityManager : MonoBehaviour
{
    private enum eQualitySettings
    {
        IOS_LOW,
        IOS_HIGH,
        UNUSED_IOS,
        ANDROID_LOW,
        ANDROID_HIGH,
        UNUSED_ANDROID
    }

    public enum eQuality
    {
        LOW,
        HIGH
    }

    private DeviceRating m_Rating;

    public Resolution m_OriginalResolution;
    public Resolution m_NativeResolution;

    // Values define the x, y fog range. X for near fog, Y for far fog (fog is totally opaque by Y).
    public Vector2 m_FogDefaultQuality = new Vector2(130.0f, 170.0f);
    public Vector2 m_FogLowQuality = new Vector2(80.0f, 110.0f);
    // This is for our biggest culprit for low-end device which tends to be Android.
    public Vector2 m_FogAndroidLowQuality = new Vector2(35.0f, 75.0f);

    public float m_DefaultTrackDistance = 160.0f;
    public float m_LowQualityTrackDistance = 100.0f;
    public float m_AndroidLowQualityTrackDistance = 65.0f;

    private eQuality m_CurrentQuality = eQuality.HIGH;

    private void Awake()
    {
        Main.QualityManager = this;
        Main.ClassInitialised(this);

        // Bias the pseudo randory generator based on time.
        Random.InitState(System.DateTime.Now.Millisecond);
        m_OriginalResolution = Screen.currentResolution;

        AndroidJavaObject currentActivity = FatApp_AndroidJava.GetCurrentActivity();
        AndroidJavaObject window = currentActivity.Call<AndroidJavaObject>("getWindow");
        AndroidJavaObject screen = window.Call<AndroidJavaObject>("getDecorView");

        m_NativeResolution.width = screen.Call<int>("getWidth");
        m_NativeResolution.height = screen.Call<int>("getHeight");

        m_Rating = GetComponent<DeviceRating>();
        m_Rating.DetectScore();

        // Load previously saved value
        if (PlayerPrefs.HasKey("prefs_key_quality_level") == false)
            SetupDefaultQuality();
        else
            SetQualityLevel((eQuality)(Mathf.Clamp(PlayerPrefs.GetInt("prefs_key_quality_level"), 0, 1)));
    }

    private void SetupDefaultQuality()
    {
        // A total device score below 13 picks LOW for a first launch; later launches use the saved
        // level.
        if (eageramoeba.DeviceRating.DeviceRating.TotalScore < 13)
            SetQualityLevel(eQuality.LOW);
        else
            SetQualityLevel(eQuality.HIGH);
    }

    public eQuality GetQualityLevel()
    {
        return m_CurrentQuality;
    }

    public float GetDeviceRating()
    {
        return m_Rating.totalScore;
    }

    /// <summary>
    /// Get fog distances based on hardware quality. Values within return a Vector2 of values where X is the near fog distance and Y is the far fog distance.
    /// </summary>
    /// <returns>Vector2, with X defining near fog distance, Y defining far fog distance</returns>
    public Vector2 GetFogDistance()
    {
        // LOW always uses the Android low fog, so m_FogLowQuality is not read here.
        return m_CurrentQuality == eQuality.LOW ? m_FogAndroidLowQuality : m_FogDefaultQuality;
    }

    /// <summary>
    /// Get max distance to track entities. Values within return a float.
    /// </summary>
    public float GetTrackDistance()
    {
        return m_CurrentQuality == eQuality.LOW ? m_AndroidLowQualityTrackDistance : m_DefaultTrackDistance;
    }

    public bool OfferPrerenderedOcean()
    {
        return false;
    }

    public bool GetUsePrerenderedOcean()
    {
        // OfferPrerenderedOcean returns false, so this always returns false.
        if (OfferPrerenderedOcean() && Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_PRERENDERED_OCEAN))
            return m_CurrentQuality == eQuality.LOW;
        return false;
    }

    public void SetQualityLevel(eQuality newQuality)
    {
        m_CurrentQuality = newQuality;
        // Unity quality levels are indexed by eQualitySettings order: LOW maps to ANDROID_LOW (3),
        // HIGH to ANDROID_HIGH (4).
        QualitySettings.SetQualityLevel((int)eQualitySettings.ANDROID_LOW + (int)newQuality, true);
        ChangeResolutionBasedOnQuality();
        Application.targetFrameRate = newQuality == eQuality.LOW ? 30 : 60;

        // Update materials
        if(Main.SharedMaterialTimeProperty != null)
            Main.SharedMaterialTimeProperty.UpdateMaterialsBasedOnQuality();

        // Save selection
        PlayerPrefs.SetInt("prefs_key_quality_level", (int)newQuality);
        PlayerPrefs.Save();

        // Object pooling may not exist yet during Awake; it reads the quality itself in Start.
        if (Main.ObjectPooling != null)
            Main.ObjectPooling.RefreshLowQualityObjects(m_CurrentQuality == eQuality.LOW);
    }

    private void ChangeResolutionBasedOnQuality()
    {
        // Scaling always starts from the resolution saved at launch, so repeated LOW selections do
        // not shrink it further; for example 1920x1080 becomes 1440x810.
        Resolution newResolution = m_OriginalResolution;

        if (m_CurrentQuality == eQuality.LOW)
        {
            newResolution.width = (int)(newResolution.width * 0.75f);
            newResolution.height = (int)(newResolution.height * 0.75f);
        }

        Screen.SetResolution(newResolution.width, newResolution.height, true);
    }
}
