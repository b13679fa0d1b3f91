/*
 * Asset holding the capture sizes, the held-key combination and the output folder; empty values
 * fall back to defaults.
 */
using UnityEngine;

namespace QuadaVel
{
    [CreateAssetMenu(menuName = "STools/ScreenshotsToolSettings", fileName = "ScreenshotsToolSettings", order = 1)]
    public class ScreenshotsToolSettings : ScriptableObject
    {
        public Resolution[] Resolutions;
        public KeyCode[] KeysCombination;
        public string Path;
    }
}
