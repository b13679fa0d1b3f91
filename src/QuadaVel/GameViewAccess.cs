/*
 * Sets and reads the game window size, dividing a requested size by a whole factor until it fits
 * the screen so that a capture can scale it back up.
 */
using UnityEngine;

namespace QuadaVel
{
    public static class GameViewAccess
    {
        public static int SetSize(Resolution resolution, UnityEngine.Resolution screenResolution, bool fullScreen = false, int refreshRate = 60)
        {
            int superSize = 1;
            // Example: 2560x1440 on a 1920x1080 screen gives superSize 2, a 1280x720 window
            // captured at 2560x1440.
            while ((resolution.Width / superSize) > screenResolution.width || (resolution.Height / superSize) > screenResolution.height)
            {
                superSize++;
            }
            Screen.SetResolution(resolution.Width / superSize, resolution.Height / superSize, fullScreen, refreshRate);
            return superSize;
        }

        public static Resolution GetCurrentSize()
        {
            return new Resolution(Screen.width, Screen.height);
        }
    }
}
