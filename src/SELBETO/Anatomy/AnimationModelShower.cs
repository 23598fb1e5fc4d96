/*
 * Builds an animated anatomy scene from an asset bundle and wires each mesh into the shared
 * AnatomyOperation. LoadAsynAllAssets reads the ModelAssets manifest, sets the initial camera data
 * and instantiates each listed model under one persistent Root. Every MeshCollider child gets an
 * AnatomyModelView and a drag controller. Once all models exist, it resets the scene, loads the
 * animation table and hands it to the AnimationViewModel obtained at construction. Freeze,
 * UnFreeze, Reset and Unload extend the base behaviour by toggling the animation flag and by
 * stopping or resetting that view model.
 */
namespace SELBETO.Anatomy
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;
    /// <summary>
    /// 动画视图
    /// </summary>
    public class AnimationModelShower : AnatomyModelShower
    {

        protected AnimationListInfo animListInfo;

        private AnimationViewModel animVM;


        public AnimationModelShower() : base()
        {
            // Resolved once per instance; every override below, and SetAnim, works through this
            // view model.
            animVM = ViewModelBinder.Get<AnimationViewModel>();
        }

        /// <summary>
        /// 异步资源加载
        /// </summary>
        /// <param name="_bundleId"></param>
        /// <returns></returns>
        public override IEnumerator LoadAsynAllAssets(string _bundleId)

        {
            /*初始化参数*/
            ModelAssetsInfo modelAssetsInfo;
            string bundlePath = BundleInfo.BundlePath;
            modelAssetsInfo = null;

            yield return resLoad.LoadAssetAsyn(bundlePath + "/ModelAssets", (p) => { }, (o) => { modelAssetsInfo = o as ModelAssetsInfo; });
            /*初始化镜头数据*/
            if (modelAssetsInfo == null) yield break;
            initCameraData = new CameraBasicData();
            initCameraData.InitAngle = modelAssetsInfo.InitAngle;
            initCameraData.InitDis = modelAssetsInfo.InitDis;
            initCameraData.Position = modelAssetsInfo.Position;
            // Adds the reciprocal of the camera aspect to the distance. For a 16:9 camera (aspect
            // about 1.78) this adds about 0.56; for a 9:16 portrait camera it adds about 1.78, so
            // narrower screens start further away.
            initCameraData.InitDis += 1f / cameraController.CurrentCamera.aspect;
            AnatomyViewModel.CurrentCameraBasicData.Value = initCameraData;
            Debug.Log("最佳距离" + initCameraData.InitDis);
            Root = new GameObject("Root");
            // Root survives scene loads, so the models it parents stay alive until they are
            // removed explicitly.
            GameObject.DontDestroyOnLoad(Root);
            float startTime = Time.realtimeSinceStartup;
            int index = 0;
            while (index < modelAssetsInfo.ModelAssets.Count)
            {
                GameObject _obj = null;
                yield return resLoad.LoadAssetAsyn(bundlePath + "/" + modelAssetsInfo.ModelAssets[index].Id, (p) => { }, (o) => { _obj = o as GameObject; });
                /*模型初始化*/
                GameObject _model = GameObject.Instantiate(_obj);
                _model.AddComponent<UnityAnimationCtrl>();
                _model.transform.parent = Root.transform;
                _model.transform.localPosition = Vector3.zero;

                MeshCollider[] meshColliders = _model.GetComponentsInChildren<MeshCollider>();
                foreach (var meshCollider in meshColliders)
                {
                    // Each MeshCollider gets its own view, registered under its GameObject name,
                    // plus a controller bound to the same operation. Dragging that mesh therefore
                    // goes through this operation's EnableDrag and MoveObject.
                    AnatomyModelView modelView = new AnatomyModelView(anatomyOperation, meshCollider.transform);

                    AnatomyModelLight _light = meshCollider.gameObject.GetComponent<AnatomyModelLight>();
                    if (_light != null)
                    {
                        modelView.AddOtherLight(_light);
                    }

                    anatomyOperation.AddView(meshCollider.gameObject.name, modelView);
                    AnatomyModelController anatomyController = meshCollider.gameObject.AddComponent<AnatomyModelController>();
                    anatomyController.AnatomyOperation = anatomyOperation;

                }
                // Waits one frame after each model, so instantiation is spread over frames rather
                // than done all at once.
                yield return null;
                index++;
            }


            float endTime = Time.realtimeSinceStartup;
            Debug.Log("模型创建时间：" + (endTime - startTime));
            // Reset runs before the animation table loads, so the base reset and the Stop delegate
            // act on the freshly built views.
            Reset();
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<AnimationListInfo>(ModelPath + "/", "table_Animation");
            animListInfo = MonoSingleton<DataManager>.Instance.GetTable<AnimationListInfo>("table_Animation");
            AnatomyViewModel.CurrentAnatomyModelViews.Value = anatomyOperation.allModelViews.ToList();
            SetAnim();

        }

        /// <summary>
        /// Hands the loaded table to the view model and turns the animation flag on. UnFreeze calls
        /// it again and reuses the table stored during loading.
        /// </summary>
        protected void SetAnim()

        {
            animVM.AnimListInfo = animListInfo;
            Debug.Log("动画列表数据：" + animListInfo);
            AnatomyViewModel.EnableAnim.Value = true;
        }


        public override void Reset()
        {
            base.Reset();
            animVM.Stop?.Invoke();
        }

        public override void Freeze()
        {
            base.Freeze();
            AnatomyViewModel.EnableAnim.Value = false;
            Debug.Log("动画模型----冻结！");
        }

        public override void UnFreeze()
        {
            base.UnFreeze();
            // Resets the animation view model before SetAnim turns animation back on.
            animVM.Reset?.Invoke();
            SetAnim();
            Debug.Log("动画模型解冻！");
        }

        public override void Unload()
        {
            base.Unload();
            animVM.Reset?.Invoke();
            // Besides the base unload, this also asks the event centre to hide the animation play
            // panel.
            ManagerCenter.Dispatch(EventQueueName.EventCenter, EventMessageDef.UI_HIDE, "AnimationPlayPanel");
        }

    }

}
