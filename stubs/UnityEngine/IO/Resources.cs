// Stand-in for UnityEngine.Resources (Unity engine): working replacement; prefabs load as placeholders (a .prefab text file names the project components on them and their fields' objects), data assets from the files in Application's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // One placeholder prefab per resource path, as Unity keeps one loaded prefab.
        private static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) throw new ArgumentNullException("path");
            string clean = Clean(path);
            string file = null;
            List<string> files = FindFiles(clean);
            foreach (string f in files)
            {
                if (AssetFactory.Fits(systemTypeInstance, Path.GetExtension(f)))
                {
                    file = f;
                    break;
                }
            }
            if (file == null && files.Count > 0) file = files[0];
            return LoadFile(clean, file, systemTypeInstance);
        }

        // Every asset of type T in the folder (subfolders included).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            string dir = FindDir(Clean(path));
            if (dir == null) return result.ToArray();
            List<string> all = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
            all.Sort(StringComparer.Ordinal);
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            string root = Path.GetFullPath(Application.resourcesPath);
            foreach (string f in all)
            {
                string ext = Path.GetExtension(f);
                if (string.Equals(ext, ".meta", StringComparison.OrdinalIgnoreCase) || !AssetFactory.Fits(typeof(T), ext)) continue;
                string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                rel = rel.Substring(0, rel.Length - ext.Length);
                if (!seen.Add(rel)) continue;
                T asset = LoadFile(rel, f, typeof(T)) as T;
                if (asset != null) result.Add(asset);
            }
            return result.ToArray();
        }

        // Nothing is held beyond the placeholder prefabs: the operation is complete at once.
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            // The operation is returned already finished, while Unity completes it over later
            // frames.
            op.done = true;
            op.progressValue = 1f;
            return op;
        }

        private static Object LoadFile(string path, string file, Type type)
        {
            string name = AssetFactory.AssetName(path);
            Func<byte[]> read = null;
            if (file != null) read = () => File.ReadAllBytes(file);
            return AssetFactory.Load(type, name, file == null ? null : Path.GetExtension(file), read, () => Template(path, name, file));
        }

        private static GameObject Template(string path, string name, string file)
        {
            string key = path.ToLowerInvariant();
            GameObject go;
            if (templates.TryGetValue(key, out go) && go != null) return go;
            bool layout = file != null && string.Equals(Path.GetExtension(file), ".prefab", StringComparison.OrdinalIgnoreCase);
            go = layout ? PlaceholderFactory.Create(name, File.ReadAllText(file)) : PlaceholderFactory.Create(name);
            templates[key] = go;
            return go;
        }

        private static string Clean(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        // Files <Resources>/<path>.<any extension> (names compared without case), sorted by name.
        private static List<string> FindFiles(string path)
        {
            List<string> result = new List<string>();
            int slash = path.LastIndexOf('/');
            string dir = FindDir(slash < 0 ? "" : path.Substring(0, slash));
            if (dir == null) return result;
            string last = path.Substring(slash + 1);
            foreach (string f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(f), last, StringComparison.OrdinalIgnoreCase))
                    result.Add(f);
            }
            result.Sort(StringComparer.Ordinal);
            return result;
        }

        // The folder <Resources>/<relative>, each segment matched without case; null when absent.
        private static string FindDir(string relative)
        {
            string dir = Application.resourcesPath;
            if (!Directory.Exists(dir)) return null;
            if (relative.Length == 0) return dir;
            foreach (string part in relative.Split('/'))
            {
                if (part.Length == 0) continue;
                string exact = Path.Combine(dir, part);
                if (Directory.Exists(exact))
                {
                    dir = exact;
                    continue;
                }
                string found = null;
                foreach (string d in Directory.GetDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
                    {
                        found = d;
                        break;
                    }
                }
                if (found == null) return null;
                dir = found;
            }
            return dir;
        }
    }
}
