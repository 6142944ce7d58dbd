/*
 * Resizes the window to three quarters of the current display resolution, with 30 as the preferred
 * refresh rate, and stores the new size and its diagonal ratio to a 720×1280 reference.
 */
using UnityEngine;
using DG.Tweening;

namespace ELMEREX
{
    public class ResolutionMgr
    {
        public static int ScreenWidth = 0;

        public static int ScreenHeight = 0;

        public static float SizeRatio = 1.0f;

        public static void SetResolution()
        {
            int width = Screen.currentResolution.width;
            int height = Screen.currentResolution.height;

            Screen.SetResolution(width * 3 / 4, height * 3 / 4, false, 30);

            ScreenWidth = width * 3 / 4;

            ScreenHeight = height * 3 / 4;

            // Example: 1920×1080 becomes 1440×810, and 1652/1469 gives a ratio of about 1.125.
            SizeRatio = Vector3.Distance(Vector3.zero, new Vector3(ScreenWidth, ScreenHeight, 0)) / Vector3.Distance(Vector3.zero, new Vector3(720, 1280, 0));
        }
    }
}
