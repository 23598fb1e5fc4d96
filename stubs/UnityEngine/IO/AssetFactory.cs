// Part of the stand-in for UnityEngine.Resources and UnityEngine.AssetBundle (Unity engine): working replacement; turns a named asset (file bytes or nothing) into the Object type asked for.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class AssetFactory
    {
        private static readonly string[] ImageExts = { ".png", ".jpg", ".jpeg", ".bmp", ".tga", ".gif", ".psd", ".hdr", ".pic", ".pnm" };
        private static readonly string[] AudioExts = { ".wav", ".ogg", ".mp3", ".aif", ".aiff", ".m4a" };
        // Unity asset file extensions that are not part of an asset's name.
        private static readonly string[] AssetExts = { ".prefab", ".asset", ".fbx", ".obj", ".mat", ".unity", ".controller", ".anim" };

        private enum Kind { Prefab, Image, Audio, Text, Plain, Any }

        private static bool Has(string[] list, string ext)
        {
            return ext != null && Array.IndexOf(list, ext.ToLowerInvariant()) >= 0;
        }

        private static Kind KindOfFile(string ext)
        {
            if (string.IsNullOrEmpty(ext)) return Kind.Text;
            if (string.Equals(ext, ".prefab", StringComparison.OrdinalIgnoreCase)) return Kind.Prefab;
            if (Has(ImageExts, ext)) return Kind.Image;
            if (Has(AudioExts, ext)) return Kind.Audio;
            return Kind.Text;
        }

        private static Kind KindOfType(Type t)
        {
            if (t == typeof(Object)) return Kind.Any;
            if (IsPrefabType(t)) return Kind.Prefab;
            if (t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(Sprite)) return Kind.Image;
            if (t == typeof(AudioClip)) return Kind.Audio;
            if (t == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(t)) return Kind.Text;
            return Kind.Plain;
        }

        internal static bool IsPrefabType(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t.IsInterface;
        }

        // True when a file with this extension is an asset of type t (used by LoadAll and to pick among same-named files).
        internal static bool Fits(Type t, string ext)
        {
            Kind k = KindOfType(t);
            return k == Kind.Any || k == KindOfFile(ext);
        }

        // The asset's own name: the last path segment without a Unity asset extension (".prefab", ...).
        internal static string AssetName(string path)
        {
            string n = path.Replace('\\', '/').TrimEnd('/');
            int slash = n.LastIndexOf('/');
            if (slash >= 0) n = n.Substring(slash + 1);
            int dot = n.LastIndexOf('.');
            if (dot > 0 && Has(AssetExts, n.Substring(dot))) n = n.Substring(0, dot);
            return n;
        }

        // type: what the caller asked for; ext: extension of the data found (null when there is none);
        // read: gives the data bytes (null when there is none); template: gives the placeholder prefab for that asset.
        internal static Object Load(Type type, string assetName, string ext, Func<byte[]> read, Func<GameObject> template)
        {
            if (type == null) throw new ArgumentNullException("type");
            if (type == typeof(Object))
            {
                if (read == null) return template();
                switch (KindOfFile(ext))
                {
                    case Kind.Prefab: return template();
                    case Kind.Image: type = typeof(Texture2D); break;
                    case Kind.Audio: type = typeof(AudioClip); break;
                    default: type = typeof(TextAsset); break;
                }
            }
            if (IsPrefabType(type)) return FromTemplate(template(), type);
            Kind kind = KindOfType(type);
            if (kind == Kind.Plain) return Plain(type, assetName);
            if (read == null) return null;
            byte[] data = read();
            if (data == null) return null;
            if (type == typeof(TextAsset)) return new TextAsset(assetName, data);
            if (type == typeof(AudioClip)) return AudioClip.FromBytes(assetName, data);
            if (kind == Kind.Image)
            {
                Texture2D tex = new Texture2D(2, 2);
                if (!tex.LoadImage(data)) return null;
                tex.name = assetName;
                if (type != typeof(Sprite)) return tex;
                Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                sprite.name = assetName;
                return sprite;
            }
            // A ScriptableObject: its data is JSON of its fields.
            if (type.IsAbstract) return null;
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            try
            {
                JsonUtility.FromJsonOverwrite(WWW.DecodeText(data), so);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Asset '" + assetName + "' is not JSON data for " + type.Name + ": " + e.Message);
                return null;
            }
            so.name = assetName;
            return so;
        }

        // A prefab gives its root object, or the component asked for on it.
        private static Object FromTemplate(GameObject go, Type type)
        {
            if (go == null || type == typeof(GameObject)) return go;
            Component c = go.GetComponent(type);
            if (c == null && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
                c = go.AddComponent(type);
            return c;
        }

        // Assets that the stand-in has no data for (materials, shaders, meshes...): a blank instance named after the asset.
        private static Object Plain(Type type, string assetName)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object o = null;
            try
            {
                o = (Object)Activator.CreateInstance(type, true);
            }
            catch (Exception)
            {
            }
            if (o == null)
            {
                foreach (ConstructorInfo ctor in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] ps = ctor.GetParameters();
                    object[] args = new object[ps.Length];
                    for (int i = 0; i < ps.Length; i++)
                        args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                    try
                    {
                        o = (Object)ctor.Invoke(args);
                        break;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (o == null) o = (Object)RuntimeHelpers.GetUninitializedObject(type);
            o.name = assetName;
            return o;
        }
    }
}
