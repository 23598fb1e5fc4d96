/*
 * Sets up the mobile anatomy scene. The constructor lists its asset bundles and registers the
 * message bridge, mark-point controller, AR model loader, UI controller and screenshot manager in
 * SimpleContext. InitScene subscribes to object clicks and wires ReceiveMsg.StartARAction to the
 * AR book controller, whose finishAction either restarts loading or hides the wait page and runs
 * the caller's callback. OpenScene loads the bundles, activates camera and light, shows the
 * anatomy UI and invokes ReceiveMsg.SenceFinish. A click on a model part looks up its hot-zone
 * menu or linked description and pushes it to the view model; UnloadScene tears everything down.
 */
using SELBETO.Anatomy;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 解剖场景
    /// </summary>
    [CustomSceneClass("AnatomyMobielScene0", typeof(AnatomyMobielScene0))]
    public class AnatomyMobielScene0 : AnatomyScene
    {
        private IMarkPointCtrl markPointCtrl;
        private ARModelLoader modelLoader;
        ARBookMenuControl arBookCtrl;
        /// <summary>
        /// These three lists are refreshed from the current model on every processed click, not
        /// cached per model.
        /// </summary>
        ModelRealtaionInfoList modelRealtaionInfoList = null;
        ModelExtensionInfoList modelExtensionInfoList = null;
        ModelHotPointList modelHotPointList = null;
        IMenuListMsg unityMsgCtrl = null;

        /// <summary>
        /// Registration happens in the constructor so the services exist before InitScene and
        /// OpenScene. The IMenuListMsg registration requires ISendMsgMobile to already hold a
        /// UnityMobileMsgControll; otherwise the as-cast registers null.
        /// </summary>
        public AnatomyMobielScene0()
        {
            //初始化需要加载的bundles
            assetBundles = new string[]
            {
                "bundles/ui/common",
                "bundles/ui/objectShower",
                "bundles/ui/anatomy/windows",
                "bundles/ui/anatomy/SpecialUI",
            };
            //---------------------------------- 手机端专用
            SimpleContext.Regist<IMenuListMsg>((IMenuListMsg)(SimpleContext.Get<ISendMsgMobile>() as UnityMobileMsgControll));
            markPointCtrl = new AnatomyMarkPointCtrl();
            SimpleContext.Regist<IMarkPointCtrl>(markPointCtrl);

            modelLoader = new ARModelLoader();
            SimpleContext.Regist<IModelLoader>(modelLoader);
            //------------------------------------
            SimpleContext.Regist<AnatomyUIController>(new AnatomyUIController());
            SimpleContext.Regist<ImageManagerController>(new ImageManagerController("ScreenShot", "NoteConfig.json"));
            
        }

        public override void InitScene()
        {
            // Clicks go through the one-argument LoadSelectData, which ignores a repeat click on
            // the same object.
            this.anatomyViewModel.ClickObject += LoadSelectData;
            CameraControlManager.Instance.OnInit();
            //初始化
            arBookCtrl = new ARBookMenuControl();
            arBookCtrl.MaxSize = ReceiveMsg.initSize;
            // Both lambdas below capture these: StartARAction stores the caller's callback and
            // start time, and finishAction reads them when loading ends.
            System.Action openARAction = null;
            float time = 0;
            // false restarts ARModelLoad, so loading repeats until the controller reports true.
            // true logs the elapsed time, runs the stored callback, hides the wait page and clears
            // lastObj so the next click is handled even on the same object.
            arBookCtrl.finishAction = (p) =>
            {
                if (!p)
                {
                    StartCoroutine(arBookCtrl.ARModelLoad());
                }
                else
                {
                    Debug.Log("========时间：" + (Time.time - time));
                    //初始化完成，关闭启动ui
                    if (openARAction != null)
                    {
                        openARAction();
                    }
                    ManagerCenter.Dispatch(ProtocalConst.UI, ProtocalConst.UI_HIDE, "WaitPage");
                    lastObj = null;
                }
            };
            // When StartARAction returns false, the callback runs at once, without the wait page
            // or any loading.
            ReceiveMsg.StartARAction = (p) =>
            {
                if (arBookCtrl.StartARAction())
                {
                    time = Time.time;
                    openARAction = p;
                    ManagerCenter.Dispatch(ProtocalConst.UI, ProtocalConst.UI_SHOW, "WaitPage");
                    StartCoroutine(arBookCtrl.ARModelLoad());
                }
                else
                    p();
            };

        }

        //协程调度
        public override IEnumerator OpenScene()
        {
            ActiveProgressBar(true);
            //加载包体
            yield return LoadBundles(assetBundles);

            //激活主相机
            ManagerCenter.Dispatch(ProtocalConst.CAMERA, CameraProtocalConst.CAM_ACTIVE_CAMERA, "ROTATE_CAMERA");
            //激活灯光
            ManagerCenter.Dispatch(ProtocalConst.CAMERA, CameraProtocalConst.CAM_LIGHT, true);
            ActiveProgressBar(false);

            // Runs only after the bundles have finished loading, and before the UI panels are
            // shown.
            AnatomyManager.Instance.OnInitialized();
            showUI();
            // The external callback fires last, once camera, light and UI are ready.
            if (ReceiveMsg.SenceFinish != null)
            {
                ReceiveMsg.SenceFinish();
            }

        }

        private void showUI()
        {
            //加载解剖信息UI
            ManagerCenter.Dispatch(ProtocalConst.UI, ProtocalConst.UI_SHOW, "AnatomyInfoPanel");

            //UI窗口解剖工具栏和脏器UI的显示
            ManagerCenter.Dispatch(ProtocalConst.UI, ProtocalConst.UI_SHOW, "AnatomyToolBar");
            ManagerCenter.Dispatch(ProtocalConst.UI, ProtocalConst.UI_SHOW, "AnatomyModelButton");
        }

        void ShowAnatomyToolBar()
        {
            Debug.Log("=================loaded sucess!");
        }


        public override void UnloadScene()
        {
            Debug.Log("===============退出场景===============");
            //模型黑色蒙版
            SceneObjctManager.Instance.Clear();
            //视频清除
            for (int i = 0; i < dynamicAddObject.Count; i++)
            {
                GameObject.Destroy(dynamicAddObject[i]);
                dynamicAddObject[i] = null;
            }
            dynamicAddObject.Clear();

            //进度条置0
            if (mOnProgress != null)
            {
                mOnProgress(0f);
                mOnProgress = null;
            }
            if (progressBar != null)
                progressBar.Progress = 0f;
            //删除模型
            AnatomyManager.Instance.Unload();
            DataManager.Instance.Clear();
            lastObj = null;

            //清空ar
            if (arBookCtrl != null)
            {
                arBookCtrl.Clear();
            }
            // UnityQuit is called after all scene state above is released; unused assets and a GC
            // pass come last.
            SimpleContext.Get<ISendMsgMobile>().UnityQuit();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }


        GameObject lastObj = null;
        private void LoadSelectData(GameObject _new)
        {
            //赋值模型信息
            if (lastObj != _new)
            {
                LoadSelectData(null, _new);
                lastObj = _new;
            }
        }
        /// <summary>
        /// Collects hot-zone IDs across clicks while the right multi-select button is active;
        /// otherwise it holds only the latest one.
        /// </summary>
        List<string> hotIdList = new List<string>();
        /// <summary>
        /// 调节UI状态，赋值模型信息到UI
        /// </summary>
        private void LoadSelectData(GameObject _old, GameObject _new)
        {
            // A null selection restores the current model's overall information.
            if (_new == null)
            {
                this.anatomyViewModel.ModelInfo.Value = this.anatomyViewModel.CurrentModelInfomation; return;
            }
            modelRealtaionInfoList = AnatomyManager.Instance.CurrentModelControl.ModelRealtaionInfoList;
            modelExtensionInfoList = AnatomyManager.Instance.CurrentModelControl.ModelExtensionInfoList;
            unityMsgCtrl = SimpleContext.Get<IMenuListMsg>();
            modelHotPointList = AnatomyManager.Instance.CurrentModelControl.ModelHotPointList;
            if (modelRealtaionInfoList == null)
                return;

            string resumeID = null;
            //获取ID
            modelRealtaionInfoList.GetResumeID(_new.name);
            // Finds the first relation entry whose Id equals the clicked object's name; its
            // ResumeId links to an extension entry.
            for (int i = 0; i < modelRealtaionInfoList.InfoList.Count; i++)
            {
                if (_new.name.Equals(modelRealtaionInfoList.InfoList[i].Id))
                {
                    Debug.Log("关联信息resumeID:" + modelRealtaionInfoList.InfoList[i].ResumeId);
                    resumeID = modelRealtaionInfoList.InfoList[i].ResumeId;
                    break;
                }
            }
            Debug.Log("点击对象name:" + _new.name + " ,关联信息resumeID:" + (resumeID == null ? "为空" : resumeID));
            #region 热区关联菜单
            // A hot-zone object, where ContainsID returns "HT", sends the menu for all collected
            // IDs and skips the description lookup. For example, with multi-select on, clicking A
            // then B sends [A, B]; with it off, clicking C sends [C].
            if (modelHotPointList != null && modelHotPointList.ContainsID(_new.name) == "HT")
            {
                if (!anatomyViewModel.RightMultiBtnActive.Value)
                {
                    hotIdList.Clear();
                }
                if (!hotIdList.Contains(_new.name))
                {
                    hotIdList.Add(_new.name);
                }
                //根据ID，去找该ID目录树的根节点
                ModelMenuMsgControl.Instance.SendMsgBy(AnatomyManager.Instance.CurrentModelControl.TreeMenuDataList, hotIdList, unityMsgCtrl, null);
                return;
            }
            #endregion
            // With no linked ResumeId, the current model's own information is shown instead.
            if (resumeID == null || string.IsNullOrEmpty(resumeID))
            {
                if (AnatomyManager.Instance.CurrentModelControl != null)
                {
                    anatomyViewModel.ModelInfo.Value = AnatomyManager.Instance.CurrentModelControl.ModelInfomation;
                }
                return;
            }
            if (modelExtensionInfoList == null)
                return;
            ModelExtensionInfo info = null;
            // Finds the first extension entry whose Id equals the ResumeId; if none matches, the
            // view model is left unchanged.
            for (int i = 0; i < modelExtensionInfoList.InfoList.Count; i++)
            {
                if (resumeID.Equals(modelExtensionInfoList.InfoList[i].Id))
                {
                    info = modelExtensionInfoList.InfoList[i];
                    break;
                }
            }
            if (info == null)
                return;

            Debug.Log("模型信息:" + info.Id);

            // Copies the extension's names, audio path and content into a new ModelInfomation for
            // the info panel.
            ModelInfomation mi = new ModelInfomation
            {
                Id = info.Id,
                NameCN = info.NameCN,
                NameEN = info.NameEN,
                AudioPath = info.audioPath,
                Resume = info.Content
            };
            anatomyViewModel.ModelInfo.Value = mi;

        }
    }
}
