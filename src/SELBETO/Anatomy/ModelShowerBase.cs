/*
 * Base class for objects that put one loaded model package on screen and take it off again. It
 * holds the package's config, root object and data tables, and takes its mark point, resource and
 * loader services from SimpleContext at construction. Its virtual steps let subclasses change
 * behaviour: LoadAsynAllAssets builds the content, Freeze and UnFreeze hide and show it, and
 * Unload or Dispose release the marks, the bundle and the root. BundleInfo must be set before
 * LoadAsynAllAssets, ModelIdentifier, ModelType or UnloadRoot is used, since each of these reads
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 加载的Bundle包类型
    /// </summary>
    public enum ModelType
    {
        ANATOMY,
        ANIMATION,
        ANIMATION_SINGLE,
        COMPLETE,
        MODEL,
        OVERALLVIEW,
        SCENE,
        SINGLE,
        SINGLE_ANATOMY,
        SINGLE_LIGHT
    }
    /// <summary>
    /// 模型加载基类
    /// </summary>
    public class ModelShowerBase : IDisposable
    {
        public string parentBundlID;
        /// <summary>
        /// 模型的ID（资源上层的父节点的ID）
        /// </summary>
        public string BundleID;

        /// <summary>
        /// 模型的类型
        /// </summary>
        public ModelType modelType;

        /// <summary>
        /// 加载到场景中的根对象
        /// </summary>
        public GameObject Root;
        protected IMarkPointCtrl markPointCtrl;

        /// <summary>
        /// 资源ID列表
        /// </summary>
        public ModelAssetsInfo ModelAssetsInfo;

        /// <summary>
        /// Bundle信息
        /// </summary>
        public BundleInfoData BundleInfo;
        /// <summary>
        /// 资源路径
        /// </summary>
        public string ModelPath;

        public string ModelIdentifier
        {
            get { return BundleInfo.ModelIdentifier; }
        }

        public string ModelType
        {
            get { return BundleInfo.Type; }
        }
        public ModelInfomation ModelInfomation;
        public ModelHotPointList ModelHotPointList;
        public ModelRealtaionInfoList ModelRealtaionInfoList;
        public ModelExtensionInfoList ModelExtensionInfoList;
        public ModelExtensionInfoList ModelLinkInfoList;
        public TreeMenuDataList TreeMenuDataList;
        public MarkStyleDataList markStyleDataList;

        protected IResLoad resLoad;
        protected IModelLoader modelLoader;

        public ModelShowerBase()
        {
            markPointCtrl = SimpleContext.Get<IMarkPointCtrl>();
            resLoad = SimpleContext.Get<IResLoad>();
            modelLoader = SimpleContext.Get<IModelLoader>();
        }

        /// <summary>
        /// Deactivates the root rather than destroying it, so UnFreeze can bring it back unchanged;
        /// mark points are cleared on every call, whether or not there is a root.
        /// </summary>
        public virtual void Freeze()
        {
            if (Root != null && Root.activeSelf)
            {
                Root.SetActive(false);
            }
            markPointCtrl.Clear();
        }

        public virtual void UnFreeze()
        {
            if (Root != null && !Root.activeSelf)
            {
                Root.SetActive(true);
            }
        }

        public virtual void Load(string _bundleId)
        {

        }

        /// <summary>
        /// Reads the ModelAssets list from the bundle path and instantiates each listed prefab
        /// under a new Root, then gives every child that has a MeshCollider an
        /// AnatomyModelController. The yield null pushes this work to the next frame.
        /// </summary>
        public virtual IEnumerator LoadAsynAllAssets(string _bundleId)
        {
            string _path = BundleInfo.BundlePath;
            yield return null;
            Debug.Log("ModelAssets路径：" + _path);
            ModelAssetsInfo _ModelAssetsInfo = resLoad.LoadAsset<ModelAssetsInfo>(_path + "/" + "ModelAssets");
            Root = new GameObject("Root");
            // Root survives scene loads, so it goes away only through UnloadRoot.
            GameObject.DontDestroyOnLoad(Root);
            for (int i = 0; i < _ModelAssetsInfo.ModelAssets.Count; i++)
            {
                GameObject _go = GameObject.Instantiate(resLoad.LoadAsset<GameObject>(_path + "/" + _ModelAssetsInfo.ModelAssets[i].Id));
                Collider[] _cld = _go.GetComponentsInChildren<MeshCollider>();
                foreach (var item in _cld)
                {
                    item.gameObject.AddComponent<AnatomyModelController>();
                }
                _go.transform.parent = Root.transform;
            }
        }
        /// <summary>
        /// Clears the marks first, then releases the loader cache entry and bundle by BundleID, and
        /// finally destroys the root.
        /// </summary>
        public virtual void Unload()
        {
            markPointCtrl.Clear();
            modelLoader.Unload(BundleID);
            UnloadRoot();
        }

        /// <summary>
        /// Root is set to null even when it was already gone, so afterwards Freeze and UnFreeze
        /// leave it alone.
        /// </summary>
        public virtual void UnloadRoot()
        {
            if (Root != null)
            {
                GameObject.Destroy(Root);
            }
            Root = null;
            Debug.Log(BundleInfo.ModelIdentifier + "卸载成功！");
        }

        public virtual void Update() { }

        public virtual void Dispose()
        {
            Unload();
        }

        public virtual void ResetCamera()
        {
        }
    }
}
