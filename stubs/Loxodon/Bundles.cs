// Stand-in for Loxodon.Framework.Bundles (asset bundle manager of the Loxodon framework): working replacement; manifest JSON, bundles loaded through UnityEngine.AssetBundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Loxodon.Framework.Asynchronous;
using Loxodon.Log;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Loxodon.Framework.Bundles
{
    /// <summary>
    /// One bundle of a manifest. Public fields, so the same JSON reads through JsonUtility too:
    /// {"Name":"..","FileSize":0,"Filename":"..","Published":true,"Assets":["path/Asset"],"Dependencies":["other bundle"]}
    /// </summary>
    [Serializable]
    public class BundleInfo
    {
        /// <summary>Bundle name (key in the manifest).</summary>
        public string Name = "";
        /// <summary>Size of the bundle file in bytes.</summary>
        public long FileSize;
        /// <summary>File name of the bundle, relative to the bundle folder (empty: the Name).</summary>
        public string Filename = "";
        /// <summary>Only published bundles are mapped by path parsers.</summary>
        public bool Published = true;
        /// <summary>Asset paths held by the bundle.</summary>
        public string[] Assets = new string[0];
        /// <summary>Names of bundles that must be loaded first.</summary>
        public string[] Dependencies = new string[0];
    }

    /// <summary>
    /// The bundle list. JSON shape: {"defaultVariant":"","version":"","bundleInfos":[BundleInfo...]}.
    /// bundles maps Name to BundleInfo (first one wins) and is rebuilt by Parse and the constructor.
    /// </summary>
    [Serializable]
    public class BundleManifest
    {
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public string defaultVariant = "";
        public string version = "";
        public BundleInfo[] bundleInfos = new BundleInfo[0];

        [NonSerialized, JsonIgnore]
        public Dictionary<string, BundleInfo> bundles = new Dictionary<string, BundleInfo>();

        public BundleManifest() { }

        public BundleManifest(BundleInfo[] bundleInfos, string version, string defaultVariant = "")
        {
            this.bundleInfos = bundleInfos ?? new BundleInfo[0];
            this.version = version ?? "";
            this.defaultVariant = defaultVariant ?? "";
            Index();
        }

        /// <summary>Every bundle, in file order.</summary>
        public BundleInfo[] GetAll()
        {
            return bundleInfos;
        }

        /// <summary>The bundle of that name, or null.</summary>
        public BundleInfo GetBundleInfo(string bundleName)
        {
            BundleInfo info;
            return bundleName != null && bundles.TryGetValue(bundleName, out info) ? info : null;
        }

        /// <summary>Reads a manifest from JSON; throws on malformed JSON.</summary>
        public static BundleManifest Parse(string json)
        {
            BundleManifest manifest = JsonSerializer.Deserialize<BundleManifest>(json, jsonOptions) ?? new BundleManifest();
            if (manifest.bundleInfos == null) manifest.bundleInfos = new BundleInfo[0];
            foreach (BundleInfo info in manifest.bundleInfos)
            {
                if (info.Assets == null) info.Assets = new string[0];
                if (info.Dependencies == null) info.Dependencies = new string[0];
            }
            manifest.Index();
            return manifest;
        }

        private void Index()
        {
            bundles = new Dictionary<string, BundleInfo>();
            foreach (BundleInfo info in bundleInfos)
            {
                if (info != null && info.Name != null && !bundles.ContainsKey(info.Name))
                    bundles.Add(info.Name, info);
            }
        }
    }

    /// <summary>Which bundle holds an asset, and the asset's name in it.</summary>
    public class AssetPathInfo
    {
        public AssetPathInfo(string bundleName, string assetName)
        {
            BundleName = bundleName;
            AssetName = assetName;
        }

        public string BundleName { get; private set; }
        public string AssetName { get; private set; }
    }

    /// <summary>Maps an asset path to its bundle; null when unknown.</summary>
    public interface IPathInfoParser
    {
        AssetPathInfo Parse(string path);
    }

    /// <summary>
    /// A loaded bundle. Every LoadBundle result holds one reference; Dispose gives it back, and
    /// the bundle is unloaded (loaded objects stay) when no reference is left.
    /// </summary>
    public interface IBundle : IDisposable
    {
        /// <summary>The asset of that name or path (null when missing).</summary>
        T LoadAsset<T>(string name) where T : UnityEngine.Object;
        /// <summary>Every asset of type T in the bundle.</summary>
        T[] LoadAllAssets<T>() where T : UnityEngine.Object;
    }

    /// <summary>Loads and keeps bundles.</summary>
    public interface IBundleManager
    {
        /// <summary>Loads the bundle (and its dependencies first) and takes one reference.</summary>
        IProgressResult<float, IBundle> LoadBundle(string bundleName, int priority = 0);
    }

    /// <summary>
    /// Bundle manager over a folder: the file of a bundle is &lt;baseDirectory&gt;/&lt;BundleInfo.Filename&gt;
    /// (the Name when Filename is empty), opened with AssetBundle.LoadFromFile. Loading finishes
    /// within the call (the result is already done). Names match exactly, else ignoring case.
    /// </summary>
    public class BundleManager : IBundleManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(BundleManager));
        private readonly Dictionary<string, LoadedBundle> loaded = new Dictionary<string, LoadedBundle>(StringComparer.OrdinalIgnoreCase);

        public BundleManager(BundleManifest manifest, string baseDirectory)
        {
            Manifest = manifest;
            BaseDirectory = baseDirectory;
        }

        /// <summary>The manifest bundles are looked up in (may be replaced or merged).</summary>
        public BundleManifest Manifest { get; set; }

        /// <summary>Folder of the bundle files.</summary>
        public string BaseDirectory { get; set; }

        public IProgressResult<float, IBundle> LoadBundle(string bundleName, int priority = 0)
        {
            ProgressResult<float, IBundle> result = new ProgressResult<float, IBundle>();
            try
            {
                LoadedBundle bundle = Acquire(bundleName, new HashSet<string>(StringComparer.OrdinalIgnoreCase));
                result.UpdateProgress(1f);
                result.SetResult(bundle);
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                result.SetException(e);
            }
            return result;
        }

        public void UnloadAll()
        {
            foreach (LoadedBundle bundle in new List<LoadedBundle>(loaded.Values))
                bundle.Release(true);
        }

        private LoadedBundle Acquire(string bundleName, HashSet<string> path)
        {
            LoadedBundle bundle;
            if (loaded.TryGetValue(bundleName, out bundle))
            {
                bundle.refCount++;
                return bundle;
            }
            BundleInfo info = Find(bundleName);
            if (info == null) throw new Exception(string.Format("Not found the bundle '{0}' in the manifest.", bundleName));
            if (!path.Add(info.Name)) throw new Exception(string.Format("Circular dependency at the bundle '{0}'.", info.Name));

            List<LoadedBundle> deps = new List<LoadedBundle>();
            try
            {
                foreach (string dep in info.Dependencies ?? new string[0])
                    deps.Add(Acquire(dep, path));
                string file = Path.Combine(BaseDirectory ?? "", string.IsNullOrEmpty(info.Filename) ? info.Name : info.Filename);
                AssetBundle assetBundle = File.Exists(file) ? AssetBundle.LoadFromFile(file) : null;
                if (assetBundle == null) throw new Exception(string.Format("Failed to load the bundle '{0}' from '{1}'.", info.Name, file));
                bundle = new LoadedBundle(this, info.Name, assetBundle, deps);
                loaded[info.Name] = bundle;
                return bundle;
            }
            catch
            {
                foreach (LoadedBundle dep in deps) dep.Release(false);
                throw;
            }
            finally
            {
                path.Remove(info.Name);
            }
        }

        private BundleInfo Find(string bundleName)
        {
            if (Manifest == null || bundleName == null) return null;
            BundleInfo info = Manifest.GetBundleInfo(bundleName);
            if (info != null) return info;
            foreach (BundleInfo candidate in Manifest.GetAll())
            {
                if (candidate != null && string.Equals(candidate.Name, bundleName, StringComparison.OrdinalIgnoreCase))
                    return candidate;
            }
            return null;
        }

        /// <summary>A bundle held by the manager, with its reference count.</summary>
        private class LoadedBundle : IBundle
        {
            private readonly BundleManager manager;
            private readonly List<LoadedBundle> dependencies;
            private AssetBundle assetBundle;
            internal int refCount = 1;

            internal LoadedBundle(BundleManager manager, string name, AssetBundle assetBundle, List<LoadedBundle> dependencies)
            {
                this.manager = manager;
                this.assetBundle = assetBundle;
                this.dependencies = dependencies;
                Name = name;
            }

            public string Name { get; private set; }

            public T LoadAsset<T>(string name) where T : UnityEngine.Object
            {
                return assetBundle == null ? null : assetBundle.LoadAsset<T>(name);
            }

            public T[] LoadAllAssets<T>() where T : UnityEngine.Object
            {
                return assetBundle == null ? new T[0] : assetBundle.LoadAllAssets<T>();
            }

            public void Dispose()
            {
                Release(false);
            }

            /// <summary>Gives back one reference (or all, with force); unloads at zero.</summary>
            internal void Release(bool force)
            {
                if (assetBundle == null) return;
                refCount = force ? 0 : refCount - 1;
                if (refCount > 0) return;
                assetBundle.Unload(false);
                assetBundle = null;
                manager.loaded.Remove(Name);
                foreach (LoadedBundle dep in dependencies) dep.Release(false);
            }
        }
    }

    /// <summary>Stages of a scene load.</summary>
    public enum LoadState
    {
        None,
        AssetBundleLoaded,
        SceneActivationReady
    }

    /// <summary>The producer side of a scene load, with its state and settings.</summary>
    public interface ISceneLoadingPromise<T> : IPromise<T>, IProgressResult<float, T>
    {
        float Progress { get; set; }
        LoadState State { get; set; }
        /// <summary>When false the loaded scene waits before it activates.</summary>
        bool AllowSceneActivation { get; set; }
        int Priority { get; set; }
    }

    /// <summary>A scene load result; activation is allowed by default.</summary>
    internal class SceneLoadingResult<T> : ProgressResult<float, T>, ISceneLoadingPromise<T>
    {
        public LoadState State { get; set; }
        public bool AllowSceneActivation { get; set; } = true;
        public int Priority { get; set; }
    }

    /// <summary>
    /// Base of bundle-backed resources: maps paths to bundles with the path parser and loads
    /// through the bundle manager. Scene loading is left to the subclass (DoLoadSceneAsync, run as
    /// a coroutine on a hidden object; an exception in it fails the promise). No asset cache is
    /// kept, so useWeakCache changes nothing.
    /// </summary>
    public abstract class AbstractResources
    {
        /// <summary>Short wait used between progress checks.</summary>
        protected static readonly WaitForSeconds waitForSeconds = new WaitForSeconds(0.02f);

        protected readonly IPathInfoParser pathInfoParser;
        protected readonly IBundleManager bundleManager;

        protected AbstractResources(IPathInfoParser pathInfoParser, IBundleManager manager, bool useWeakCache)
        {
            this.pathInfoParser = pathInfoParser;
            this.bundleManager = manager;
        }

        /// <summary>Loads a bundle (one reference, given back by disposing the result).</summary>
        public virtual IProgressResult<float, IBundle> LoadBundle(string bundleName, int priority)
        {
            return bundleManager.LoadBundle(bundleName, priority);
        }

        /// <summary>Starts loading a scene through DoLoadSceneAsync; the returned promise reports it.</summary>
        public virtual ISceneLoadingPromise<Scene> LoadSceneAsync(string path, LoadSceneMode mode = LoadSceneMode.Single)
        {
            SceneLoadingResult<Scene> promise = new SceneLoadingResult<Scene>();
            AsyncExecutor.Run(DoLoadSceneAsync(promise, path, mode), promise);
            return promise;
        }

        protected abstract IEnumerator DoLoadSceneAsync(ISceneLoadingPromise<Scene> promise, string path, LoadSceneMode mode = LoadSceneMode.Single);
    }
}
