/*
 * Builds a displayed model hierarchy from a JSON path file and tears it down again. LoadModel, or
 * the coroutine IELoadModel, reads a ModelPathInfo and creates an empty root GameObject. It then
 * gets the ModelData tree from modelDataHandel and walks its ChildData recursively through
 * CreateObjectController, which loads each part through IResLoad, attaches a ShowObjectController
 * and registers the part's data. Every GameObject made by LoadObject or CreateNullObject is
 * recorded in modelList, and UnloadModel destroys all of them in one pass. For that reason each
 * load first unloads the previous model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace SELBETO
{
    /// <summary>
    /// 模型动态加载
    /// </summary>
    public class ShowModelLoader : IDisposable
    {

        /// <summary>
        /// Looked up once per loader in the constructors and used only to read the text of the path
        /// file.
        /// </summary>
        private IFileOperation fileOperation;

        /// <summary>
        /// 模型ID
        /// </summary>
        private string mModelID;

        /// <summary>
        /// Passed to ReadModelData; IELoadModel prefixes it with the current model ID and a slash,
        /// while LoadModel uses it exactly as read.
        /// </summary>
        private string mModelInfoPath;

        /// <summary>
        /// Folder prefix for every part LoadObject fetches, e.g. "Parts" and the ID "Bolt01" give
        /// "Parts/Bolt01"; IELoadModel also loads it, lowercased, as the asset bundle.
        /// </summary>
        private string mModelAssetPath;

        /// <summary>
        /// Name given to the empty root GameObject that parents the top-level parts.
        /// </summary>
        private string mModeRootName;

        /// <summary>
        /// 模型详细数据路径
        /// </summary>
        private string mModelDetailInfoPath;

        /// <summary>
        /// 模型标记信息路径
        /// </summary>
        private string mModelSignInfoPath;
        /// <summary>
        /// 模型资源包路径
        /// </summary>
        private string mModelBundlePath;

        /// <summary>
        /// Set only by IELoadModel and cleared by UnloadModel, so after the synchronous LoadModel
        /// the RootObject property stays null.
        /// </summary>
        private GameObject mRootObject;

        /// <summary>
        /// Owns every GameObject this loader creates or is handed through AddModel; UnloadModel
        /// destroys exactly these.
        /// </summary>
        private SimpleList<GameObject> modelList;

        private Dictionary<string, GameObject> dicModel;

        /// <summary>
        /// Holds ModelData registered by ID while a model is loaded; UnloadModel clears it.
        /// </summary>
        private ModelDataHandle modelDataHandel;

        /// <summary>
        /// 获取模型标记信息路径
        /// </summary>
        public string ModelSignInfoPath
        {
            get
            {
                return mModelSignInfoPath;
            }
        }

        public GameObject RootObject
        {
            get
            {
                return mRootObject;
            }

           
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ShowModelLoader()
        {
            modelList = new SimpleList<GameObject>();
            dicModel = new Dictionary<string, GameObject>();
            modelDataHandel = new ModelDataHandle();
            fileOperation = SimpleContext.Get<IFileOperation>();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_modelDataHandel"></param>
        public ShowModelLoader(ModelDataHandle _modelDataHandel)
        {
            // Loading and unloading both use modelDataHandel; the constructor without one makes
            // its own.
            modelList = new SimpleList<GameObject>();
            dicModel = new Dictionary<string, GameObject>();
            modelDataHandel = _modelDataHandel;
            fileOperation = SimpleContext.Get<IFileOperation>();
        }

        /// <summary>
        /// Sets modelList to null, so a second call does nothing. Unity objects can only be
        /// destroyed on the main thread, so there is no finalizer; the owner calls this from there.
        /// </summary>
        public void Dispose()
        {
            // A null list marks the loader as disposed; it cannot be reused afterwards because
            // LoadModel and AddModel read modelList.
            if (modelList == null)
            {
                return;
            }
            UnloadModel();
            modelList = null;
        }

       

        /// <summary>
        /// 加入对象
        /// </summary>
        /// <param name="_obj"></param>
        public void AddModel(GameObject _obj)
        {
            // The Contains check keeps an object from being listed twice; objects added here are
            // destroyed by the next UnloadModel along with the loaded parts.
            if (!modelList.Contains(_obj))
            {
                modelList.Add(_obj);
            }
        }

        /// <summary>
        /// 加载模型
        /// </summary>
        /// <param name="_infoPath">模型信息路径</param>
        public void LoadModel(string _infoPath)
        {
            // Unloading first destroys the previous model's objects and clears the data handle
            // before new IDs are registered; it is skipped when nothing is loaded.
            if (modelList.Count>0)
            {
                UnloadModel();
            }

            ModelPathInfo pi = JsonUtility.FromJson<ModelPathInfo>(fileOperation.ReadFile(_infoPath));
            // If parsing yields null, the method logs and returns before any object is created, so
            // the old model is already gone but nothing replaces it.
            if (pi==null)
            {

                Debug.LogError("模型数据错误！");
                return;
            }

            // The synchronous path uses the paths as stored, without the model ID prefix. It loads
            // no asset bundle and does not set mRootObject.
            mModelInfoPath = pi.ModelInfoPath;
            mModelAssetPath = pi.ModelAssetPath;
            mModeRootName = pi.ModeRootName;
            mModelDetailInfoPath = pi.ModelDetailInfoPath;
            mModelSignInfoPath = pi.ModelSignInfoPath;
            Debug.Log(mModelSignInfoPath);
            //创建顶级展示对象
            GameObject modelRootObject = CreateNullObject(mModeRootName);

            // The root ModelData gets no GameObject of its own; the empty root created above takes
            // its place as the parent of its children.
            ModelData md = modelDataHandel.ReadModelData(mModelInfoPath);
            modelDataHandel.ReadModelDetailData(mModelDetailInfoPath);
            //创建子级模型
            foreach (var item in md.ChildData)
            {
                // Each top-level child builds its whole subtree under the root.
                CreateObjectController(item, modelRootObject.transform);
            }

        }

        /// <summary>
        /// 加载模型
        /// </summary>
        /// <param name="_infoPath">模型信息路径</param>
        public IEnumerator IELoadModel(string _infoPath, Action<float> _progress = null,Action _completed=null)
        {
            // Must be driven with StartCoroutine. Timing uses real time, so the logged duration
            // includes frames spent waiting on the bundle. _progress is only forwarded to
            // LoadAssetBundle. _completed runs only on success, after the trailing waits; it is
            // not called when the path file fails to parse.
            float t1 = Time.realtimeSinceStartup; 
            if (modelList.Count > 0)
            {
                UnloadModel();
            }

            // Waiting one frame lets the Destroy calls from UnloadModel take effect before new
            // objects are created, because Unity defers them to the end of the frame.
            yield return null;
           

            ModelPathInfo pi = JsonUtility.FromJson<ModelPathInfo>(fileOperation.ReadFile(_infoPath));

            if (pi == null)
            {

                Debug.LogError("模型数据错误！");
                yield break;
            }

           

            // ShowObjectData.CurrentModelID must be set before this runs. It prefixes the info,
            // detail and sign paths, e.g. ID "M01" and "info.json" give "M01/info.json", but it
            // does not prefix the asset path.
            mModelID = ShowObjectData.CurrentModelID;
            mModelInfoPath = mModelID+"/" + pi.ModelInfoPath;
            mModelAssetPath = pi.ModelAssetPath;
            mModeRootName = pi.ModeRootName;
            mModelDetailInfoPath = mModelID+"/" + pi.ModelDetailInfoPath;
            mModelSignInfoPath = mModelID + "/" + pi.ModelSignInfoPath;

            mModelBundlePath = mModelAssetPath;
            // The bundle load is yielded on before any part is created, since LoadObject pulls
            // every part from mModelAssetPath.
            yield return SimpleContext.Get<IResLoad>().LoadAssetBundle(mModelBundlePath.ToLower(), _progress);

            //创建顶级展示对象
            var modelRootObject = CreateNullObject(mModeRootName);

         
            // Stored before the children are built, so RootObject is already set when _completed
            // runs.
            mRootObject = modelRootObject;
            ModelData md = modelDataHandel.ReadModelData(mModelInfoPath);
            Debug.Log(mModelInfoPath);
            modelDataHandel.ReadModelDetailData(mModelDetailInfoPath);
            //创建子级对象
            foreach (var item in md.ChildData)
            {
                
                CreateObjectController(item, modelRootObject.transform);
               
            }

            var t2= Time.realtimeSinceStartup;

            Debug.Log("模型加载耗时：" + (t2 - t1));

            //加载补偿加载动画延迟
            yield return new WaitForSeconds(0.5f);

            // The two end-of-frame waits after the half-second delay make sure at least two more
            // frames are rendered before _completed fires.
            yield return new WaitForEndOfFrame();

            yield return new WaitForEndOfFrame();
            if (_completed!=null)
            {
                _completed();
            }


        }

        /// <summary>
        /// 卸载模型
        /// </summary>
        public void UnloadModel()
        {
            // The root reference and registered data are cleared before destruction. Destroy only
            // takes effect at the end of the frame, so the objects still exist until then.
            // UnloadUnusedAssets then frees assets that are no longer referenced.
            mRootObject = null;
            modelDataHandel.Clear();
            for (int i = 0; i < modelList.Count; i++)
            {
                GameObject.Destroy(modelList[i]);
            }

            modelList.Clear();

           
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 创建模型展示对象(组件)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_md"></param>
        /// <returns></returns>
        private T CreateObject<T>(ModelData _md) where T : Component
        {
            // A failed load returns default and skips the whole subtree. Unlike
            // CreateObjectController, this method neither parents nor initialises the children,
            // and it discards their results.
            T t = LoadObject<T>(_md.ID);

            if (t == null)
            {
                Debug.LogError("创建展示模型对象失败！");
                return default(T);
            }

            modelDataHandel.RegistModelData(_md.ID, _md);

            if (_md.ChildData.Count > 0)
            {
                foreach (var item in _md.ChildData)
                {
                    CreateObject<T>(item);
                }
            }

            return t;
        }

        /// <summary>
        /// 创建模型展示对象（组件ShowObjectController）
        /// </summary>
        /// <returns></returns>
        private ShowObjectController CreateObjectController(ModelData _md, Transform _parent)
        {
            // With typeof(ShowObjectController) the type is never null, so a missing prefab does
            // not stop the load. LoadObject instead makes an empty GameObject named after the ID,
            // and the part still gets a controller.
            ShowObjectController soc = LoadObject<ShowObjectController>(_md.ID);

            if (soc == null)
            {
                Debug.LogError("创建展示模型对象失败！");
                return null;
            }
            // Appending the index tells repeated parts apart, e.g. "Bolt" with Index "2" becomes
            // "Bolt_2".
            soc.name = soc.name +"_"+ _md.Index;
            // SetParent with one argument keeps the world position, so the local position changes
            // to match the new parent.
            soc.transform.SetParent(_parent);
            // OnInit works here because adding the controller ran its Awake, which added the
            // IShowObjectView that OnInit fetches. SetLevel must come after SetParent because it
            // reads the parent's level; top-level parts under the empty root keep level 0.
            soc.OnInit(_md);

            soc.SetLevel();

            modelDataHandel.RegistModelData(_md.ID, _md);

            // Children are built after this part is parented and levelled, so each child's
            // SetLevel sees the final level of its parent.
            if (_md.ChildData.Count > 0)
            {
                foreach (var item in _md.ChildData)
                {
                    CreateObjectController(item, soc.transform);
                }
            }

            return soc;
        }

        /// <summary>
        /// 创建空物体
        /// </summary>
        /// <param name="_name"></param>
        /// <returns></returns>
        private GameObject CreateNullObject(string _name)
        {
            GameObject go = new GameObject(_name);
            // The empty root goes into modelList too, so UnloadModel destroys it.
            modelList.Add(go);            
            return go;
        }

        private T LoadObject<T>(string _type, string _fileName) where T : Component
        {
            // Type.GetType returns null for a name it cannot resolve. The overload below then
            // returns default, and if the part loaded it is still tracked for unload.
            var t =Type.GetType(_type);
            return LoadObject<T>(t, _fileName);
        }

        private T LoadObject<T>(string _fileName) where T : Component
        {
            var t = typeof(T);
            return LoadObject<T>(t, _fileName);
        }

        private T LoadObject<T>(Type _t, string _fileName) where T : Component
        {
            
            var component = default(T);

            // The file name is the ModelData ID, appended to the asset folder with a slash.
            var filePath = mModelAssetPath + "/" + _fileName;

            var obj= SimpleContext.Get<IResLoad>().LoadGameObject(filePath);
           
            // When no object comes back and there is no component type, nothing is created. When a
            // type is given, a bare GameObject named after the file stands in so the component can
            // still be attached.
            if (obj == null)
            {
                if (_t==null)
                {
                    return default(T);
                }
                obj = new GameObject(_fileName);


            }

            if (_t!=null)
            {
                // The cast gives null when the added component is not a T.
                component = obj.AddComponent(_t) as T;
            }

            // Every object obtained is tracked for unload, even when the component is null.
            modelList.Add(obj);

            return component;

        }
    }

  
}
