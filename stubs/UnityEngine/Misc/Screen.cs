// Stand-in for UnityEngine.Screen and UnityEngine.Resolution (Unity engine): working screen-size state that the host sets.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    /// <summary>
    /// Window size (default 1920x1080, set by the host with SetSize or by the game with SetResolution)
    /// and a fixed list of display modes whose last, largest entry is the 1920x1080 display.
    /// </summary>
    public static class Screen
    {
        private static int w = 1920;
        private static int h = 1080;

        private static readonly int[,] Modes =
        {
            { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }
        };

        /// <summary>Host entry: sets the window size in pixels.</summary>
        public static void SetSize(int width, int height) { w = width; h = height; }

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static bool fullScreen { get; set; }

        public static Resolution[] resolutions
        {
            get
            {
                Resolution[] list = new Resolution[Modes.GetLength(0)];
                for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = Modes[i, 0], height = Modes[i, 1], refreshRate = 60 };
                return list;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
            fullScreen = fullscreen;
        }
    }
}
