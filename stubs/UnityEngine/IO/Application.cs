// Stand-in for UnityEngine.Application and RuntimePlatform (Unity engine): working replacement (folder paths, frame rate, quit, open URL, the platform it runs on).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>The player platforms; Unity's numbers.</summary>
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

    public static class Application
    {
        // Folder that holds Assembly-CSharp.csproj (the repository root); null when none is found.
        private static string repoRoot;
        private static bool rootSearched;

        public static int targetFrameRate { get; set; } = -1;

        // The standalone player of the machine it runs on.
        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        // StreamingAssets/ at the repository root, or UNITY_STREAMING_ASSETS.
        public static string streamingAssetsPath
        {
            get { return FromEnv("UNITY_STREAMING_ASSETS") ?? Combine(Root, "StreamingAssets"); }
        }

        // The repository root, or UNITY_DATA_PATH.
        public static string dataPath
        {
            get { return FromEnv("UNITY_DATA_PATH") ?? Root; }
        }

        // <root>/.userdata/cache, or UNITY_TEMP_CACHE; created on first use.
        public static string temporaryCachePath
        {
            get { return Ensure(FromEnv("UNITY_TEMP_CACHE") ?? Combine(Root, ".userdata/cache")); }
        }

        // <root>/.userdata/persistent, or UNITY_PERSISTENT_DATA; created on first use (PlayerPrefs lives here).
        public static string persistentDataPath
        {
            get { return Ensure(FromEnv("UNITY_PERSISTENT_DATA") ?? Combine(Root, ".userdata/persistent")); }
        }

        // Resources/ at the repository root, or UNITY_RESOURCES (read by Resources.Load).
        internal static string resourcesPath
        {
            get { return FromEnv("UNITY_RESOURCES") ?? Combine(Root, "Resources"); }
        }

        // Asks the host to stop after the current frame.
        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            Host.QuitRequested = true;
        }

        // Nothing is opened: the request is printed.
        public static void OpenURL(string url)
        {
            Console.WriteLine("[Application] OpenURL " + url);
        }

        private static string Root
        {
            get
            {
                if (!rootSearched)
                {
                    repoRoot = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory);
                    rootSearched = true;
                }
                return repoRoot ?? Norm(Directory.GetCurrentDirectory());
            }
        }

        private static string FindRoot(string start)
        {
            if (string.IsNullOrEmpty(start)) return null;
            DirectoryInfo dir = new DirectoryInfo(start);
            while (dir != null)
            {
                if (File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj"))) return Norm(dir.FullName);
                dir = dir.Parent;
            }
            return null;
        }

        private static string FromEnv(string name)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? null : Norm(Path.GetFullPath(v));
        }

        private static string Combine(string a, string b)
        {
            return Norm(Path.Combine(a, b));
        }

        // Unity reports paths with forward slashes and no trailing separator.
        private static string Norm(string p)
        {
            p = p.Replace('\\', '/');
            while (p.Length > 1 && p.EndsWith("/")) p = p.Substring(0, p.Length - 1);
            return p;
        }

        private static string Ensure(string dir)
        {
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
