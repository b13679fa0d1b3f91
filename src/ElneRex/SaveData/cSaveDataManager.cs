using UnityEngine;
using System;
using System.IO;
using System.Text;
using ElneRex.ZendeNor;
using System.Collections.Generic;

namespace ElneRex.SaveData
{
    /// <summary>
    /// Holds all the cSaveDataComponents on this game object and saves, loads and deletes their files.
    /// If you need to add any save data, add a cSaveDataComponent to the same game object.
    /// </summary>
    public class cSaveDataManager : MonoBehaviour
    {
        public static Action OnGameDataStart = delegate () { };
        public static Action OnGameDataSaved = delegate () { };
        public static Action OnGameDataLoaded = delegate () { };

        cSaveDataComponent[] m_SaveDataComponents;
        bool m_RegistrationComplete;

        /// <summary>
        /// Used in every file name, so changing it makes existing save files unfindable.
        /// </summary>
        public string m_SaveFilePrefix = "ffsvg01";         // allows us to switch games without save file clashes
        public string m_FileExtension = "ffg";              // For burst needs to be ffb, game is ffg, but could be defined on console, i.e. cf3dg
        public bool m_SavePlayerPrefsToo = true;

        /// <summary>
        /// The version counter lives in PlayerPrefs, not in the save files.
        /// </summary>
        const string m_SaveDataVersionKey = "savedata_ver";
        int m_SaveDataVersion;

        StringBuilder m_StringBuilder = new StringBuilder(32);
        #region Unity Functions

        void Awake()
        {                        
            Main.SaveDataManager = this;
            Main.ClassInitialised(this);

            // Set before any serialisation so Mono uses its reflection-based serialiser.
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");


            if (PlayerPrefs.HasKey(m_SaveDataVersionKey))
            {
                m_SaveDataVersion = PlayerPrefs.GetInt(m_SaveDataVersionKey);
            }
            else
            {
                PlayerPrefs.SetInt(m_SaveDataVersionKey, 0);
            }
        }

        void Start()
        {
            RegisterSaveDataComponents();

            // With a duplicate or empty key nothing is loaded and OnGameDataStart never fires.
            if (CheckForDuplicates())
            {
                LoadSaveGame();
                OnGameDataStart();
            }
        }

        /// <summary>
        /// Sets up the structure to hold a cache of all the save data components, that is called when the game is saved or loaded. 
        /// This could be called in awake, but it is done in start to ensure that awake is completed for all scenes before using them
        /// </summary>
        private void RegisterSaveDataComponents()
        {
            if (m_RegistrationComplete) 
                return;

            // Only components on this same game object are found; components on children are not.
            m_SaveDataComponents = GetComponents<cSaveDataComponent>();
            m_RegistrationComplete = true;
        }

        private bool CheckForDuplicates()
        {
            List<string> saveNames = new List<string>();
            int numberOfComponents = m_SaveDataComponents.Length;

            for (int i = 0; i < numberOfComponents; i++)
            {
                if (m_SaveDataComponents[i] == null) // skip this element in the loop, could have just been one missing field in the inspector
                {
                    continue;
                }

                // Reading SaveKey first means an empty key that repeats is reported as a duplicate
                // rather than as missing.
                if (saveNames.Contains(m_SaveDataComponents[i].SaveKey))
                {
                    Debug.LogError("A duplicate save game component with game key " + m_SaveDataComponents[i].SaveKey + " has been found");
                    return false;
                }
                else if (m_SaveDataComponents[i].SaveKey.Length == 0)
                {
                    Debug.LogError("Save Data must have a key set");
                    return false;
                }

                saveNames.Add(m_SaveDataComponents[i].SaveKey);
                
            }
            return true;
        }

        #endregion
        
        #region Private Functions

        private string GetFileName(cSaveDataComponent saveDataComponent)
        {
            // One shared builder, so this is not safe to call from more than one thread at once.
            ExtensionMethods.Clear(m_StringBuilder);
            m_StringBuilder.Append(m_SaveFilePrefix);
            m_StringBuilder.Append("_");
            // Example: prefix "ffsvg01", key "stats" and extension "ffg" give "ffsvg01_stats.ffg".
            m_StringBuilder.Append(saveDataComponent.SaveKey);
            m_StringBuilder.Append(".");
            m_StringBuilder.Append(m_FileExtension);

            return m_StringBuilder.ToString();
        }

        #endregion
        #region Public Class Functions

        /// <summary>
        /// Gets the save data version number
        /// </summary>
        public int GetSaveDataVersion()
        {
            return m_SaveDataVersion;
        }

        public void SetSaveDataVersion(int versionNum, bool commit = false)
        {
            m_SaveDataVersion = versionNum;
            PlayerPrefs.SetInt(m_SaveDataVersionKey, versionNum);

            if (commit)
            {
                PlayerPrefs.Save();
            }
        }


