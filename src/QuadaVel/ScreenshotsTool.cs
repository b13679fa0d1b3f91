/*
 * Captures PNG screenshots of the running game at each configured size and in each language, with
 * game time frozen throughout. A key combination or a call to Capture starts MainCoroutine.
 * BackupState first snapshots the window, cameras, animators and canvases. For each size, the
 * coroutine then resizes the window through GameViewAccess, lets the optional resolution and
 * language adapters on the same GameObject react, and writes one frame per language through
 * CaptureFrame. Everything is restored afterwards, and mainCoroutine stays set for the whole run
 * so no second run starts; one instance lives across scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace QuadaVel
{
    public class ScreenshotsTool : MonoBehaviour
    {
        /// <summary>
        /// Verbosity threshold: a message prints when its level is at or below the configured one,
        /// so None prints nothing.
        /// </summary>
        private enum LogMode
        {
            None,
            Error,
            Warning,
            All
        }

        private static string className;
        private static string settingsClassName;
        private static ScreenshotsTool instance;

        [SerializeField]
        private ScreenshotsToolSettings settings;
        [SerializeField]
        private LogMode logMode;

        /// <summary>
        /// Non-null exactly while a capture run is in progress; it is cleared at the end of
        /// MainCoroutine.
        /// </summary>
        private Coroutine mainCoroutine;
        private ResolutionAdapter resolutionAdapter;
        private LanguageAdapter languageAdapter;
        private Camera overlayCamera;

        /// <summary>
        /// Incremented once per run and added to file names, so later runs do not overwrite earlier
        /// images.
        /// </summary>
        private int captureCount;
        private Camera[] gameCameras; // All the cameras that the game is using
        /// <summary>
        /// Filled by BackupState and put back after a run: the time scale, the window size, the
        /// screen's native resolution used to fit sizes, and the full-screen flag.
        /// </summary>
        private float gameTimeScale;
        private Resolution windowResolution;
        private UnityEngine.Resolution screenResolution;
        private bool userFullScreen;
        /// <summary>
        /// Each animator's original update mode, keyed by animator and restored after the run.
        /// </summary>
        private Dictionary<Animator, AnimatorUpdateMode> animators;
        /// <summary>
        /// Canvases moved from screen-space overlay onto the overlay camera during a run.
        /// </summary>
        private List<Canvas> overlayCanvases;

        public static ScreenshotsTool Instance
        {
            get
            {
                // Adding the component runs its Awake at once, which assigns instance and
                // className, so the getter returns the new object and the log has its name.
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(ScreenshotsTool).Name, typeof(ScreenshotsTool));
                    Debug.Log(className + " object created as " + go.name);
                }
                return instance;
            }
        }

        private void Awake()
        {
            // A second copy destroys itself, so the first one stays the only instance.
            if (instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                className = typeof(ScreenshotsTool).Name;
                settingsClassName = typeof(ScreenshotsToolSettings).Name;
                if (settings == null)
                {
                    LogMessage("Settings not configured, trying to load from resources", LogMode.All);
                    // With no asset assigned, every settings asset under Resources is searched. If
                    // none is found, a blank in-memory asset is made; if several are found, the
                    // first is taken.
                    ScreenshotsToolSettings[] assets = Resources.LoadAll<ScreenshotsToolSettings>(string.Empty);
                    switch (assets.Length)
                    {
                        case 0:
                            settings = ScriptableObject.CreateInstance<ScreenshotsToolSettings>();
                            settings.Resolutions = new Resolution[0];
                            settings.KeysCombination = new KeyCode[0];
                            settings.Path = string.Empty;
                            LogMessage("No " + settingsClassName + " asset was not found in Resources, using default configuration.", LogMode.Warning);
                            break;
                        case 1:
                            settings = assets[0];
                            break;
                        default:
                            settings = assets[0];
                            LogMessage("Multiple " + settingsClassName + "assets found in Resources, using: " + settings.name, LogMode.Warning);
                            break;
                    }
                }
                else
                {
                    LogMessage("Using " + settings.name + " settings asset", LogMode.All);
                }
                // Empty settings are not errors; each one falls back to a default at the point
                // where it is used.
                if (settings.Resolutions.Length == 0) { LogMessage("Resolutions for capture is empty. The current resolution will be used.", LogMode.Warning); }
                if (settings.KeysCombination.Length == 0) { LogMessage("KeyCombination for capture is empty. The default keys combination will be used (Shift+Space).", LogMode.Warning); }
                if (settings.Path.Length == 0) { LogMessage("Path for capture is empty. The default path will be used (Screenshots subfolder at the root folder).", LogMode.Warning); }

                GameObject go = new GameObject("overlayCamera", new Type[] { typeof(Camera) });
                overlayCamera = go.GetComponent<Camera>();
                // Depth-only clearing lets this camera draw UI over what the game cameras
                // rendered, and its culling mask limits it to the UI layer.
                overlayCamera.clearFlags = CameraClearFlags.Depth;
                overlayCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
                // Inactive until BackupState turns it on, and kept across scene loads like the
                // tool itself.
                go.SetActive(false);
                go.transform.Translate(5000, 0, 0);

                animators = new Dictionary<Animator, AnimatorUpdateMode>();
                overlayCanvases = new List<Canvas>();

                DontDestroyOnLoad(go);
            }
        }

        // Use this for initialization
        private void Start()
        {
            resolutionAdapter = GetComponent<ResolutionAdapter>();
            languageAdapter = GetComponent<LanguageAdapter>();
        }

        // Update is called once per frame
        private void Update()
        {
            // Held keys are ignored while a run is active; if they are still held when the run
            // ends, a new run starts.
            if (mainCoroutine == null && IsKeysCombinationPressed())
            {
                Capture();
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                // P toggles between frozen and normal speed, and any scale other than 1 becomes 1.
                if (Time.timeScale == 1)
                {
                    Time.timeScale = 0;
                }
                else
                {
                    Time.timeScale = 1;
                }
            }
        }

        private bool IsKeysCombinationPressed()
        {
            KeyCode[] keys = settings.KeysCombination;
            // Every key must be held in the same frame; for example, the default Shift+Space needs
            // both keys down.
            if (keys.Length == 0)
            {
                keys = new KeyCode[] { KeyCode.LeftShift, KeyCode.Space };
            }
            foreach (KeyCode key in keys)
            {
                if (!Input.GetKey(key))
                {
                    return false;
                }
            }
            return true;
        }

        public void Capture(Action callback = null)
        {
            // A direct call during a capture is ignored, so only one run holds the saved state.
            if (mainCoroutine != null)
            {
                LogMessage("A capture is already running, this request is ignored.", LogMode.Warning);
                return;
            }
            mainCoroutine = StartCoroutine(MainCoroutine(callback));
        }

        private IEnumerator MainCoroutine(Action callback)
        {
            // State is saved before time is frozen, so gameTimeScale keeps the game's own scale
            // rather than 0.
            BackupState();
            FreezeTime();
            captureCount++;
            Resolution[] resolutions = settings.Resolutions;
            // Mobile builds and empty size lists take a single capture at the current window size
            // with no upscaling.
            if (Application.isMobilePlatform || resolutions.Length == 0)
            {
                yield return StartCoroutine(CaptureCoroutine(windowResolution, 1));
            }
            else
            {
                foreach (Resolution res in resolutions)
                {
                    if (res.Use)
                    {
                        // Sizes under 10 pixels on either side are skipped with a warning.
                        if (res.Width < 10 || res.Height < 10)
                        {
                            LogMessage(res.Name + "'s width or height is less than 10. This resolution is not supported, so it'll be ignored.", LogMode.Warning);
                        }
                        else
                        {
                            // Cameras rendering to textures are switched off across the resize.
                            // The realtime wait still passes while timeScale is 0. The cameras
                            // come back on one frame after the new size applies, and the capture
                            // follows a frame later.
                            ToggleCameras(false);
                            yield return new WaitForSecondsRealtime(0.25f);
                            int superSize = SetResolution(res);
                            yield return null;
                            ToggleCameras(true);
                            yield return null;
                            yield return StartCoroutine(CaptureCoroutine(res, superSize));
                        }
                    }
                }
                // After all sizes, the original window size and mode are restored with the same
                // camera sequence.
                ToggleCameras(false);
                yield return new WaitForSecondsRealtime(0.25f);
                ResetResolution();
                yield return null;
                ToggleCameras(true);
            }
            RestoreTime();
            RestoreAnimators();
            RestoreCanvases();
            // Cleared before the callback, so the callback can start another run.
            mainCoroutine = null;
            if (callback != null) { callback(); }
        }

        private IEnumerator CaptureCoroutine(Resolution res, int superSize)
        {
            if (languageAdapter != null)
            {
                languageAdapter.Backup();
                // Each language gets its own frame: one frame lets the change show, then the
                // capture is taken, then another frame passes before the next switch.
                for (int i = 0; i < languageAdapter.Count; i++)
                {
                    languageAdapter.SetLanguage(i);
                    LogMessage("Language changed to: " + languageAdapter.Current(), LogMode.All);
                    yield return null;
                    CaptureFrame(res, superSize);
                    yield return null;
                }
                LogMessage("Resetting language", LogMode.All);
                languageAdapter.Restore();
            }
            else
            {
                CaptureFrame(res, superSize);
            }
            yield return null;
        }

        /// <summary>
        /// Sets every animator to Normal update mode, so animators on unscaled time also stop while
        /// timeScale is 0. Overlay canvases are routed through overlayCamera. RestoreAnimators and
        /// RestoreCanvases undo both.
        /// </summary>
        private void BackupState()
        {
            windowResolution = GameViewAccess.GetCurrentSize();
            screenResolution = Screen.currentResolution;
            userFullScreen = Screen.fullScreen;

            gameTimeScale = Time.timeScale;
            // The camera list is fixed here, so cameras created later in the run are not toggled.
            gameCameras = FindObjectsOfType<Camera>();

            // Cleared before refilling so that Add never meets a key left over from a previous
            // run.
            animators.Clear();
            Animator[] animatorArray = FindObjectsOfType<Animator>();
            foreach (Animator animator in animatorArray)
            {
                animators.Add(animator, animator.updateMode);
                animator.updateMode = AnimatorUpdateMode.Normal;
            }

            overlayCamera.gameObject.SetActive(true);

            Canvas[] canvases = FindObjectsOfType<Canvas>();
            overlayCanvases.Clear();
            foreach (Canvas canvas in canvases)
            {
                if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    overlayCanvases.Add(canvas);
                    canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    canvas.worldCamera = overlayCamera;
                }
            }
        }

        private void FreezeTime()
        {
            Time.timeScale = 0;
        }

        private void RestoreTime()
        {
            Time.timeScale = gameTimeScale;
        }

        private void ToggleCameras(bool state)
        {
            // Only cameras with a target texture change state; all others keep rendering
            // throughout.
            foreach (Camera cam in gameCameras)
            {
                if (cam.targetTexture == null)
                {
                    continue;
                }
                cam.gameObject.SetActive(state);
            }
        }

        private void RestoreAnimators()
        {
            foreach (KeyValuePair<Animator, AnimatorUpdateMode> animator in animators)
            {
                animator.Key.updateMode = animator.Value;
            }
        }

        private void RestoreCanvases()
        {
            foreach (Canvas canvas in overlayCanvases)
            {
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                canvas.worldCamera = null;
            }
            overlayCamera.gameObject.SetActive(false);
        }

        private int SetResolution(Resolution resolution)
        {
            LogMessage("Setting resolution to: " + resolution.ToString(), LogMode.All);
            // The adapter hears the requested size, while the actual window may be smaller by the
            // factor superSize.
            int superSize = GameViewAccess.SetSize(resolution, screenResolution);
            if (resolutionAdapter != null)
            {
                resolutionAdapter.OnResolutionChanged(resolution);
            }
            return superSize;
        }

        private void ResetResolution()
        {
            LogMessage("Resetting resolution to: " + windowResolution.ToString(), LogMode.All);
            // Restores with the saved full-screen flag and the screen's own refresh rate instead
            // of the default of 60.
            GameViewAccess.SetSize(windowResolution, screenResolution, userFullScreen, screenResolution.refreshRate);
            if (resolutionAdapter != null)
            {
                // The adapter receives a fresh WxH-named entry built from the saved size.
                resolutionAdapter.OnResolutionChanged(new Resolution(windowResolution.Width, windowResolution.Height));
            }
        }

        private void CaptureFrame(Resolution res, int superSize)
        {
            // Without a language adapter the language folder is '.', so files land directly in the
            // size folder.
            string langName = ".";
            if (languageAdapter != null)
            {
                langName = SanitizeForFileName(languageAdapter.Current());
            }
            string parentFolder = string.Empty;
            string path = settings.Path;
            // Mobile always writes to Screenshots under the persistent data path. Desktop players
            // with no path put Screenshots beside the build. Anywhere else, the folder is relative
            // to the working directory.
            if (Application.isMobilePlatform || path.Length == 0)
            {
                path = "Screenshots";
                if (Application.isMobilePlatform)
                {
                    parentFolder = Application.persistentDataPath + "/";
                }
                else if (Application.platform == RuntimePlatform.OSXPlayer)
                {
                    // On macOS, dataPath is the app bundle's Contents folder, so two levels up is
                    // the folder holding the app.
                    parentFolder = Application.dataPath + "/../../";
                }
                else if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    // On Windows, one level up from the data folder is the folder holding the
                    // executable.
                    parentFolder = Application.dataPath + "/../";
                }
            }
            // A name that sanitizing leaves empty falls back to the size text.
            string resName = SanitizeForFileName(res.Name);
            if (resName.Length == 0)
            {
                resName = res.ToString();
            }
            // Example: path Shots, language English and size name Phone give Shots/English/Phone.
            string folder = string.Format("{0}/{1}/{2}", path, langName, resName);
            string fileName;
            try
            {
                Directory.CreateDirectory(parentFolder + folder);
                if (Application.isMobilePlatform)
                {
                    // On mobile the screenshot call itself prefixes the persistent data path, so
                    // only the relative folder is passed.
                    path = folder;
                }
                else
                {
                    path = parentFolder + folder;
                }
                // Example: Shots/English/Phone/1080x1920_3.png for the third run.
                fileName = string.Format("{0}/{1}_{2}.png", path, res.ToString(), captureCount);
                // superSize scales the written image back up to the requested size.
                ScreenCapture.CaptureScreenshot(fileName, superSize);
                LogMessage("Saved image as: " + fileName, LogMode.All);
            }
            catch (Exception e)
            {
                // Any failure, such as a folder that cannot be created, is logged as an error and
                // that frame is skipped.
                LogMessage(e.Message + "\n" + e.StackTrace, LogMode.Error);
                return;
            }
        }

        // UTIL /////////////////////////////////////////////////////////////////////////////////////////////////////
        private void LogMessage(string message, LogMode mode)
        {
            // Example: logMode Warning (2) prints Error and Warning messages but not All (3).
            if ((int)logMode >= (int)mode)
            {
                switch (mode)
                {
                    case LogMode.Error:
                        Debug.LogError(message);
                        break;
                    case LogMode.Warning:
                        Debug.LogWarning(message);
                        break;
                    case LogMode.All:
                        Debug.Log(message);
                        break;
                }
            }
        }

        private string SanitizeForFileName(string str)
        {
            // Each invalid path or file-name character becomes '-', so a/b becomes a-b.
            foreach (char c in Path.GetInvalidPathChars()) str = str.Replace(c, '-');
            foreach (char c in Path.GetInvalidFileNameChars()) str = str.Replace(c, '-');
            return str;
        }
    }
}
