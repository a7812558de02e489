// Plain stand-in of the Unity engine's Screen: a size the host sets.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
        public static bool fullScreen = true;
        public static bool showCursor = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        static Screen()
        {
            width = 1280;
            height = 720;
        }

        public static Resolution currentResolution
        {
            // The refresh rate is always 60 here; Unity reports the display's own rate.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
