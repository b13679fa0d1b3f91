using UnityEngine;
using ElneRex.SaveData;

/// <summary>
/// This class saves the remote configuration of the user: the app configuration, the CDN URL configuration and the CDN configurations.
/// 
/// This class has the default methods from inheritance which are BeforeSave, BeforeDelete, AfterLoad, AfterDelete and ObjectToSaveData.
/// </summary>

[RequireComponent(typeof(cSaveDataManager))]
public class cSaveDataComponent_RemoteData : cSaveDataComponent
{

    #region Unity Functions

    private void Awake()
    {
        Main.SaveDataComponentRemoteData = this;
        Main.ClassInitialised(this);
        m_SaveData = new cSaveDataRemoteData();
    }

    #endregion

    #region Public Class Functions

    public cSaveDataRemoteData GetSaveData()
    {
        return (cSaveDataRemoteData)m_SaveData;
    }

    #endregion

    #region Virtual Functions From cSaveDataComponent

    protected override void BeforeSave()
    {

    }

    protected override void BeforeDelete()
    {
        // Deletion clears the in-memory configuration so a later save cannot write the old values
        // back.
        GetSaveData().ResetToDefault();
    }

    public override void AfterLoad()
    {
        GetSaveData().FixSaveData();
    }

    protected override void AfterDelete()
    {

    }

    public override void ObjectToSaveData(object obj)
    {
        m_SaveData = (cSaveDataRemoteData)obj;
    }

    #endregion

    /// <summary>
    /// Fixes the size of a new CDN configuration array; a loaded file can still bring an array of
    /// another length, which the getter and setter bound by Length, not by this value.
    /// </summary>
    private static int m_MaxCDNConfigurations = 10;

    #region Save Data Class

    /// <summary>
    /// Only fields marked SerializeField are written to the save file.
    /// </summary>
    [System.Serializable]
    public class cSaveDataRemoteData : cSaveDataComponent.cSaveData
    {
        [SerializeField]
        string m_AppConfiguration;
        [SerializeField]
        string m_CDNURLConfiguration;
        [SerializeField]
        string [] m_CDNConfigurations = new string[m_MaxCDNConfigurations];

        public cSaveDataRemoteData()
        {
            ResetToDefault();
        }

        /// <summary>
        /// Resets all the configurations to their default values
        /// </summary>
        public void ResetToDefault()
        {
           
            m_AppConfiguration = string.Empty;
            m_CDNURLConfiguration = string.Empty;
            for (int i = 0; i < m_CDNConfigurations.Length; i++)
            {
                m_CDNConfigurations[i] = string.Empty;
            }
        }

        public void FixSaveData()
        {

        }

        #endregion
        


        #region The Setters Getters

        /// <summary>
        /// Gets the app configuration.
        /// </summary>
        /// <returns>The app configuration.</returns>
        public string GetAppConfiguration()
        {
            return m_AppConfiguration;
        }

        /// <summary>
        /// Sets the app configuration and saves the game.
        /// </summary>
        public void SetAppConfiguration(string configuration)
        {
            m_AppConfiguration = configuration;
            // Every setter writes all save components to disk, so setting several values in a row
            // costs one full save each.
            Main.SaveDataManager.SaveGame();
        }

        /// <summary>
        /// Gets the current configuration of the CDN URL.
        /// </summary>
        /// <returns>The CD urlconfiguration.</returns>
        public string GetCDNURLConfiguration()
        {
            return m_CDNURLConfiguration;
        }

        /// <summary>
        /// Sets the CD urlconfiguration.
        /// </summary>
        public void SetCDNURLConfiguration(string configuration)
        {
            m_CDNURLConfiguration = configuration;
            Main.SaveDataManager.SaveGame();
        }

        /// <summary>
        /// Gets the CDN configuration for the given type.
        /// </summary>
        /// <returns>The CDN configuration, or an empty string if the type is out of range.</returns>
        public string GetCDNConfiguration(int type)
        {
            // A negative type is not caught here and would throw; only indices at or past the
            // array length fall back to an empty string.
            if (type < m_CDNConfigurations.Length)
            {
                return m_CDNConfigurations[type];
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets the CD configuration.
        /// </summary>
        public void SetCDNConfiguration(int type, string configuration)
        {
            //Be careful of the type number. If the number is not less than the length of the array, it will not set.
            if (type < m_CDNConfigurations.Length)
            {
                m_CDNConfigurations[type] = configuration;
            }

            Main.SaveDataManager.SaveGame();
        }
        #endregion
    }
}