        /// <summary>
        /// Calls the save file for each cSaveDataComponent
        /// </summary>
        public void SaveGame()
        {
            // Saves before Start has registered components are dropped silently.
            if (m_SaveDataComponents == null)
            {
                return;
            }

            int numberOfComponents = m_SaveDataComponents.Length;
            try
            {
                for (int i = 0; i < numberOfComponents; i++)
                {
                    cSaveDataComponent saveDataComponent = m_SaveDataComponents[i];
                    if (saveDataComponent == null) // skip this element in the loop, could have just been one missing field in the inspector
                    {
                        continue;
                    }

                    // When we write the file, we write out to a temp file first
                    string fileName = GetFileName(saveDataComponent);
                    string tempFileName = fileName + ".update";
                    // All temp files are written before any file is replaced, so a failure here
                    // leaves every previous save intact.
                    saveDataComponent.SaveFile(tempFileName);
                }

                // Once everything has been written we replace the original files
                // we hold off doing this until all save files are written so if one fails, the previous files are kept
                for (int i = 0; i < numberOfComponents; i++)
                {
                    cSaveDataComponent saveDataComponent = m_SaveDataComponents[i];
                    if (saveDataComponent == null) // skip this element in the loop, could have just been one missing field in the inspector
                    {
                        continue;
                    }

                    // Replace the save file with the update file
                    string fileName = GetFileName(saveDataComponent);
                    string tempFileName = fileName + ".update";
                    // A failure partway through this loop can leave some files new and some old.
                    saveDataComponent.ReplaceFile(fileName, tempFileName);
                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
            }

            // The version still goes up after a caught IO failure.
            SetSaveDataVersion(m_SaveDataVersion + 1);

            if (m_SavePlayerPrefsToo)
            {
                PlayerPrefs.Save();
            }

            OnGameDataSaved();
        }

        /// <summary>
        /// Deletes the save file for each cSaveDataComponent
        /// </summary>
        public void DeleteSave()
        {
            if (m_SaveDataComponents == null)
            {
                return;
            }

            int numberOfComponents = m_SaveDataComponents.Length;

            for (int i = 0; i < numberOfComponents; i++)
            {
                if (m_SaveDataComponents[i] == null) // skip this element in the loop, could have just been one missing field in the inspector
                {
                    continue;
                }

                string fileName = GetFileName(m_SaveDataComponents[i]);
                m_SaveDataComponents[i].DeleteFile(fileName);
            }
        }

        /// <summary>
        /// Saves the game. Specify the save key for a cSaveDataComponent you want to save. (usually not needed except for debugging)
        /// </summary>
        /// <param name="key">Key.</param>
        public void SaveGame(string key)
        {
            if (m_SaveDataComponents == null)
            {
                return;
            }

            int numberOfComponents = m_SaveDataComponents.Length;
            for (int i = 0; i < numberOfComponents; i++)
            {
                if (m_SaveDataComponents[i] == null) // skip this element in the loop, could have just been one missing field in the inspector
                {
                    continue;
                }

                if (string.Compare(m_SaveDataComponents[i].SaveKey, key) == 0)
                {
                    SaveGame(m_SaveDataComponents[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Save a specified cSaveDataComponent. This is here just in case
        /// </summary>
        /// <param name="saveDataComponent">Save data component.</param>
        public void SaveGame(cSaveDataComponent saveDataComponent)
        {
            string fileName = GetFileName(saveDataComponent);
            string tempFileName = fileName + ".update";

            try
            {
                saveDataComponent.SaveFile(tempFileName);
                // Replaces the save file with the update file
                saveDataComponent.ReplaceFile(fileName, tempFileName);                      
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
            }
        }


        /// <summary>
        /// Load all save data components
        /// </summary>
        public void LoadSaveGame()
        {
            // Throws if called before registration, and unlike the other loops it does not skip
            // null entries.
            foreach (cSaveDataComponent comp in m_SaveDataComponents)
                LoadSaveGame(comp);

            OnGameDataLoaded();
        }

        /// <summary>
        /// Loads a specified save data component. <see cref="LoadSaveGame()"/> or  <see cref="LoadSaveGame(cSaveDataComponent)"/>
        /// </summary>
        /// <param name="key">Key.</param>
        public void LoadSaveGame(string key)
        {
            int numberOfComponents = m_SaveDataComponents.Length;
            for (int i = 0; i < numberOfComponents; i++)
            {
                if (m_SaveDataComponents[i] == null) // skip this element in the loop, could have just been one missing field in the inspector
                {
                    continue;
                }

                if (string.Compare(m_SaveDataComponents[i].SaveKey, key) == 0)
                {
                    LoadSaveGame(m_SaveDataComponents[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Load an individual cSaveDataComponent. This is here just in case
        /// </summary>
        /// <param name="saveDataComponent">Save data component.</param>
        public void LoadSaveGame(cSaveDataComponent saveDataComponent)
        {
            string fileName = GetFileName(saveDataComponent);
            string dataPath;
            // If the file is found
            if (TryGetDataPathForExistingFile(fileName, out dataPath))
            {
                // Set the data path and file name in the assocatied save data component
                saveDataComponent.LoadFile(dataPath, fileName);              
            }

            // Runs even when no file exists, so defaults still pass through AfterLoad.
            saveDataComponent.AfterLoad();
        }
        public static bool TryGetDataPathForExistingFile(string fileName, out string dataPath)
        {
            dataPath = FatApp.ReliablePersistentDataPath;
            if (File.Exists(dataPath + "/" + fileName))
            {
                return true;
            }

            dataPath = FatApp.LegacyPersistentDataPath;
            if (!string.IsNullOrEmpty(dataPath) && File.Exists(dataPath + "/" + fileName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the save data component with the given key
        /// </summary>
        /// <returns>The save data component.</returns>
        /// <param name="key">Key.</param>
        public cSaveDataComponent GetSaveDataComponent(string key)
        {
            int numberOfComponents = m_SaveDataComponents.Length;
            for (int i = 0; i < numberOfComponents; i++)
            {
                if (m_SaveDataComponents[i] == null) // skip this element in the loop, could have just been one missing field in the inspector
                {
                    continue;
                }

                if (String.Compare(m_SaveDataComponents[i].SaveKey, key) == 0)
                {
                    return m_SaveDataComponents[i];
                }
            }
            return null;
        }

        #endregion
    }
}
