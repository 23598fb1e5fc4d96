/*
 * Loads AR book models one at a time. StartARAction either rebuilds the list of model directories
 * or appends newly available ones. Each run of the ARModelLoad coroutine handles the model at the
 * current index, updates the shared progress view model, advances the index and tells the caller
 * through finishAction whether more runs are needed. A model loads only when its Config.dat marks
 * it for initialisation and its manifest size still fits the running megabyte budget. The list,
 * index and running size persist between calls until the common path changes or Clear unloads
 * every listed model.
 */
using Loxodon.Framework.Bundles;
using Loxodon.Log;
using Loxodon.Update.BundleUpdater;
using SELBETO.Anatomy;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SELBETO {
    /// <summary>
    /// Wrapper so JsonUtility can parse the manifest; the JSON must be an object whose bundleInfos
    /// key holds the list.
    /// </summary>
    [Serializable]
    public class BundleInfos {
        public List<BundleInfo> bundleInfos = new List<BundleInfo>();
    }

    public class ARBookMenuControl
    {
        /// <summary>
        /// 模型路径
        /// </summary>
        List<string> modlePaths = new List<string>();

        /// <summary>
        /// Position in modlePaths of the next model ARModelLoad handles; a value equal to the list
        /// count means every model has been handled.
        /// </summary>
        int index = 0;

        public float MaxSize
        {
            set { maxSize = value; }
        }
        /// <summary>
        /// Budget in megabytes, default 150, compared against totalSize; it can only be changed
        /// through the set-only MaxSize property.
        /// </summary>
        float maxSize = 150;

        /// <summary>
        /// Common path seen by the previous StartARAction; it decides between resetting the list
        /// and only appending to it.
        /// </summary>
        string lastARBookModelPath;
        /// <summary>
        /// Completion callback: ARModelLoad passes false when models remain and the coroutine
        /// should run again, and true when the sequence is finished.
        /// </summary>
        public Action<bool> finishAction;
        IModelLoader modelLoader;

        /// <summary>
        /// Megabytes summed over every model accepted by IsLoadAsset since the last reset.
        /// </summary>
        float totalSize = 0;

        public ARBookMenuControl() {
            //获取加载方式
            modelLoader = SimpleContext.Get<IModelLoader>();
        }

        public bool StartARAction() {
            //获取模型所在目录
            string commonPath = SimpleContext.Get<ISendMsgMobile>().GetCommonPath();
            // Same path as before: only newly available directories are appended, and if there are
            // none the sequence is reported finished at once and false is returned.
            if (lastARBookModelPath == commonPath)
            {
                if (UpdateLocalModel())
                {
                    return true;
                }
                else {
                    if (finishAction != null)
                    {
                        finishAction(true);
                    }
                    return false;
                }
            }
            else
            {
                // New path: models listed for the old path are unloaded before the list is
                // replaced, and the index and size budget start again from zero.
                ClearARModel();
                lastARBookModelPath = commonPath;
                index = 0;
                totalSize = 0;
                //获取模型列表
                modlePaths = ARBookXML.GetModelList();
                return true;
            }
        }

        private bool UpdateLocalModel()
        {
            bool isUpdateLocalModel = false;
            
            if (ARBookXML.nonModelPathList.Count > 0)
            {
                // Loading resumes at the first appended path so models already handled are
                // skipped; for example, 3 listed plus 2 new gives index 3 and count 5.
                index = modlePaths.Count;
                Debug.Log("1 模型的个数:" + modlePaths.Count);
                List<int> removeIndex = new List<int>();
                for (int i = 0; i < ARBookXML.nonModelPathList.Count; i++)
                {
                    string path = ARBookXML.nonModelPathList[i];
                    // A pending path qualifies only when both its directory and its manifest.dat
                    // exist.
                    if (Directory.Exists(path) && File.Exists(path + "/manifest.dat"))
                    {
                        removeIndex.Add(i);
                        modlePaths.Add(path);
                        isUpdateLocalModel = true;
                    }
                }
                // Removal runs from the highest index down so earlier removals do not shift later
                // ones; removing 3 before 1 keeps index 1 valid.
                for (int i = removeIndex.Count - 1; i >= 0; i--)
                {
                    ARBookXML.nonModelPathList.RemoveAt(removeIndex[i]);
                }
                removeIndex.Clear();
            }
            return isUpdateLocalModel;
        }

        /// <summary>
        /// AR模型加载
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator ARModelLoad()
        {
            if (modlePaths.Count > 0)
            {
                // _off is one model's share of progress and _progress is the share already done;
                // with 4 models and index 1, a loader progress of 0.5 gives 0.25 + 0.25 × 0.5 =
                // 0.375.
                float _off = 1f / modlePaths.Count;
                float _progress =(float) index / modlePaths.Count;
                if (index < modlePaths.Count)
                {
                    string manifestPath = Path.Combine(modlePaths[index], "manifest.dat");
                    string configPath = Path.Combine(modlePaths[index], "Config.dat");
                    // The && short-circuits, so a model's size counts against the budget only when
                    // its config says it needs initialisation.
                    if (IsInitModel(configPath) && IsLoadAsset(manifestPath))
                    {
                        Debug.Log("加载:" + modlePaths[index]);
                        #region 异步的方式加载模型
                        yield return modelLoader.LoadAsyn(modlePaths[index], (float p) =>
                        {
                            ViewModelBinder.Get<ProgressViewModel>().Progress.Value = _progress+_off*p;
                        }, null);
                        #endregion
                    }
                    else {
                        ViewModelBinder.Get<ProgressViewModel>().Progress.Value = _progress;
                    }
                }
                // Waits one frame before advancing, so the progress value is shown before the
                // caller is notified.
                yield return null;
                index++;
                if (index < modlePaths.Count)
                {
                    finishAction(false);
                }
                else
                {
                    ViewModelBinder.Get<ProgressViewModel>().Progress.Value = 100;
                    if (finishAction != null)
                    {
                        finishAction(true);
                    }
                }
            }
            else {
                // An empty model list finishes immediately.
                finishAction(true);
            }
        }

        /// <summary>
        /// 校验是否可以继续加载模型
        /// </summary>
        /// <returns></returns>
        private bool IsLoadAsset(string path)
        {
            // A missing or empty manifest rejects the model without touching totalSize.
            string manifestString = FileUtil.ReadFile(path);
            if (string.IsNullOrEmpty(manifestString))
            {
                return false;
            }
            //获取模型大小
            float size = UnityEngine.JsonUtility.FromJson<BundleInfos>(manifestString).bundleInfos[0].FileSize / (1024f * 1024f);
            Debug.Log("文件大小:=" + size);
            totalSize += size;
            // The size is added first and taken back when over budget: total 120 plus 40 gives 160
            // > 150, so the total returns to 120 and the model is skipped.
            if (totalSize > maxSize)
            {
                Debug.LogFormat("总大小超出{0},目前大小{1}", maxSize, totalSize);
                totalSize -= size;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 校验是否是必须要初始化的模型
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsInitModel(string path) {
            // A missing or empty Config.dat counts as not needing initialisation, so the model is
            // skipped.
            string configString = FileUtil.ReadFile(path);
            if (string.IsNullOrEmpty(configString))
            {
                return false;
            }
            BundleInfoData bundleInfoData = UnityEngine.JsonUtility.FromJson<BundleInfoData>(configString);
            if (!bundleInfoData.IsInit)
            {
                Debug.Log("不需要初始化:" + bundleInfoData.NameCN);
            }
            return bundleInfoData.IsInit;
        }

        /// <summary>
        /// 清空模型
        /// </summary>
        private void ClearARModel()
        {
            // Each model is unloaded by its last path segment: ".../models/heart" gives "heart",
            // and a path without '/' gives -1 + 1 = 0, so the whole string is used.
            Debug.Log("清除model:" + modlePaths.Count);
            int index = 0;
            for (int i = 0; i < modlePaths.Count; i++)
            {
                index = modlePaths[i].LastIndexOf('/') + 1;
                string manifestName = modlePaths[i].Substring(index);
                AnatomyManager.Instance.Unload(manifestName);
            }
            modlePaths.Clear();
        }


        public void Clear() {
            //清除已加载的AR资源
            ClearARModel();
            // Clearing the remembered path makes the next StartARAction take the full reset
            // branch.
            lastARBookModelPath = null;
            index = 0;
            totalSize = 0;
        }
    }

}
