// Stand-in for UnityEngine.Screen, Resolution, ScreenOrientation, QualitySettings and SystemInfo (Unity engine, not
// rebuilt): a fixed screen the host can resize; the values are held, nothing is displayed.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5,
        Landscape = 3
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
        public static int sleepTimeout { get; set; } = -2;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static Resolution[] resolutions
        {
            get { return new[] { currentResolution }; }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate)
        {
            SetResolution(w, h, full);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return System.Environment.MachineName; } }
        public static string deviceModel { get { return "Host"; } }
        public static string deviceUniqueIdentifier { get { return "host-" + System.Environment.MachineName; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int processorCount { get { return System.Environment.ProcessorCount; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }
}
