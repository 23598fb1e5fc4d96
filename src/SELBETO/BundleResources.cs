/*
 * Loads a scene out of an asset bundle as a coroutine, reporting progress and state on the
 * promise. The path is parsed into bundle and asset names, and the bundle is loaded first, filling
 * the first part of progress. Unity's scene load then runs with activation held back until the
 * promise allows it. Finally the scene is looked up by name to set the result.
 */
using System.Collections;
using System.IO;

namespace SELBETO
{
	using Loxodon.Framework.Asynchronous;
	using Loxodon.Framework.Bundles;
	using Loxodon.Log;
	using UnityEngine.SceneManagement;
	

	public class BundleResources : AbstractResources
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(AbstractResources));

		public BundleResources(IPathInfoParser pathInfoParser, IBundleManager manager) : this(pathInfoParser, manager, true) { }

		public BundleResources(IPathInfoParser pathInfoParser, IBundleManager manager, bool useWeakCache) : base(pathInfoParser, manager, useWeakCache) { }

		protected override IEnumerator DoLoadSceneAsync(ISceneLoadingPromise<Scene> promise, string path, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var pathInfo = pathInfoParser.Parse(path);
			if (pathInfo == null)
			{
				promise.Progress = 1f;
				promise.SetException(string.Format("Parses the path info '{0}' failure.", path));
				yield break;
			}

			yield return null;

			var bundleResult = this.LoadBundle(pathInfo.BundleName, promise.Priority);

			// A bundle that is already loaded gets no share of progress; otherwise the bundle load
			// fills 0 to 0.8 and the scene load fills the remaining 0.2.
			float weight = bundleResult.IsDone ? 0f : 0.8f;
			bundleResult.Callbackable().OnProgressCallback(p => { promise.Progress = p * weight; });
			while (!bundleResult.IsDone)
			{
				yield return null;
			}

			if (bundleResult.Exception != null)
			{
				promise.SetException(bundleResult.Exception);
				yield break;
			}

			promise.State = LoadState.AssetBundleLoaded;
			// The bundle reference is disposed when this block is left, both on success and on
			// each error exit below.
			using (bundleResult.Result)
			{
				// The scene is named by the asset's file name without extension, so an asset path
				// ending in "Main.unity" loads the scene "Main".
				var operation = SceneManager.LoadSceneAsync(Path.GetFileNameWithoutExtension(pathInfo.AssetName), mode);
				if (operation == null)
				{
					promise.SetException(string.Format("Not found the scene '{0}'.", path));
					yield break;
				}

				operation.priority = promise.Priority;
				operation.allowSceneActivation = false;

				// With allowSceneActivation false, Unity holds the load at 0.9, so this loop ends
				// there; with weight 0.8 and operation progress 0.5, the promise shows 0.8 + 0.2 *
				// 0.5 = 0.9.
				while (operation.progress < 0.9f)
				{
					promise.Progress = weight + (1 - weight) * operation.progress;
					yield return waitForSeconds;
				}

				promise.Progress = weight + (1 - weight) * operation.progress;
				promise.State = LoadState.SceneActivationReady;

				while (!operation.isDone)
				{
					// Activation is switched on once, the first time the promise allows it; until
					// then isDone stays false and this loop keeps waiting.
					if (promise.AllowSceneActivation && !operation.allowSceneActivation)
						operation.allowSceneActivation = promise.AllowSceneActivation;
					promise.Progress = weight + (1 - weight) * operation.progress;
					yield return waitForSeconds;
				}

				Scene scene = SceneManager.GetSceneByName(Path.GetFileNameWithoutExtension(pathInfo.AssetName));
				if (!scene.IsValid())
				{
					promise.SetException(string.Format("Not found the scene '{0}'.", path));
					yield break;
				}

				promise.Progress = 1f;
				promise.SetResult(scene);
				yield break;
			}
		}
}
}
