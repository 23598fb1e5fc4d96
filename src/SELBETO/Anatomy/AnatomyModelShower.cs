/*
 * Loads an anatomy model bundle into a persistent Root object and turns ray-cast clicks into
 * selection, menu and camera actions on a shared AnatomyOperation. LoadAsynAllAssets reads the
 * ModelAssets description, derives the starting camera data, instantiates each listed model and
 * registers one AnatomyModelView per MeshCollider, keyed by GameObject name. Click input then
 * reaches ClickObject, which drives AnatomyOperation.Select, and ClickedObject, which reports the
 * clicked object and its state to the menu through the view model. Freeze and UnFreeze detach and
 * reattach the same input and message handlers, and Unload or UnloadRoot tear the operation down.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    public class AnatomyModelShower : AnatomyModelShowerBase
    {
        /// <summary>
        /// Shared input source whose click, press and release events are subscribed in the
        /// constructor and UnFreeze and removed in Freeze and Unload; those calls must stay paired,
        /// because a handler added twice to a delegate runs twice per click.
        /// </summary>
        protected RayCast rayCast;

        protected AnatomyViewModel AnatomyViewModel;

        public AnatomyModelShower()
        {
            AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();


            rayCast = SimpleContext.Get<RayCast>();
            // ClickObject is added before ClickedObject on the same event, and delegates run in
            // subscription order, so by the time ClickedObject reads a view's HightlightState,
            // Select has already run for that click.
            rayCast.ClickEvent += ClickObject;
            rayCast.ClickEvent += ClickedObject;
            rayCast.ClickDownEvent += ClickDown;
            rayCast.ClickUpEvent += ClickUp;
            
            // HideOther raises HideOhterEvent after hiding, and DbClickObject broadcasts FORCUS,
            // so both routes end in Forcus moving the camera.
            anatomyOperation.HideOhterEvent += Forcus;
            messager.AddListener(AnatomyMessageType.FORCUS.ToString(), Forcus);


            // 選中模型View
            this.AnatomyViewModel.SelectModelEvent += this.ClickObject;
            this.AnatomyViewModel.ClickedBtnState += this.ClickedObject;
        }

        /// <summary>
        /// 視角移到模型位置
        /// </summary>
        protected virtual void Forcus()
        {
            // Targets the last clicked view when there is one, and otherwise the whole Root, for
            // example after Select toggled the view off or anatomy mode hid it and nulled
            // CurrentClickView.
            if (anatomyOperation.CurrentClickView != null)
            {
                cameraController.MoveToTarget(anatomyOperation.CurrentClickView.Trans.gameObject);
            }
            else
            {
                cameraController.MoveToTarget(Root.gameObject);
            }
        }


        public override IEnumerator LoadAsynAllAssets(string _bundleId)
        {
            ModelAssetsInfo modelAssetsInfo = null;
            string assetId = this.BundleInfo.BundlePath;
            // The coroutine waits on this load; the progress callback is ignored and the result is
            // cast from object, so an entry of another type throws at the cast.
            yield return resLoad.LoadAssetAsyn(assetId + "/ModelAssets", (p) => { }, (o) =>
            {
                modelAssetsInfo = (ModelAssetsInfo) o;
            });
            Debug.Log("ModelAssets路径： " + assetId + "/ModelAssets" + modelAssetsInfo);
            // Without a ModelAssets description nothing is built: no camera data, no Root and no
            // views.
            if (modelAssetsInfo == null)
                yield break;
            
            this.initCameraData = new CameraBasicData()
            {
                InitAngle = modelAssetsInfo.InitAngle,
                InitDis = modelAssetsInfo.InitDis,
                Position = modelAssetsInfo.Position
            };

            // Adds a distance that grows as the screen narrows: aspect 16/9 adds about 0.84, while
            // a portrait aspect of 0.5 adds 3.0 to the start distance.
            this.initCameraData.InitDis += 1.5f / cameraController.CurrentCamera.aspect;
            
            AnatomyViewModel.CurrentCameraBasicData.Value = this.initCameraData;
            
            Debug.Log(assetId + "/ModelAssets");
            // Root outlives scene loads and is the camera target Forcus falls back to when no part
            // is clicked.
            Root = new GameObject("Root");
            Object.DontDestroyOnLoad(Root);
            float time1 = Time.realtimeSinceStartup;

            for (int i = 0; i < modelAssetsInfo.ModelAssets.Count; i++)
            {
                GameObject originModel = null;
                yield return resLoad.LoadAssetAsyn(assetId + "/" + modelAssetsInfo.ModelAssets[i].Id, (p) => { },
                    (o) => originModel = (GameObject) o);
                
                GameObject model = GameObject.Instantiate(originModel);
                // Only MeshCollider children become parts; a mesh without one gets no view and is
                // never registered with the operation.
                Collider[] colliders = model.GetComponentsInChildren<MeshCollider>();
                foreach (var item in colliders)
                {
                    var view = new AnatomyModelView(anatomyOperation, item.transform);
                    var modelLight = item.gameObject.GetComponent<AnatomyModelLight>();
                    if (modelLight != null)
                    {
                        view.AddOtherLight(modelLight);
                    }

                    // Registered by GameObject name, the key that Select, GetView and Hide use
                    // later; when two parts share a name, AddView keeps the first and ignores the
                    // rest.
                    anatomyOperation.AddView(item.gameObject.name, view);

                    var ctrl = item.gameObject.AddComponent<AnatomyModelController>();
                    ctrl.AnatomyOperation = anatomyOperation;
                }
                
                model.transform.parent = Root.transform;
            }

            float time2 = Time.realtimeSinceStartup;
            // With EasyAR on, the camera is not reset here.
            if (!AnatomyViewModel.OpenEasyAR.Value)
                ResetCamera();
            
            Debug.Log("模型创建时间：" + (time2 - time1));

            // The views and EnableAnim are published only when at least one part was registered;
            // an empty load leaves their previous values untouched.
            if (anatomyOperation.allModelViews.Count > 0)
            {
                this.AnatomyViewModel.CurrentAnatomyModelViews.Value =
                    anatomyOperation.allModelViews.ToList();
                AnatomyViewModel.EnableAnim.Value = false;
            }
        }

        public override void Unload()
        {
            base.Unload();
            rayCast.ClickEvent -= ClickObject;
            rayCast.ClickEvent -= ClickedObject;
            rayCast.ClickDownEvent -= ClickDown;
            rayCast.ClickUpEvent -= ClickUp;

            if (anatomyOperation != null)
            {
                // Clear must run before Dispose: Clear disposes each view while allModelViews
                // still holds it, and Dispose then empties the lists and also detaches the
                // operation's message listeners.
                anatomyOperation.Clear();
                anatomyOperation.HideOhterEvent -= Forcus;
                anatomyOperation.Dispose();
            }

            if (messager != null)
            {
                messager.RemoveListener(AnatomyMessageType.FORCUS.ToString(), Forcus);
            }

            // Empties the published list object itself, so anything still holding that list sees
            // it empty.
            AnatomyViewModel.CurrentAnatomyModelViews.Value.Clear();
            
            // 選中模型View
            this.AnatomyViewModel.SelectModelEvent -= this.ClickObject;
            this.AnatomyViewModel.ClickedBtnState -= this.ClickedObject;
        }

        public override void UnloadRoot()
        {
            // Tears down only the operation; unlike Unload, the input, FORCUS and view-model
            // subscriptions remain attached.
            base.UnloadRoot();
          
            if (anatomyOperation != null)
            {
                anatomyOperation.Clear();
                anatomyOperation.HideOhterEvent -= Forcus;
                anatomyOperation.Dispose();
            }
        }

        public override void Freeze()
        {
            // Pauses interaction while keeping every loaded view, so UnFreeze can resume without
            // reloading; the view-model selection events stay subscribed during the freeze.
            base.Freeze();
            anatomyOperation.RemoveListener();
            rayCast.ClickEvent -= ClickedObject;
            rayCast.ClickEvent -= ClickObject;
            rayCast.ClickDownEvent -= ClickDown;
            rayCast.ClickUpEvent -= ClickUp;

            anatomyOperation.HideOhterEvent -= Forcus;
            messager.RemoveListener(AnatomyMessageType.FORCUS.ToString(), Forcus);
            Debug.Log("解剖模型----冻结！");
        }

        public override void UnFreeze()
        {
            // Reattaches in the constructor's order, keeping ClickObject ahead of ClickedObject,
            // and republishes the registered views to the view model.
            base.UnFreeze();
            anatomyOperation.AddListener();
            rayCast.ClickEvent += ClickObject;
            rayCast.ClickEvent += ClickedObject;
            rayCast.ClickDownEvent += ClickDown;
            rayCast.ClickUpEvent += ClickUp;

            anatomyOperation.HideOhterEvent += Forcus;
            messager.AddListener(AnatomyMessageType.FORCUS.ToString(), Forcus);
            
            if (anatomyOperation.allModelViews.Count > 0)
            {
                this.AnatomyViewModel.CurrentAnatomyModelViews.Value =
                    anatomyOperation.allModelViews.ToList();
                AnatomyViewModel.EnableAnim.Value = false;
                Debug.Log("解剖模型----解冻！");
            }
        }

        protected void ClickDown(GameObject _obj)
        {
            // The camera is locked on press only in drag mode; ClickUp checks the same flag, so
            // the lock is released unless EnableDrag changes between press and release.
            if (!anatomyOperation.EnableDrag)
            {
                return;
            }
            ManagerCenter.Dispatch(1, "CAM_LOCK", null);
        }

        protected void ClickUp(GameObject _obj)
        {
            if (!anatomyOperation.EnableDrag)
            {
                return;
            }
            ManagerCenter.Dispatch(1, "CAM_UNLOCK", null);
        }

        /// <summary>
        /// 選中模型View
        /// </summary>
        /// <param name="obj"></param>
        private void ClickedObject(object obj, bool op)
        {
            // Only a GameObject is handled: op true selects it through ClickObject, while op false
            // clears the whole selection rather than deselecting just that object; other types are
            // ignored.
            if (obj.GetType() == typeof(GameObject))
            {
                if (op)
                {
                    ClickObject((GameObject) obj);
                }
                else
                {
                    ClickObject(null);
                }
            }
        }


        protected virtual void ClickObject(GameObject _obj)
        {

            // A null click clears every selection, the model info and the current object;
            // otherwise Select toggles the named part, so clicking a part that is already selected
            // deselects it.
            if (_obj == null)
            {
                anatomyOperation.Select();

                this.AnatomyViewModel.ModelInfo.Value = null;

                this.AnatomyViewModel.currentSelectObject.Value = null;

                if (this.AnatomyViewModel.ClickObject != null)
                    this.AnatomyViewModel.ClickObject(null);

                return;
            }

            anatomyOperation.Select(_obj.name);

            this.AnatomyViewModel.currentSelectObject.Value = _obj;

            if (this.AnatomyViewModel.ClickObject != null)
                this.AnatomyViewModel.ClickObject(_obj);
        }

        public void DbClickObject(GameObject _obj)
        {
            // Because Select toggles, double-clicking a selected part deselects it; the FORCUS
            // broadcast then reaches Forcus with a null CurrentClickView, and the camera moves to
            // Root.
            anatomyOperation.Select(_obj.name);
            this.AnatomyViewModel.currentSelectObject.Value = _obj;

            messager.Broadcast(AnatomyMessageType.FORCUS.ToString());
        }

        /// <summary>
        /// 選中模型View， 打開菜單欄
        /// </summary>
        /// <param name="_obj"></param>
        protected virtual void ClickedObject(GameObject _obj)
        {
            // Runs only while the menu is open and a ClickedObjState handler is set, testing in
            // order an empty click, a hotspot, a registered part, a shown mark point, and finally
            // anything else, which is reported with true.
            if (AnatomyViewModel.MenuListActive.Value && AnatomyViewModel != null &&
                  this.AnatomyViewModel.ClickedObjState != null)
            {
                // 菜單欄狀態打開，點中的 obj 為null
                if (_obj == null)
                {
                    // An empty click reports the previously clicked object, or null, with false,
                    // and then forgets it.
                    if (this.AnatomyViewModel.currentClickObject.Value != null)
                    {
                        this.AnatomyViewModel.ClickedObjState(this.AnatomyViewModel.currentClickObject.Value, false);
                    }
                    else
                    {
                        this.AnatomyViewModel.ClickedObjState(null, false);
                    }
                    this.AnatomyViewModel.currentClickObject.Value = _obj;
                    return;
                }

                Debug.Log("点击:" + _obj.name);
                
                // A hotspot mark returns before any state callback, so currentClickObject keeps
                // its previous value.
                var markPointCtrl = (SimpleContext.Get<IMarkPointCtrl>() as AnatomyMarkPointCtrl);
                // 当前模型为热点
                if (markPointCtrl != null && markPointCtrl.GetMarkType(_obj.name) == "HT")
                {
                    Debug.Log($"热点：{_obj.name}");
                    return;
                }

                // A registered part is reported with its current highlight state, clears any mark
                // effect and becomes the remembered click.
                var view = anatomyOperation.GetView(_obj.name);
                
                // 选中模型
                if (view != null)
                {
                    AnatomyModelView modelView = view as AnatomyModelView;
                    if (this.AnatomyViewModel.ClickedObjState != null && modelView != null)
                    {
                        this.AnatomyViewModel.ClickedObjState(_obj, modelView.HightlightState);
                    }

                    if (markPointCtrl != null)
                        markPointCtrl.ClearMarkEffect();
                    this.AnatomyViewModel.currentClickObject.Value = _obj;
                    return;
                }

                // 选中标识点
                if (markPointCtrl != null && markPointCtrl.PointShow)
                {
                    // 如果之前选择了模型， 取消选择高亮状态
                    if (this.AnatomyViewModel.currentClickObject.Value != null)
                    {
                        // A mark point takes over from a previously clicked part: that part is
                        // unhighlighted and forgotten before the mark state is reported.
                        view = anatomyOperation.GetView(this.AnatomyViewModel.currentClickObject.Value.name);
                        if (view != null)
                        {
                            AnatomyModelView modelView = view as AnatomyModelView;
                            if (modelView != null)
                                modelView.SetNoHighlight();
                            this.AnatomyViewModel.currentClickObject.Value = null;

                        }
                    }

                    Debug.Log("标识点：" + markPointCtrl.GetMarkState(_obj.name));

                    if (this.AnatomyViewModel.ClickedObjState != null)
                        this.AnatomyViewModel.ClickedObjState(_obj, markPointCtrl.GetMarkState(_obj.name));

                    return;
                }

                // 什么都不选中
                if (this.AnatomyViewModel.ClickedObjState != null)
                    this.AnatomyViewModel.ClickedObjState(_obj, true);
            }
        }
    }
}
