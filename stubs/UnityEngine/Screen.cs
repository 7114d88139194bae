// Stand-in for UnityEngine.Screen, Resolution, ScreenOrientation, QualitySettings and SystemInfo (Unity engine, not
// rebuilt): a fixed screen the host can resize; the values are held, nothing is displayed.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1136;
        public static int height { get; private set; } = 640;
        public static float dpi { get; set; } = 326f;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        /// <summary>
        /// The preferred refresh rate is ignored in this stub, and currentResolution always reports
        /// 60 Hz, unlike Unity, which asks the display for that rate.
        /// </summary>
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate)
        {
            SetResolution(w, h, full);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return System.Environment.MachineName; } }
    }
}
