// Stand-in for UnityEngine.SceneManagement and UnityEngine.AsyncOperation (Unity engine): working replacement; scenes are not built here, so a load only clears the objects not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool done;
        internal Action complete;

        public bool isDone { get { return done; } }
        public float progress { get { return progressValue; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        // Finishes the operation on the next frame; while activation is held back it stays at 0.9.
        internal void Advance()
        {
            if (!allowSceneActivation)
            {
                progressValue = 0.9f;
                return;
            }
            if (complete != null) complete();
            progressValue = 1f;
            done = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name) { sceneName = name; }

        public bool IsValid() { return sceneName != null; }
    }

    public static class SceneManager
    {
        const string StartSceneName = "Main";

        static string activeScene = StartSceneName;
        static readonly List<string> loadedScenes = new List<string> { StartSceneName };
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Any scene name is accepted and the operation always completes, whereas Unity logs an
            // error and returns null for a scene that is not in the build.
            var op = new AsyncOperation();
            op.complete = () => Load(sceneName, mode);
            operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            // Unloading here only drops the name from the loaded list and destroys no object,
            // whereas Unity destroys the objects of the scene it unloads.
            op.complete = () => loadedScenes.Remove(sceneName);
            operations.Add(op);
            return op;
        }

        public static Scene GetSceneByName(string name)
        {
            return loadedScenes.Contains(name) ? new Scene(name) : default(Scene);
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Additive)
            {
                if (!loadedScenes.Contains(sceneName)) loadedScenes.Add(sceneName);
                return;
            }
            foreach (GameObject root in Host.roots.ToArray())
                if (!root.keepOnLoad) Host.DestroyNow(root);
            loadedScenes.Clear();
            loadedScenes.Add(sceneName);
            activeScene = sceneName;
        }

        // Called by Host at the start of a frame: operations made before this frame move on.
        internal static void ProcessOperations()
        {
            foreach (AsyncOperation op in operations.ToArray())
            {
                op.Advance();
                if (op.isDone) operations.Remove(op);
            }
        }

        internal static void ResetState()
        {
            operations.Clear();
            loadedScenes.Clear();
            loadedScenes.Add(StartSceneName);
            activeScene = StartSceneName;
        }
    }
}
