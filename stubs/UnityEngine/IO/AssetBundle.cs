// Stand-in for UnityEngine.AssetBundle (Unity engine): working replacement; a bundle is a zip whose entries are the assets (prefabs load as placeholders; a .prefab entry's text is its layout, as in Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Ionic.Zip;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private class Entry
        {
            public string Path;      // as stored in the zip, '/' separated
            public byte[] Data;
        }

        // Bundles loaded and not unloaded yet.
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        private readonly List<Entry> entries = new List<Entry>();
        private readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        private string source;   // identity for the "already loaded" check

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (path == null || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            string full = Path.GetFullPath(path);
            return Open(File.ReadAllBytes(full), "file:" + full, Path.GetFileName(full));
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null) throw new ArgumentNullException("binary");
            return Open(binary, "memory:" + Convert.ToHexString(SHA256.HashData(binary)), "");
        }

        // Unity's "unload everything" (for a host or test that starts over).
        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in loaded.ToArray()) b.Unload(unloadAllObjects);
        }

        private static AssetBundle Open(byte[] data, string source, string bundleName)
        {
            foreach (AssetBundle b in loaded)
            {
                if (b != null && b.source == source)
                {
                    Debug.LogError("The AssetBundle '" + (bundleName.Length > 0 ? bundleName : "Memory") + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            }
            AssetBundle bundle = new AssetBundle();
            bundle.source = source;
            bundle.name = bundleName;
            try
            {
                using (MemoryStream ms = new MemoryStream(data))
                using (ZipFile zip = ZipFile.Read(ms))
                {
                    foreach (ZipEntry e in zip)
                    {
                        if (e.IsDirectory) continue;
                        using (MemoryStream outStream = new MemoryStream())
                        {
                            e.Extract(outStream);
                            bundle.entries.Add(new Entry { Path = e.FileName.Replace('\\', '/'), Data = outStream.ToArray() });
                        }
                    }
                }
            }
            catch (Exception)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle '" + (bundleName.Length > 0 ? bundleName : "Memory") + "'.");
                return null;
            }
            loaded.RemoveAll(b => b == null);
            loaded.Add(bundle);
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new ArgumentNullException("name");
            Entry e = Find(name, type);
            return LoadEntry(name, e, type);
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Entry e in entries)
            {
                if (!AssetFactory.Fits(typeof(T), Path.GetExtension(e.Path))) continue;
                T asset = LoadEntry(e.Path, e, typeof(T)) as T;
                if (asset != null) result.Add(asset);
            }
            return result.ToArray();
        }

        // Entry paths in lower case, as Unity lists asset names.
        public string[] GetAllAssetNames()
        {
            string[] names = new string[entries.Count];
            for (int i = 0; i < names.Length; i++) names[i] = entries[i].Path.ToLowerInvariant();
            return names;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // In this stub the entries are kept, so LoadAsset still works after Unload, whereas
            // Unity destroys the unloaded bundle. The unloadAllLoadedObjects argument is ignored,
            // so assets already handed out stay alive; Unity destroys them when the argument is
            // true.
            loaded.Remove(this);
            templates.Clear();
        }

        private Object LoadEntry(string askedName, Entry e, Type type)
        {
            string assetName = AssetFactory.AssetName(askedName);
            Func<byte[]> read = null;
            if (e != null) read = () => e.Data;
            return AssetFactory.Load(type, assetName, e == null ? null : Path.GetExtension(e.Path), read, () => Template(askedName, assetName, e));
        }

        private GameObject Template(string askedName, string assetName, Entry e)
        {
            string key = askedName.Replace('\\', '/').ToLowerInvariant();
            GameObject go;
            if (templates.TryGetValue(key, out go) && go != null) return go;
            bool layout = e != null && string.Equals(Path.GetExtension(e.Path), ".prefab", StringComparison.OrdinalIgnoreCase);
            go = layout ? PlaceholderFactory.Create(assetName, WWW.DecodeText(e.Data)) : PlaceholderFactory.Create(assetName);
            templates[key] = go;
            return go;
        }

        // Match without case: the whole entry path, the path without extension, the file name, the file name without
        // extension, then the asked name's last segment without extension. Among equals, an entry that fits the type wins.
        private Entry Find(string name, Type type)
        {
            string n = name.Replace('\\', '/').Trim('/').ToLowerInvariant();
            string nShort = AssetFactory.AssetName(n);
            for (int rule = 0; rule < 5; rule++)
            {
                Entry any = null;
                foreach (Entry e in entries)
                {
                    string p = e.Path.ToLowerInvariant();
                    string file = Path.GetFileName(p);
                    string key;
                    switch (rule)
                    {
                        case 0: key = p; break;
                        case 1: key = StripExt(p); break;
                        case 2: key = file; break;
                        case 3: key = StripExt(file); break;
                        default: key = StripExt(file); break;
                    }
                    if (key != (rule == 4 ? nShort : n)) continue;
                    if (AssetFactory.Fits(type, Path.GetExtension(p))) return e;
                    if (any == null) any = e;
                }
                if (any != null) return any;
            }
            return null;
        }

        private static string StripExt(string p)
        {
            int dot = p.LastIndexOf('.');
            int slash = p.LastIndexOf('/');
            return dot > slash + 1 ? p.Substring(0, dot) : p;
        }
    }
}
