/*
 * Keeps a stack of model showers for the scene and switches the shared AnatomyViewModel between
 * them. Load starts the LoadAsyn coroutine, which returns early when the ID matches
 * currentBundlePath, reuses a stacked shower through GetCache and UnFreezModelShower, or asks the
 * model loader for bundle data, builds a shower subtype from its type string, loads its assets,
 * attaches data tables and pushes it. SetModelInfo copies the active shower's info, lists and hot
 * points into the view model and mark point controller and sets the button states. BackOff pops
 * the top shower and reactivates the one below it, and the Unload overloads release showers or
 * loader references. OnInitialized must run before any load, since the services it fetches are
 * used without null checks.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using SELBETO.Manager;
using System;
using System.Collections;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 场景下 Anatomy管理者
    /// </summary>
    public class AnatomyManager : MonoSingleton<AnatomyManager>
    {
        /// <summary>
        /// Empty when no shower is active; otherwise it reads the shower's ModelIdentifier, not the
        /// ID held in currentBundlePath.
        /// </summary>
        public string currentBundleName
        {
            get
            {
                if (mCurrentModelControl == null)
                {
                    return string.Empty;
                }
                else
                {
                    return mCurrentModelControl.ModelIdentifier;
                }
            }
        }
        public ModelShowerBase CurrentModelControl
        {
            get
            {
                return mCurrentModelControl;
            }
        }
        private IMarkPointCtrl markPointCtrl;//定位点控制器
        private IMessenger messenger;//消息体
        private ProgressViewModel progressViewModel;//进度条的ViewModel
        private IModelLoader modelLoader;//模型加载器
        protected AnatomyViewModel anatomyViewModel;//viewModel
        private ModelShowerBase mCurrentModelControl;//当前模型控制器
        /// <summary>
        /// The top entry is the shower most recently shown, and the entries below it stay frozen so
        /// that returning to them skips a reload; its count is copied into ModelStackCount.
        /// </summary>
        private SimpleStack<ModelShowerBase> stackModelControl = new SimpleStack<ModelShowerBase>();//栈结构是为了能够缓存模型
        /// <summary>
        /// Holds the ID last passed to LoadAsyn, which also becomes the shower's ModelPath;
        /// LoadAsyn compares against it to skip reloading, and Unload sets it to null.
        /// </summary>
        private string currentBundlePath;//当前模型的唯一标识
        private bool isEnableDrag;//是否开放平移功能
        public override void OnCreate()
        {

            //不做任何事情
        }
        /// <summary>
        /// Fetches the shared services from SimpleContext and the view models from ViewModelBinder;
        /// Load, BackOff and SetModelInfo all dereference these fields directly.
        /// </summary>
        public void OnInitialized()
        {
            markPointCtrl = SimpleContext.Get<IMarkPointCtrl>();
            progressViewModel = ViewModelBinder.Get<ProgressViewModel>();
            modelLoader = SimpleContext.Get<IModelLoader>();
            messenger = SimpleContext.Get<IMessenger>();
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
        }
        /// <summary>
        /// With zero or one shower it does nothing, so the bottom model is never popped. With a
        /// stack of three, the top one is unloaded and the middle one becomes active, and then the
        /// same reset and completed events as a fresh load fire.
        /// </summary>
        public void BackOff()
        { 
            if (stackModelControl.Count > 1)
            {
                ModelShowerBase modelShower = stackModelControl.Pop();
                modelShower.Unload();//卸载模型 
                // mCurrentModelControl still points at the popped shower here, so
                // UnFreezModelShower does not take its early return and does unfreeze the one
                // below, setting its model info and mark points once.
                var peek = stackModelControl.Peek(); 
                // UnFreezModelShower also writes the reduced count to ModelStackCount and
                // broadcasts RESET to the listening showers.
                mCurrentModelControl = UnFreezModelShower(peek);
                // 模型重置 
                if (anatomyViewModel.LoadReset != null)
                    anatomyViewModel.LoadReset.Invoke();
                //模型加载后事件
                if (anatomyViewModel.LoadModelCompleted != null)
                {
                    anatomyViewModel.LoadModelCompleted.Invoke();
                } 
            }
        }
        /// <summary>
        /// Called after a fresh load, after an unfreeze, and when a failed load restores the
        /// previous model, so the view model always reflects whichever shower was made active last.
        /// </summary>
        private void SetModelInfo(ModelShowerBase modelShower)
        {
            anatomyViewModel.LoadModelPath = modelShower.ModelPath;
            // The extension list is replaced only for root models, where parentBundlID is null or
            // equals BundleID; for "heartchild1" the parent is "heart", so the list set by the
            // parent stays.
            if (modelShower.parentBundlID == null || modelShower.parentBundlID == modelShower.BundleID)
            {
                if (modelShower.ModelLinkInfoList != null)
                    anatomyViewModel.CurrentExtensionList.Value = modelShower.ModelLinkInfoList.InfoList;
                else
                    anatomyViewModel.CurrentExtensionList.Clear();
            }
            anatomyViewModel.CurrentModelInfomation = modelShower.ModelInfomation;
            anatomyViewModel.ModelInfo.Value = modelShower.ModelInfomation;
            currentBundlePath = modelShower.ModelPath;
            // The controller is initialised even when the list is null, so mark points left over
            // from the previous model are replaced.
            markPointCtrl.Initialize(modelShower.ModelHotPointList);
            // Stays false unless the list holds an "MK" entry and the SetEnableMarkpoint callback
            // is set; the menu button decision below depends on it.
            bool enableMarkpoint = false; //是否开启了热点

            //根据有没有定位点和热点来显示或者隐藏按钮
            if (modelShower.ModelHotPointList == null || modelShower.ModelHotPointList.InfoList.Count <= 0)
            {
                // 没有定位点
                if (anatomyViewModel.SetEnableHotpoint != null)
                {
                    // A null or empty hot point list turns off both buttons.
                    anatomyViewModel.SetEnableHotpoint(false);
                }

                if (anatomyViewModel.SetEnableMarkpoint != null)
                {
                    anatomyViewModel.SetEnableMarkpoint(false);
                }
            }
            else
            {
                if (anatomyViewModel.SetEnableHotpoint != null)
                {
                    // Each button is enabled only when the list holds an entry of its own type
                    // string.
                    anatomyViewModel.SetEnableHotpoint(modelShower.ModelHotPointList.ContainsType("HT"));
                }

                if (anatomyViewModel.SetEnableMarkpoint != null)
                {
                    enableMarkpoint = modelShower.ModelHotPointList.ContainsType("MK");
                    anatomyViewModel.SetEnableMarkpoint(enableMarkpoint);
                }
            }

            // The menu button shows only when mark points are off and extension entries exist, so
            // an "MK" entry hides the menu however many extensions there are.
            if (!enableMarkpoint && modelShower.ModelExtensionInfoList != null && modelShower.ModelExtensionInfoList.InfoList.Count > 0)
            {
                // 标签页显示
                if (anatomyViewModel.SetEnableMemuBtn != null)
                {
                    anatomyViewModel.SetEnableMemuBtn(true);
                }
            }
            else
            {
                if (anatomyViewModel.SetEnableMemuBtn != null)
                {
                    anatomyViewModel.SetEnableMemuBtn(false);
                }
            }
        }
        /// <summary>
        /// 模型加载 此方法直接引用即可
        /// 以bundleID为唯一标识来检测模型是否需要更新
        /// </summary>
        /// <param name="_bundleID"></param>
        public virtual void Load(string _bundleID, Action _action = null)
        {
            // StartCoroutine runs LoadAsyn up to its first yield before it returns, so this
            // assignment follows any early exit; SetModelInfo later writes the shower's ModelPath,
            // which LoadAsyn sets to this same ID.
            StartCoroutine(LoadAsyn(_bundleID, _action));
            anatomyViewModel.LoadModelPath = _bundleID;
        }
        /// <summary>
        /// 异步加载
        /// </summary>
        /// <param name="_bundleID"></param>
        /// <param name="_action"></param>
        /// <returns></returns>
        public virtual IEnumerator LoadAsyn(string _bundleID, Action _action = null)
        {
            Debug.Log(_bundleID + "," + currentBundlePath);
            // For the same ID as the active model only the callback runs: nothing is frozen or
            // reloaded and no load-completed event fires.
            if (string.Compare(_bundleID, currentBundlePath) == 0)
            {
                //只有在bundleID相同的情况下才会执行这个地方
                if (_action != null)
                    _action();

                yield break;
            }

            if (mCurrentModelControl != null)
            {
                // The outgoing shower is frozen before either branch below; a cache hit unfreezes
                // the matched shower, and a failed load unfreezes this one again.
                mCurrentModelControl.Freeze();
            }
            //如果是继续打开之前加载过的模型，那么就不重复加载模型了
            if (GetCache(_bundleID))
            {
                // 模型重置 
                if (anatomyViewModel.LoadReset != null)
                    anatomyViewModel.LoadReset.Invoke();
                //模型加载后事件
                if (anatomyViewModel.LoadModelCompleted != null)
                {
                    anatomyViewModel.LoadModelCompleted.Invoke();
                }

                // A cache hit fires the same reset and completed events as a fresh load, but it
                // shows no wait page and runs the callback without the two-frame delay.
                if (_action != null)
                    _action.Invoke();
                yield break;
            }
            // 模型重置 
            if (anatomyViewModel.LoadReset != null)
                anatomyViewModel.LoadReset.Invoke();
            anatomyViewModel.CurrentSelectedCount.Value = -1;
            anatomyViewModel.CmdStackCount.Value = -1;

            //以BundlePath  为唯一标识来检测模型是否需要更新
            string previousBundlePath = currentBundlePath;
            // Set before the load finishes, so a second Load with this ID during the wait takes
            // the same-ID early return.
            currentBundlePath = _bundleID;
            // The wait page shown here is hidden on both the failure path and the success path.
            ManagerCenter.Dispatch(MessageType.EVENT, "UI_SHOW", "WaitPage");

            BundleInfoData bundleInfo = null;
            // The progress callback forwards each value to the progress bar; the result callback
            // stores the result, and the as-cast leaves bundleInfo null when the result is not
            // BundleInfoData.
            yield return modelLoader.LoadAsyn(_bundleID, (p) =>
            {
                progressViewModel.Progress.Value = p;
            }, (result) =>
            {
                bundleInfo = result as BundleInfoData;
            });

            //加载失败
            if (bundleInfo == null)
            {
                // currentBundlePath goes back to the previous model, which is unfrozen, so a
                // repeat Load with the same ID tries the load again.
                currentBundlePath = previousBundlePath;
                if (mCurrentModelControl != null)
                {
                    mCurrentModelControl.UnFreeze();
                    // Freeze cleared the mark points; SetModelInfo puts them, the model info and
                    // LoadModelPath back, as UnFreezModelShower does.
                    SetModelInfo(mCurrentModelControl);
                }
                // The callback runs on failure too, and it receives nothing that shows the
                // outcome.
                if (_action != null)
                    _action.Invoke();

                Debug.LogErrorFormat("BundleInfoData 为空！");
                ManagerCenter.Dispatch(MessageType.EVENT, "UI_HIDE", "WaitPage");
                yield break;
            }
            // Enum.Parse is case-sensitive and throws for a Type string that names no ModelType
            // member, which ends the coroutine at this point.
            ModelType modelType = (ModelType)Enum.Parse(typeof(ModelType), bundleInfo.Type);
            ModelShowerBase modelControl;

            //分类别加载各种各样的模型
            switch (modelType)
            {
                case ModelType.ANATOMY:
                    modelControl = new AnatomyModelShower();
                    //模型控制对象
                    break;
                case ModelType.ANIMATION:
                    modelControl = new AnimationModelShower();
                    //模型控制对象
                    break;
                case ModelType.ANIMATION_SINGLE:
                    modelControl = new AnimationSingleModelShower();
                    //模型控制对象
                    break;
                case ModelType.SCENE:
                    modelControl = new SceneShower();
                    //模型控制对象
                    break;
                case ModelType.SINGLE:
                    modelControl = new SingleModelShower();
                    //模型控制对象
                    break;
                case ModelType.SINGLE_LIGHT:
                    modelControl = new SingleModelClickLightShower();
                    //模型控制对象
                    break;
                case ModelType.SINGLE_ANATOMY:
                    modelControl = new SingleModelAnatomyShower();
                    //模型控制对象
                    break;
                // Any ModelType member without a case of its own gets the plain base shower.
                default:
                    modelControl = new ModelShowerBase();
                    //模型控制对象
                    break;
            }

            modelControl.modelType = modelType;
            // From here the new shower is active, while the previous one stays frozen in the
            // stack.
            mCurrentModelControl = modelControl;

            mCurrentModelControl.BundleInfo = bundleInfo;

            ModelInfomation modelInfomation = new ModelInfomation
            {
                NameCN = bundleInfo.NameCN,
                NameEN = bundleInfo.NameEN,
                Resume = bundleInfo.Resume
            };
            mCurrentModelControl.BundleID = _bundleID;
            mCurrentModelControl.ModelInfomation = modelInfomation;
            mCurrentModelControl.ModelPath = currentBundlePath;
            //加载模型资源
            yield return mCurrentModelControl.LoadAsynAllAssets(_bundleID);
            // The parent ID is the text before the first "child": "heartchild2" gives "heart", and
            // an ID without "child" is its own parent.
            modelControl.parentBundlID = _bundleID;
            if (_bundleID.Contains("child"))
            {
                string[] arr = _bundleID.Split(new string[] { "child" }, StringSplitOptions.None);
                 modelControl.parentBundlID = arr[0];
            }
            else
            {
                // Loading a root model releases the root of every stacked shower and empties the
                // stack, so after the push it holds only this shower; a child load keeps the stack
                // and goes on top.
                ClearChildModelShower();
            }
            //将对应的Model 入栈
            stackModelControl.Push(modelControl);
            anatomyViewModel.ModelStackCount.Value = stackModelControl.Count; 

            // Each table is fetched by a fixed name; SetModelInfo below reads the hot point,
            // extension and link lists set here.
            ModelHotPointList hotPointList = MonoSingleton<DataManager>.Instance.GetTable<ModelHotPointList>("table_HotPointInfo");
            mCurrentModelControl.ModelHotPointList = hotPointList;

            ModelExtensionInfoList extensionList = MonoSingleton<DataManager>.Instance.GetTable<ModelExtensionInfoList>("table_ModelExtensionInfo");
            mCurrentModelControl.ModelExtensionInfoList = extensionList;
            ModelExtensionInfoList modelLinkInfoList = MonoSingleton<DataManager>.Instance.GetTable<ModelExtensionInfoList>("table_ModelInfo");
            mCurrentModelControl.ModelLinkInfoList = modelLinkInfoList;

            ModelRealtaionInfoList modelReslationInfoList = MonoSingleton<DataManager>.Instance.GetTable<ModelRealtaionInfoList>("table_ModelRealtaionInfo");
            mCurrentModelControl.ModelRealtaionInfoList = modelReslationInfoList;
            //表1数据
            TreeMenuDataList treeMenuList = MonoSingleton<DataManager>.Instance.GetTable<TreeMenuDataList>("table_ModelMarkInfo");
            mCurrentModelControl.TreeMenuDataList = treeMenuList;
            //表2数据
            MarkStyleDataList markStyleDataList = MonoSingleton<DataManager>.Instance.GetTable<MarkStyleDataList>("table_ModelMarkTypeInfo");
            mCurrentModelControl.markStyleDataList = markStyleDataList;
            SetModelInfo(mCurrentModelControl);
            Debug.LogFormat("bundle名称：{0}", currentBundleName);

            ManagerCenter.Dispatch(MessageType.EVENT, "UI_HIDE", "WaitPage");

            //模型加载后事件
            if (anatomyViewModel.LoadModelCompleted != null)
            {
                anatomyViewModel.LoadModelCompleted.Invoke();
            }

            // Two null yields hold the callback back by two frames after the completed event.
            yield return null;
            yield return null;
            // 执行回调
            if (_action != null)
                _action.Invoke();
        }
        /// <summary>
        /// 解冻模型
        /// </summary>
        /// <param name="_modelShower"></param>
        private ModelShowerBase UnFreezModelShower(ModelShowerBase _modelShower)
        {
            // A shower that is already active is returned as it is, with no unfreeze, no
            // SetModelInfo and no RESET broadcast; any other shower becomes active, is unfrozen,
            // refreshes the view and triggers RESET.
            if (_modelShower == null)
                return null;
            //找到匹配的模型控制器
            if (Equals(_modelShower, mCurrentModelControl))
            {
                return _modelShower;
            }
            //解冻当前模型
            mCurrentModelControl = _modelShower;
            mCurrentModelControl.UnFreeze();

            ICameraController cameraController = SimpleContext.Get<ICameraController>();

            ModelAssetsInfo assetInfo = mCurrentModelControl.ModelAssetsInfo;
            string currentBid = mCurrentModelControl.BundleID;
            SetModelInfo(mCurrentModelControl);
            // Overwrites the ModelPath that SetModelInfo just stored with the shower's BundleID.
            currentBundlePath = currentBid;

            anatomyViewModel.ModelStackCount.Value = stackModelControl.Count;
            messenger.Broadcast(AnatomyMessageType.RESET.ToString());

            Debug.LogFormat("<color=green>" + mCurrentModelControl.BundleID + "</color>");

            return mCurrentModelControl;
        }

        /// <summary>
        /// 判断模型是否已经加载了  然后切换回去
        /// </summary>
        /// <returns></returns>
        private bool GetCache(string _bundleID)
        {
            // A stacked root shower, one without "child" in its ID, collapses the stack: every
            // other shower is unloaded and only the match remains. A child shower is moved to the
            // top instead, so with A, Achild1 and Achild2 stacked, requesting Achild1 leaves A,
            // Achild2, Achild1.
            ModelShowerBase shower = GetShower(_bundleID);
            if (shower != null)
            {
                if (!shower.BundleID.Contains("child")&& stackModelControl != null)
                {
                    ModelShowerBase[] arr = stackModelControl.ToArray();
                    for (int j = 0; j < arr.Length; j++)
                    {
                        if(Equals(shower,arr[j]))
                            continue;
                        // Discarded showers get a full Unload here, whereas ClearChildModelShower
                        // only calls UnloadRoot.
                        arr[j].Unload();
                    }
                    stackModelControl.Clear();
                    stackModelControl.Push(shower);
                    mCurrentModelControl = UnFreezModelShower(shower);
                    
                    return true;
                }
                stackModelControl.Remove(shower);
                stackModelControl.Push((shower));
                mCurrentModelControl = UnFreezModelShower(shower);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns the first stacked shower whose BundleID matches, in the order ToArray yields
        /// them, or null when none matches.
        /// </summary>
        private ModelShowerBase GetShower(string _bundleID)
        {
            //判断stackModelControl是否有加载过的模型  如果存在的话  就直接加载进来
            if (stackModelControl != null)
            {
                ModelShowerBase[] arr = stackModelControl.ToArray();
                for (int j = 0; j < arr.Length; j++)
                {
                    //如果有的话 就直接返回
                    if (arr[j].BundleID.Equals( _bundleID))
                    {
                        return arr[j];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Makes the matching stacked shower active and points the camera at its saved view, while
        /// hiding the roots of the showers that do not match.
        /// </summary>
        private bool GetstackModel(string _bundleID, out GameObject root, out SceneShower sceneShower)
        {
            //是否找到模型
            bool hasBundle = false;
            root = null;
            sceneShower = null;

            //判断stackModelControl是否有加载过的模型  如果存在的话  就直接加载进来
            if (stackModelControl != null)
            {
                ModelShowerBase[] arr = stackModelControl.ToArray();
                Debug.Log(arr.Length);
                //循环匹配栈模型,如果匹配 就显示对应的模型
                for (int j = 0; j < arr.Length; j++)
                {
                    //如果有的话 就直接返回gameObject
                    if (arr[j].BundleID.Equals( _bundleID))
                    {
                        hasBundle = true;
                        root = arr[j].Root;
                        Debug.LogFormat("- stackModelControl中存在模型：{0}", _bundleID);

                        mCurrentModelControl = arr[j];

                        if (root == null)
                        {
                            //因为现在是异步操作  就有可能会出现 gameObject为null 但是 模型在缓存中已经加载进来了 导致缓存中出现同一个模型两次  所以不返回
                            sceneShower = arr[j] as SceneShower;
                            return hasBundle;
                        }
                        //相机重置匹配
                        ICameraController cameraController = SimpleContext.Get<ICameraController>();
                        // The camera data comes from a ModelAssets asset under the bundle path,
                        // not from the shower's own ModelAssetsInfo.
                        var data = SimpleContext.Get<IResLoad>().LoadAsset<ModelAssetsInfo>($"{arr[j].BundleInfo.BundlePath}/ModelAssets");
                        CameraBasicData cameraBasicData = new CameraBasicData()
                        {
                            InitAngle = data.InitAngle,
                            InitDis = data.InitDis,
                            Position = data.Position
                        };
                        // The distance grows as the aspect ratio shrinks: an aspect of 1.5 adds
                        // 1.0, and an aspect of 0.75 adds 2.0.
                        cameraBasicData.InitDis += 1.5f / cameraController.CurrentCamera.aspect;
                        cameraController.SetCameraData(cameraBasicData);
                    }
                    else
                    {
                        // Non-matching showers are hidden, not unloaded; the loop goes on past a
                        // match that has a root, so every other root is still hidden.
                        if (arr[j].Root != null)
                            arr[j].Root.SetActive(false);
                    }
                }
            }
            return hasBundle;
        }

        /// <summary>
        /// Calls only UnloadRoot on each shower, then empties the stack and asks Unity to free
        /// unreferenced assets and run a collection; with an empty stack it does nothing. Nulling
        /// the slots clears only the array copy.
        /// </summary>
        private void ClearChildModelShower()
        {
            if (stackModelControl.Count > 0)
            {
                //取出栈中所有的对象
                ModelShowerBase[] showerBases = stackModelControl.ToArray();
                //清空模型栈
                for (int j = 0; j < showerBases.Length; j++)
                {
                    //只清理根结点
                    showerBases[j].UnloadRoot();
                    showerBases[j] = null;
                }
                Debug.Log("=====stackModelControl is Clear");
                stackModelControl.Clear();
                anatomyViewModel.CurrentModelInfomation = null;

                Resources.UnloadUnusedAssets();
                GC.Collect();
            }
        }
        /// <summary>
        /// 卸载资源
        /// </summary>
        public virtual void Unload()
        {
            // Unloads the active shower and then every stacked one, and clears currentBundlePath
            // so that the next Load of any ID is treated as new.
            if (mCurrentModelControl != null)
            {
                mCurrentModelControl.Unload();
                mCurrentModelControl.Root = null;
                mCurrentModelControl = null;
            }
            if (stackModelControl.Count > 0)
            {
                //取出栈中所有的对象
                ModelShowerBase[] showerBases = stackModelControl.ToArray();
                //清空模型栈
                for (int j = 0; j < showerBases.Length; j++)
                {
                    showerBases[j].Unload();
                    showerBases[j] = null;
                }
                stackModelControl.Clear();
                anatomyViewModel.CurrentModelInfomation = null;
            }
            currentBundlePath = null;
        }
        /// <summary>
        /// 卸载资源引用
        /// </summary>
        /// <param name="_bundleID"></param>
        public virtual void Unload(string _bundleID)
        {
            // Only the loader drops the bundle and the shown info is cleared; the stack and the
            // active shower stay as they are.
            modelLoader.Unload(_bundleID);
            anatomyViewModel.CurrentModelInfomation = null;
        }

        /// <summary>
        /// 恢复到初始状态
        /// </summary>
        public virtual void OnReset()
        {
        }
        /// <summary>
        /// Only the active shower gets a per-frame Update; the frozen showers in the stack get
        /// none.
        /// </summary>
        private void Update()
        {
            //定位点控制器存在就Update
            if (markPointCtrl != null)
                markPointCtrl.Update();

            if (mCurrentModelControl != null)
                mCurrentModelControl.Update();
        }
    }
}
