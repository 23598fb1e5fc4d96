/*
 * Keeps the parts of a loaded model in one place and lets the user select, hide, show, reset and
 * restore them. Touch input, the public select, hide and show calls, and saved view data all end
 * up in ShowObjectManager. It shares one selection list and one hidden list with undoable command
 * objects, and it tells listeners about changes through its Action fields. ModelSignInfoManager
 * creates, updates each frame and disposes label objects for each transform. DistanceLine draws a
 * line from its own transform to an end pointer and labels it with the length in metres or
 * centimetres.
 */
namespace SELBETO {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using UnityEngine;
    using UnityEngine.Events;
    using SELBETO.UI;
    using Ionic.Zip;
    using SELBETO;
    using DG.Tweening;
    using HighlightingSystem;
    using Loxodon.Framework.Views;
    using Loxodon.Framework.Localizations;
    using Loxodon.Framework.Binding;
    using Loxodon.Framework.Binding.Contexts;
    using Loxodon.Framework.ViewModels;
    using Loxodon.Framework.Views.Lifecycle;
    using TouchScript;
    using TouchScript.Behaviors.UI;
    using Loxodon.Framework.Binding.Builder;
    using UnityEngine.Networking;
    using Object = UnityEngine.Object;
    using Loxodon.Framework.Commands;
    using UnityEngine.EventSystems;
    using TouchScript.InputSources;
    using TouchScript.Utils;
    using Loxodon.Framework.Asynchronous;
    using UnityEngine.SceneManagement;
    /// <summary>
    /// Scene-wide singleton that stores every part view of the current model by id and in a flat
    /// list. It holds the current selection and the hidden set, and it routes hide, show and move
    /// actions through ExcuteCommand from CommandManagerBase.
    /// </summary>
    public class ShowObjectManager : CommandManagerBase, ISingleton, IDisposable {
        private ITouchEvent touchEvent;
        private IFileOperation systemFileOperation;
        private RaycastUtil raycast;
        /// <summary>
        /// The view picked by the previous click. Clicking it again deselects it instead of
        /// selecting it a second time.
        /// </summary>
        private IShowObjectView mLastClickedObject;
        private IShowObjectView mCurrentClickedObject;
        /// <summary>
        /// Listeners get the newly selected view, or null whenever the selection is cleared or a
        /// view is deselected.
        /// </summary>
        public Action<IShowObjectView> ClickObjectAction;
        public Action ResetAction;
        public Action ShowAllAction;
        public Action UnloadAction;
        public IShowObjectView CurrentClickedObject {
            get {
                return this.mCurrentClickedObject;
            }
        }
        private Dictionary<IShowObjectView, ModelData> dicObjectViewData = new Dictionary<IShowObjectView, ModelData>();
        /// <summary>
        /// Maps id to view. RegistObject fills it and keeps the first view for an id. Clear empties
        /// it.
        /// </summary>
        public Dictionary<string, IShowObjectView> dicAllView = new Dictionary<string, IShowObjectView>();
        /// <summary>
        /// Each registered view appears only once, because RegistObjectView skips duplicates.
        /// SelectReverse, HideOther, ResetAll and the disassemble toggle walk this list.
        /// </summary>
        private SimpleList<IShowObjectView> AllObjectViews = new SimpleList<IShowObjectView>();
        /// <summary>
        /// The same list instance is handed to CmdHideObject, CmdShowObject and CmdShowAll.
        /// ShowAll, ResetAll and Clear empty it, and the reverse-select, hide-other and view-string
        /// methods read it.
        /// </summary>
        private SimpleList<IShowObjectView> HideObjectViews = new SimpleList<IShowObjectView>();
        /// <summary>
        /// The current selection in both modes. In single mode the selection code leaves at most
        /// one view in it, but SelectSameType and SelectReverse can add more.
        /// </summary>
        private SimpleList<IShowObjectView> multiSelectionObjects = new SimpleList<IShowObjectView>();
        /// <summary>
        /// Only settable from outside. SetViewState turns it on for a moment and then puts back the
        /// earlier value.
        /// </summary>
        private bool mIsMultiSelection = false;
        public bool IsMultiSelection {
            set { this.mIsMultiSelection = value; }
        }
        /// <summary>
        /// Resolved through MonoSingletonProperty, so every caller shares one component.
        /// </summary>
        public static ShowObjectManager Instance {
            get {
                return MonoSingletonProperty<ShowObjectManager>.Instance;
            }
        }
        private ShowModelLoader modelLoader;
        public ShowModelLoader ModelLoader {
            get { return this.modelLoader; }
        }
        private ModelDataHandle modelDataHandle;
        public ModelDataHandle ModelDataHandle {
            get { return modelDataHandle; }
        }

        public void Dispose() {
            MonoSingletonProperty<ShowObjectManager>.Dispose();
        }

        /// <summary>
        /// The loader is built with the same ModelDataHandle exposed by ModelDataHandle, so loaded
        /// data and later lookups go through one object.
        /// </summary>
        public void OnSingletonInit() {
            raycast = new RaycastUtil();

            modelDataHandle = new ModelDataHandle();
            modelLoader = new ShowModelLoader(modelDataHandle);
        }

        /// <summary>
        /// Must run before Update does anything, since Update returns at once while touchEvent is
        /// null. GetJsonData depends on systemFileOperation being fetched here.
        /// </summary>
        public void OnCreate() {
            this.OnSingletonInit();
            this.systemFileOperation = SimpleContext.Get<IFileOperation>();
            this.touchEvent = SimpleContext.Get<ITouchEvent>();
        }

        /// <summary>
        /// Tears down the singleton and then releases the loader and data handle created in
        /// OnSingletonInit.
        /// </summary>
        private void OnDisable() {
            Dispose();
            raycast = null;
            modelLoader.Dispose();
            modelDataHandle.Dispose();
        }

        private bool mIsAnatomyMode = false;
        public bool IsAnatomyMode {
            get { return mIsAnatomyMode; }
            set { mIsAnatomyMode = value; }
        }

        private bool mIsDisassemble = false;
        public bool IsDisassemble {
            get { return mIsDisassemble; }
            // Assigning the property pushes the flag to every registered view's IsDragEnable.
            // Clear and ResetAll write the field directly, so they skip this step.
            set { mIsDisassemble = value; SetDisassembleMode(mIsDisassemble); }
        }

        public GameObject RootShowObject {
            get {
                return modelLoader.RootObject;
            }
        }

        private void Awake() {
        }

        private Vector2 deltaPos;
        private Ray _ray;
        // Update is called once per frame
        private void Update() {
            if(touchEvent == null) {
                return;
            }
            if(raycast != null) {
                if(CameraManage.Instance.CurrentCamera == null) {
                    return;
                }
                deltaPos = touchEvent.TouchDeltaPosition;
                // Any movement above 0.001 this frame skips the test, so moving the finger never
                // clears the selection.
                if(deltaPos.magnitude > 0.001f) {
                    return;
                }

                if(touchEvent.TouchDown) {
                    _ray = CameraManage.Instance.CurrentCamera.ScreenPointToRay(touchEvent.TouchPosition);
                    // Casts up to 100 units from the current camera through the touch point.
                    raycast.UpdateRaycast(_ray, 100f, 1);
                    RaycastHit hit = raycast.GetHit();
                    if(hit.collider == null) {
                        // A touch over UI that misses the model must not clear the selection, so
                        // the method returns here.
                        if(SELBETO.UI.UIUtil.CheckUIRayCast()) {
                            return;
                        }
                        if(ClickObjectAction != null) {
                            ClickObjectAction(null);
                        }
                        UnSelectObject();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// UnloadAction fires first, and the selection is reset while the views still exist. Only
        /// after that are the model unloaded, the lookups and undo history emptied, and both mode
        /// flags turned off.
        /// </summary>
        public void Clear() {
            if(UnloadAction != null) {
                UnloadAction();
            }
            UnSelectObject();
            modelLoader.UnloadModel();
            dicAllView.Clear();
            this.AllObjectViews.Clear();
            this.HideObjectViews.Clear();
            undoCommandList.Clear();
            mIsDisassemble = false;
            mIsAnatomyMode = false;
        }

        /// <summary>
        /// A null array is ignored. Each id goes through the toggle logic of SelectObject. In
        /// single mode, passing ids A then B leaves only B selected, and passing A twice deselects
        /// A.
        /// </summary>
        public void SelectObjects(params string[] _ids) {
            if(_ids == null) {
                return;
            }
            for(int i = 0; i < _ids.Length; i++) {
                SelectObject(_ids[i]);
            }
        }

        /// <summary>
        /// Unknown ids are skipped with no message.
        /// </summary>
        public void SelectObject(string _id) {
            if(this.dicAllView.ContainsKey(_id)) {
                SelectObject(dicAllView[_id]);
            }
        }

        /// <summary>
        /// Adds to the selection without highlighting or notifying, so the caller decides what
        /// happens next. HideObjects and ShowObjects use it this way.
        /// </summary>
        public void AddSelectObject(IShowObjectView _selectObject) {
            if(!this.multiSelectionObjects.Contains(_selectObject)) {
                multiSelectionObjects.Add(_selectObject);
            }
        }
        public void RemoveSelectObject(IShowObjectView _selectObject) {
            if(this.multiSelectionObjects.Contains(_selectObject)) {
                multiSelectionObjects.Remove(_selectObject);
            }
        }
        //单选物体
        public void SelectObject(IShowObjectView _obv) {
            float time = Time.realtimeSinceStartup;
            this.mCurrentClickedObject = _obv;
            // A repeat click resets only this view. Other views in a multi-selection stay
            // highlighted.
            if(mCurrentClickedObject == mLastClickedObject) {
                this.mCurrentClickedObject.DisplayNormal();
                if(this.multiSelectionObjects.Contains(mCurrentClickedObject)) {
                    this.multiSelectionObjects.Remove(mCurrentClickedObject);
                }
                this.mCurrentClickedObject = this.mLastClickedObject = null;
                if(ClickObjectAction != null) {
                    ClickObjectAction(null);
                }
                return;
            } else {//不同的2个物体
                if(mIsMultiSelection) {
                    if(this.multiSelectionObjects.Contains(mCurrentClickedObject)) {
                        this.mCurrentClickedObject.DisplayNormal();
                        this.multiSelectionObjects.Remove(mCurrentClickedObject);
                        if(ClickObjectAction != null) {
                            ClickObjectAction(null);
                        }
                    } else {
                        this.multiSelectionObjects.Add(mCurrentClickedObject);
                        this.mCurrentClickedObject.DisplayHighLight();
                        this.mLastClickedObject = this.mCurrentClickedObject;
                        if(ClickObjectAction != null) {
                            ClickObjectAction(mCurrentClickedObject);
                        }
                    }
                } else {
                    // The list is cleared, but only the previous click is set back to normal.
                    this.multiSelectionObjects.Clear();
                    if(this.mLastClickedObject != null) {
                        this.mLastClickedObject.DisplayNormal();
                    }
                    // Listeners are notified before the new view is highlighted and stored as the
                    // last click.
                    if(ClickObjectAction != null) {
                        ClickObjectAction(this.mCurrentClickedObject);
                    }
                    this.multiSelectionObjects.Add(mCurrentClickedObject);
                    this.mCurrentClickedObject.DisplayHighLight();
                    this.mLastClickedObject = this.mCurrentClickedObject;
                }
            }
            // Every path except the repeat-click one reaches this point. In anatomy mode, whatever
            // is still selected is hidden right away.
            if(mIsAnatomyMode) {
                HideSelectObjects();
            }
            float time1 = Time.realtimeSinceStartup;
            Debug.Log("选中对象耗时:" + (time1 - time).ToString());
        }

        /// <summary>
        /// Every selected view returns to normal display and both click trackers are reset, so the
        /// next click on any view counts as a new selection.
        /// </summary>
        public void UnSelectObject() {
            for(int i = 0; i < this.multiSelectionObjects.Count; i++) {
                this.multiSelectionObjects[i].DisplayNormal();
            }
            this.multiSelectionObjects.Clear();
            this.mCurrentClickedObject = this.mLastClickedObject = null;
        }

        /// <summary>
        /// The selection and the hidden list go into one command run by ExcuteCommand. The first
        /// selected view is then reported, and transparency is removed from the selection.
        /// </summary>
        public void HideSelectObjects() {
            if(this.multiSelectionObjects.Count > 0) {
                IBaseCommand command = new CmdHideObject(this.multiSelectionObjects, this.HideObjectViews);
                this.ExcuteCommand(command);
                // The count is checked again after the command runs, before the first entry is
                // read.
                if(ClickObjectAction != null && multiSelectionObjects.Count > 0) {
                    ClickObjectAction(multiSelectionObjects[0]);
                }

            }
            SetNoTransparent();
        }

        /// <summary>
        /// Mirrors HideSelectObjects with CmdShowObject, but it leaves transparency as it is.
        /// </summary>
        public void ShowSelectObjects() {
            float time1 = Time.realtimeSinceStartup;
            if(this.multiSelectionObjects.Count > 0) {
                IBaseCommand command = new CmdShowObject(this.multiSelectionObjects, this.HideObjectViews);
                this.ExcuteCommand(command);

                if(ClickObjectAction != null && multiSelectionObjects.Count > 0) {
                    ClickObjectAction(multiSelectionObjects[0]);
                }
            }
            float time2 = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Adds every IShowObjectView under the clicked view's parent, including the clicked view
        /// and deeper descendants. It highlights them but does not notify listeners or change the
        /// click trackers. It does nothing with no current click or with a root object.
        /// </summary>
        public void SelectSameType() {
            if(this.mCurrentClickedObject == null) return;
            if(this.mCurrentClickedObject.GameObject.transform.parent == null) return;
            IShowObjectView[] childViews = this.mCurrentClickedObject.GameObject.transform.parent.GetComponentsInChildren<IShowObjectView>();
            for(int i = 0; i < childViews.Length; i++) {
                if(!this.multiSelectionObjects.Contains(childViews[i])) {
                    childViews[i].DisplayHighLight();
                    this.multiSelectionObjects.Add(childViews[i]);
                }
            }
        }

        /// <summary>
        /// Needs a selection. Only views with a MeshCollider are considered, and each of those is
        /// set back to normal. The new selection is the visible ones that were not selected. For
        /// example, with A, B and C, A selected and C hidden, the result is [B].
        /// </summary>
        public void SelectReverse() {
            if(this.multiSelectionObjects.Count <= 0) return;
            //先把反向对象列出来
            List<IShowObjectView> reverseViews = new List<IShowObjectView>();
            for(int i = 0; i < this.AllObjectViews.Count; i++) {
                IShowObjectView objectView = AllObjectViews[i];
                if(objectView.GameObject.GetComponent<MeshCollider>() == null) {
                    continue;
                }
                if(!multiSelectionObjects.Contains(objectView) && !HideObjectViews.Contains(objectView)) {
                    reverseViews.Add(objectView);
                }
                objectView.DisplayNormal();
            }

            this.multiSelectionObjects.Clear();

            for(int i = 0; i < reverseViews.Count; i++) {
                IShowObjectView view = reverseViews[i];
                // Each view is in AllObjectViews once, so this check only keeps the list free of
                // duplicates.
                if(!this.multiSelectionObjects.Contains(view)) {
                    view.DisplayHighLight();
                    this.multiSelectionObjects.Add(view);
                }
            }
        }

        /// <summary>
        /// Called by the IsDisassemble setter. It sets IsDragEnable on every registered view.
        /// </summary>
        public void SetDisassembleMode(bool _flag) {
            for(int i = 0; i < this.AllObjectViews.Count; i++) {
                this.AllObjectViews[i].IsDragEnable = _flag;
            }
        }

        /// <summary>
        /// The start and end positions go into a CmdMoveObject so ExcuteCommand can record the
        /// move.
        /// </summary>
        public void MoveObject(Transform _target, Vector3 _init, Vector3 _finish) {
            IBaseCommand command = new CmdMoveObject(_target, _init, _finish);
            this.ExcuteCommand(command);
        }

        /// <summary>
        /// The command receives the hidden list before the manager empties it, then ShowAllAction
        /// fires. The selection is dropped too.
        /// </summary>
        public void ShowAll() {
            IBaseCommand command = new CmdShowAll(this.HideObjectViews);
            this.ExcuteCommand(command);
            this.multiSelectionObjects.Clear();
            this.HideObjectViews.Clear();
            if(ShowAllAction != null) {
                ShowAllAction();
            }
        }

        /// <summary>
        /// Undo history is cleared first, then each view runs OnReset and ResetAction fires. The
        /// hidden list, the selection and both mode flags are cleared afterwards. The two logged
        /// counts are read after the clears.
        /// </summary>
        public void ResetAll() {
            this.undoCommandList.Clear();
            for(int i = 0; i < this.AllObjectViews.Count; i++) {
                this.AllObjectViews[i].OnReset();
            }
            if(this.ResetAction != null) { this.ResetAction(); }
            this.HideObjectViews.Clear();
            this.multiSelectionObjects.Clear();
            mIsDisassemble = false;
            mIsAnatomyMode = false;
            Debug.Log("HideObjectViews 数量：" + HideObjectViews.Count);
            Debug.Log("multiSelectionObjects 数量：" + multiSelectionObjects.Count);
        }

        /// <summary>
        /// Needs a selection. It collects the collider-bearing views that are neither selected nor
        /// already hidden and hides them in one command. For example, with A selected, B visible
        /// and C hidden, only B is hidden. Every considered view is set to normal and the selection
        /// is emptied.
        /// </summary>
        public void HideOther() {
            if(this.multiSelectionObjects.Count <= 0) return;

            SimpleList<IShowObjectView> hideObjects = new SimpleList<IShowObjectView>();
            for(int i = 0; i < this.AllObjectViews.Count; i++) {
                IShowObjectView objectView = AllObjectViews[i];
                if(objectView.GameObject.GetComponent<MeshCollider>() == null) {
                    continue;
                }
                if(!multiSelectionObjects.Contains(objectView) && !HideObjectViews.Contains(objectView)) {
                    hideObjects.Add(objectView);
                }
                objectView.DisplayNormal();
            }
            IBaseCommand command = new CmdHideObject(hideObjects, HideObjectViews);
            this.ExcuteCommand(command);
            this.multiSelectionObjects.Clear();
        }

        /// <summary>
        /// Applies transparency to each selected view. It does nothing when nothing is selected.
        /// </summary>
        public void SetTransparent() {
            if(this.multiSelectionObjects.Count > 0) {
                for(int i = 0; i < this.multiSelectionObjects.Count; i++) {
                    this.multiSelectionObjects[i].SetTransparent();
                }
            }
        }

        public void SetNoTransparent() {
            if(this.multiSelectionObjects.Count > 0) {
                for(int i = 0; i < this.multiSelectionObjects.Count; i++) {
                    this.multiSelectionObjects[i].SetNoTransparent();
                }
            }
        }

        /// <summary>
        /// Keeps AllObjectViews free of duplicates.
        /// </summary>
        public void RegistObjectView(IShowObjectView _isov) {
            if(this.AllObjectViews.Contains(_isov)) {
                return;
            }
            this.AllObjectViews.Add(_isov);
        }

        /// <summary>
        /// A repeated id is ignored completely, and the second view is not added to AllObjectViews
        /// either.
        /// </summary>
        public void RegistObject(string _id, IShowObjectView _obj) {
            if(!this.dicAllView.ContainsKey(_id)) {
                this.dicAllView.Add(_id, _obj);
                this.RegistObjectView(_obj);
            }
        }

        /// <summary>
        /// Every id must be registered, because the dictionary indexer throws for an unknown id.
        /// The selection is replaced without highlighting and then shown.
        /// </summary>
        public void ShowObjects(params string[] _ids) {
            this.UnSelectObject();
            for(int i = 0; i < _ids.Length; i++) {
                this.AddSelectObject(this.dicAllView[_ids[i]]);
            }
            this.ShowSelectObjects();
        }

        /// <summary>
        /// Same as ShowObjects, except that unknown ids are logged and skipped. The silent
        /// selection is then hidden, which may also report the first id to ClickObjectAction.
        /// </summary>
        public void HideObjects(params string[] _ids) {
            UnSelectObject();
            for(int i = 0; i < _ids.Length; i++) {
                if(dicAllView.ContainsKey(_ids[i])) {
                    this.AddSelectObject(this.dicAllView[_ids[i]]);
                } else {
                    Debug.Log("不包含" + _ids[i]);
                }
            }
            this.HideSelectObjects();
        }

        /// <summary>
        /// 通过ID获得模型视图
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public IShowObjectView GetObjectView(string _id) {
            // Returns null for an id that was never registered.
            if(this.dicAllView.ContainsKey(_id)) {
                return dicAllView[_id];
            } else {
                return null;
            }
        }

        /// <summary>
        /// The parameterless overloads here hand back the root data held by the shared
        /// ModelDataHandle.
        /// </summary>
        public ModelData GetModeData() {
            return modelDataHandle.ModelData;
        }

        /// <summary>
        /// 通过ID获得模型数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ModelData GetModeData(string ID) {
            return modelDataHandle.GetModelData(ID);
        }

        public ModelInfoData GetModelInfoData() {
            return modelDataHandle.ModelDetailData;
        }

        /// <summary>
        /// 通过ID获得详细信息
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public string GetModeldetailInfo(string _id) {
            return modelDataHandle.GetModelDetailInfo(_id);
        }
        public ModelInfo GetModelDetailInfoData(string _id) {
            return modelDataHandle.GetModelDetailInfoData(_id);
        }

        public IModeData GetMenuData() {
            return GetMenuData(modelDataHandle.ModelData);
        }

        /// <summary>
        /// Builds the menu tree by recursion, one node per ModelData with its ID and Name. A leaf
        /// gets an empty child list, not null. The tree is exactly as deep as the data.
        /// </summary>
        public IModeData GetMenuData(ModelData _data) {
            IModeData treeMenu = new TreeMenuDataBase(_data.ID, _data.Name);
            List<ModelData> childDatas = _data.ChildData;
            List<IModeData> treeMenuChilds = new List<IModeData>();
            if(childDatas.Count > 0) {
                for(int i = 0; i < childDatas.Count; i++) {
                    ModelData childData = childDatas[i];
                    IModeData childMenu = GetMenuData(childData);
                    treeMenuChilds.Add(childMenu);
                }
            }
            treeMenu.ChildData = treeMenuChilds;

            return treeMenu;
        }

        /// <summary>
        /// 标签数据
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public SignLabelInfo GetSignLabelInfo(string _id) {
            // The label file is named after the id. For example, id "P1" reads "P1.json" under the
            // loader's ModelSignInfoPath.
            string path = Path.Combine(modelLoader.ModelSignInfoPath, _id + ".json");
            Debug.Log(path);
            return GetJsonData<SignLabelInfo>(path);
        }

        /// <summary>
        /// Reads text through the IFileOperation fetched in OnCreate and parses it with
        /// JsonUtility, so T must be a type JsonUtility can fill.
        /// </summary>
        public T GetJsonData<T>(string _path) where T: class {
            return JsonUtility.FromJson<T>(systemFileOperation.ReadFile(_path));
        }

        /// <summary>
        /// Clears every list, the selection and the undo history before the loader replaces the
        /// model.
        /// </summary>
        public void LoadModel(string _infoPath) {
            Clear();
            modelLoader.LoadModel(_infoPath);
        }

        /// <summary>
        /// A coroutine. It clears the old model, then records the model id used later by the
        /// view-data methods. The info file sits in a folder named after the id, so "M1" gives
        /// "M1/ModeBasicInfo.json". It then yields the loader's own enumerator.
        /// </summary>
        public IEnumerator LoadModelAsyn(string _modelID, Action<float> _progress = null, Action _completed = null) {
            Clear();
            ShowObjectData.CurrentModelID = _modelID;
            string path = _modelID + "/ModeBasicInfo.json";
            Debug.Log(path);
            yield return modelLoader.IELoadModel(path, _progress, _completed);
        }

        /// <summary>
        /// Clears this manager's state and the model, then also clears SceneObjctManager.
        /// </summary>
        public void UnloadModel() {
            Clear();
            SceneObjctManager.Instance.Clear();
        }

        /// <summary>
        /// 显示标签
        /// </summary>
        public void ShowSignLabel() {
            // With nothing clicked, the first IShowObjectView found under the root object, which
            // may be the root itself, shows its labels.
            if(mCurrentClickedObject != null) {
                mCurrentClickedObject.ShowSignLabel();
            } else {
                RootShowObject.GetComponentInChildren<IShowObjectView>().ShowSignLabel();
            }
        }

        public void HideSignLabel() {
            if(mCurrentClickedObject != null) {
                mCurrentClickedObject.HideSignLabel();
            } else {
                RootShowObject.GetComponentInChildren<IShowObjectView>().HideSignLabel();
            }
        }

        /// <summary>
        /// Reads view.json from the StreamingAssets folder and parses it into ViewData. Only the
        /// read is timed in the log.
        /// </summary>
        public ViewData ReadViewData() {
            float time = Time.realtimeSinceStartup;
            string json = FileUtil.ReadFile(PathUtil.GetStreamingAssetsPath(), "view.json");
            float time1 = Time.realtimeSinceStartup;
            Debug.Log("文件读取耗时:" + (time1 - time).ToString());
            return JsonUtility.FromJson<ViewData>(json);
        }

        /// <summary>
        /// Joins the Index values with commas and no trailing comma. Indexes 3, 7 and 9 give
        /// "3,7,9", one entry gives just its index, and an empty list gives "".
        /// </summary>
        private string ListToString(SimpleList<IShowObjectView> _list) {
            using (PString str=new PString("")) {
                if(_list.Count > 1) {
                    for(int i = 0; i < _list.Count - 1; i++) {
                        str.Add(_list[i].Index);
                        str.Add(",");
                    }
                    str.Add(_list[_list.Count - 1].Index);
                } else if(_list.Count == 1) {
                    str.Add(_list[0].Index);
                }
                return str.Value;
            }
        }

        /// <summary>
        /// Lists the indexes of views that are not hidden, in registration order. For example,
        /// views 1, 2 and 3 with 2 hidden give "1,3".
        /// </summary>
        public string GetShowObjectsStrValue() {
            using (PString str=new PString()) {
                str.Add("");
                // Hidden views are skipped; commas go only between listed views.
                bool added = false;
                for(int i = 0; i < AllObjectViews.Count; i++) {
                    if(!HideObjectViews.Contains(AllObjectViews[i])) {
                        if(added) {
                            str.Add(",");
                        }
                        str.Add(AllObjectViews[i].Index);
                        added = true;
                    }
                }
                return str.Value;
            }
        }

        public string GetHideObjectsStrValue() {
            return ListToString(this.HideObjectViews);
        }

        public string GetSelectObjectsStrValue() {
            return ListToString(this.multiSelectionObjects);
        }
        /// <summary>
        /// Builds the same snapshot as GetCurrentViewData but only writes its JSON to the log.
        /// </summary>
        public void SaveViewData() {
            ViewData data = new ViewData();
            data.modelID = ShowObjectData.CurrentModelID;
            CameraBasicData camData = CameraManage.Instance.GetCameraData();
            data.CamDistance = camData.InitDis;
            data.CamPosX = camData.Position.x;
            data.CamPosY = camData.Position.y;
            data.CamPosZ = camData.Position.z;
            data.CamAngleX = camData.InitAngle.x;
            data.CamAngleY = camData.InitAngle.y;
            data.HideObjects = GetHideObjectsStrValue();
            data.SelectObjects = GetSelectObjectsStrValue();
            Debug.Log(JsonUtility.ToJson(data));
        }

        /// <summary>
        /// Captures the model id, the camera's distance, position and X/Y angle, and the hidden and
        /// selected index strings. SetViewState accepts this shape back.
        /// </summary>
        public ViewData GetCurrentViewData() {
            ViewData data = new ViewData();
            data.modelID = ShowObjectData.CurrentModelID;
            CameraBasicData camData = CameraManage.Instance.GetCameraData();
            data.CamDistance = camData.InitDis;
            data.CamPosX = camData.Position.x;
            data.CamPosY = camData.Position.y;
            data.CamPosZ = camData.Position.z;
            data.CamAngleX = camData.InitAngle.x;
            data.CamAngleY = camData.InitAngle.y;
            data.HideObjects = GetHideObjectsStrValue();
            data.SelectObjects = GetSelectObjectsStrValue();
            return data;
        }

        /// <summary>
        /// Turns saved index strings into registered ids through ModelDataHandle. A null array
        /// gives null, and the order is kept.
        /// </summary>
        private string[] GetIDArray(params string[] indexs) {
            if(indexs == null) { return null; }
            string[] ids = new string[indexs.Length];
            for(int i = 0; i < indexs.Length; i++) {
                ids[i] = modelDataHandle.GetIDByIndex(indexs[i]);
            }
            return ids;
        }

        /// <summary>
        /// 设置视图状态
        /// </summary>
        /// <param name="_data"></param>
        public void SetViewState(ViewData _data) {
            float time = Time.realtimeSinceStartup;
            CameraBasicData camData = new CameraBasicData();
            camData.InitDis = _data.CamDistance;
            camData.SetAngle(_data.CamAngleX, _data.CamAngleY, 0);
            camData.SetPosition(_data.CamPosX, _data.CamPosY, _data.CamPosZ);
            CameraManage.Instance.SetCameraData(camData);
            this.ShowAll();

            if(!string.IsNullOrEmpty(_data.HideObjects)) {
                Debug.Log("要隐藏的对象：" + _data.HideObjects);
                // Both branches give the same ids, since a string without a comma splits into a
                // one-element array.
                if(_data.HideObjects.Contains(",")) {
                    string[] hideIndexs = _data.HideObjects.Split(',');
                    HideObjects(GetIDArray(hideIndexs));
                } else {
                    HideObjects(GetIDArray(_data.HideObjects));
                }
            }
            if(!string.IsNullOrEmpty(_data.SelectObjects)) {
                // The selection is cleared first and multi-selection is on while the saved ids are
                // selected, so every saved id stays selected.
                string[] selectIndexs = _data.SelectObjects.Split(',');
                bool wasMultiSelection = mIsMultiSelection;
                UnSelectObject();
                mIsMultiSelection = true;
                SelectObjects(GetIDArray(selectIndexs));
                mIsMultiSelection = wasMultiSelection;
            } else {
                UnSelectObject();
                if(ClickObjectAction != null) {
                    ClickObjectAction(null);
                }
            }
            float time1 = Time.realtimeSinceStartup;
            Debug.Log("设置视图状态耗时:" + (time1 - time).ToString());
        }

        /// <summary>
        /// Same steps as the ViewData overload, but the data comes from view.json. The file read is
        /// not included in the logged time.
        /// </summary>
        public void SetViewState() {
            ViewData _data = ReadViewData();
            float time = Time.realtimeSinceStartup;
            CameraBasicData camData = new CameraBasicData();
            camData.InitDis = _data.CamDistance;
            camData.SetAngle(_data.CamAngleX, _data.CamAngleY, 0);
            camData.SetPosition(_data.CamPosX, _data.CamPosY, _data.CamPosZ);
            CameraManage.Instance.SetCameraData(camData);
            this.ShowAll();

            if(!string.IsNullOrEmpty(_data.HideObjects)) {
                if(_data.HideObjects.Contains(",")) {
                    string[] hideIndexs = _data.HideObjects.Split(',');
                    HideObjects(GetIDArray(hideIndexs));
                } else {
                    HideObjects(GetIDArray(_data.HideObjects));
                }
            }
            if(!string.IsNullOrEmpty(_data.SelectObjects)) {
                string[] selectIndexs = _data.SelectObjects.Split(',');
                bool wasMultiSelection = mIsMultiSelection;
                UnSelectObject();
                mIsMultiSelection = true;
                SelectObjects(GetIDArray(selectIndexs));
                mIsMultiSelection = wasMultiSelection;
            } else {
                UnSelectObject();
                if(ClickObjectAction != null) {
                    ClickObjectAction(null);
                }
            }
            float time1 = Time.realtimeSinceStartup;
            Debug.Log("设置视图状态耗时:" + (time1 - time).ToString());
        }

        /// <summary>
        /// Logs the visible part of the view tree, one id per line with a prefix that grows with
        /// depth.
        /// </summary>
        public void OutputShowModelData() {
            Debug.Log(GetShowModelTree(RootShowObject.transform).Value);
        }

        /// <summary>
        /// Always one dash plus three per level. Level 0 gives "-" and level 2 gives "-------".
        /// </summary>
        private string GetPrefix(int _level) {
            using (PString str = new PString("")) {
                str.Add("-");
                for(int i = 0; i < _level; i++) {
                    str.Add("---");
                }
                return str.Value;
            }
        }

        /// <summary>
        /// Walks the hierarchy depth first. A ParentObjectView is printed only if at least one
        /// direct child view has State true. Any other view is printed when its own State is true.
        /// Recursion still visits every direct child on an active GameObject, because
        /// GetComponentsInChildren leaves out inactive ones by default.
        /// </summary>
        private PString GetShowModelTree(Transform _target) {
            PString str = new PString();
            IShowObjectView objectView = _target.GetComponent<IShowObjectView>();
            if(objectView != null) {
                if(objectView is ParentObjectView) {
                    bool flag = true;
                    IShowObjectView[] childModelParts = objectView.Transform.GetComponentsInChildren<IShowObjectView>();
                    for(int i = 0; i < childModelParts.Length; i++) {
                        // GetComponentsInChildren returns all descendants and the object itself,
                        // so only direct children are kept here.
                        if(childModelParts[i].Transform.parent == objectView.Transform) {
                            if(childModelParts[i].State) {
                                flag = false;
                                break;
                            }
                        }
                    }
                    if(!flag) {
                        str.Add(GetPrefix(objectView.Level));
                        str.Add(objectView.ID);
                        str.Add("\r\n");
                    }
                } else {
                    if(objectView.State) {
                        str.Add(GetPrefix(objectView.Level));
                        str.Add(objectView.ID);
                        str.Add("\r\n");
                    }
                }
            }
            Transform[] childTrans = _target.GetComponentsInChildren<Transform>();
            for(int i = 0; i < childTrans.Length; i++) {
                if(childTrans[i].parent == _target) {
                    str.Add(GetShowModelTree(childTrans[i]).Value);
                }
            }
            return str;
        }

    }

    /// <summary>
    /// 管理和更新在片区显示的标牌 有点冗余的数据设计 但流程就是这样
    /// </summary>
    public class ModelSignInfoManager : MonoSingleton<ModelSignInfoManager> {

        /// <summary>
        /// Flat list of every live label, driven each frame by Update. Show adds to it and Hide
        /// removes from it.
        /// </summary>
        [SerializeField]
        public SimpleList<ISignLabel> signLabelList;

        /// <summary>
        /// Rebuilt every frame with the ids of the live labels.
        /// </summary>
        public List<string> objs = new List<string>();

        /// <summary>
        /// Groups labels by the transform they were created for, so Hide can dispose exactly that
        /// group.
        /// </summary>
        private Dictionary<Transform, SimpleList<ISignLabel> > dicSignLabel;

        /// <summary>
        /// Both collections are created here, so Show, Hide and Update need OnCreate to have run
        /// first.
        /// </summary>
        public override void OnCreate() {
            base.OnCreate();
            signLabelList = new SimpleList<ISignLabel>();
            dicSignLabel = new Dictionary<Transform, SimpleList<ISignLabel> >();
        }

        // Update is called once per frame
        private void Update() {
            // Each live label's OnUpdate runs once per frame, in the order labels were added.
            objs.Clear();
            for (int i = 0; i < signLabelList.Count; i++) {
                objs.Add(signLabelList[i].ID);
                signLabelList[i].OnUpdate();
            }
        }

        /// <summary>
        /// 为选中对象创建标牌
        /// </summary>
        /// <param name="_trans"></param>
        /// <param name="_info"></param>
        public void Show(Transform _trans, SignLabelInfo _info) {
            // A transform gets labels only once. A second Show with different info is ignored
            // until Hide or Remove drops the entry.
            if (!dicSignLabel.ContainsKey(_trans)) {
                SimpleList<ISignLabel> list = new SimpleList<ISignLabel>();
                for (int i = 0; i < _info.SignLabelList.Count; i++) {
                    // One label per entry, all of the runtime type named by _info.Type.
                    // Type.GetType needs an assembly-qualified name unless the type is in the
                    // calling assembly or the core library.
                    ISignLabel signLabel = Activator.CreateInstance(Type.GetType(_info.Type)) as ISignLabel;
                    signLabel.OnInit(_trans, _info.SignLabelList[i]);
                    list.Add(signLabel);
                    signLabelList.Add(signLabel);
                }
                dicSignLabel.Add(_trans, list);
            }
        }

        /// <summary>
        /// Each label in the group leaves the flat list and is disposed, then the group and its key
        /// are dropped.
        /// </summary>
        public void Hide(Transform _trans) {
            if (dicSignLabel.ContainsKey(_trans)) {
                SimpleList<ISignLabel> list = dicSignLabel[_trans];
                for (int i = 0; i < list.Count; i++) {
                    if (signLabelList.Contains(list[i])) {
                        signLabelList.Remove(list[i]);
                    }
                    list[i].Dispose();
                    list[i] = null;
                }
                list.Clear();
                dicSignLabel.Remove(_trans);
            }
        }

        /// <summary>
        /// Drops only the mapping. The labels stay in signLabelList and keep updating, and they are
        /// not disposed.
        /// </summary>
        public void Remove(Transform _trans) {
            if (dicSignLabel.ContainsKey(_trans)) {
                dicSignLabel.Remove(_trans);
            }
        }
    }

    /// <summary>
    /// Holds the id and name of one label object.
    /// </summary>
    public class SignInfoMono : MonoBehaviour {
        private string mID;
        public string ID {
            get { return this.mID; }
            set { this.mID = value; }
        }
        public string Name;

        /// <summary>
        /// Destroys the whole GameObject, not just this component.
        /// </summary>
        public void Destroy() {
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Destroying this component also destroys its GameObject.
        /// </summary>
        public void OnDestroy() {
            this.Destroy();
        }
    }

    /// <summary>
    /// Marks a label parent with its id.
    /// </summary>
    public class SignInfoParentMono : MonoBehaviour {
        public string ID;
    }

    /// <summary>
    /// Draws a two-point line from this transform to EndPointer, with a TextMesh showing the
    /// length. Because of ExecuteInEditMode it also updates in the editor.
    /// </summary>
    [RequireComponent(typeof(LineRenderer))]
    [ExecuteInEditMode]
    public class DistanceLine : ObjectControlBase {

        /// <summary>
        /// Set in Awake, so the last DistanceLine to wake becomes the shared instance.
        /// </summary>
        public static DistanceLine Instance;

        public enum UnitType {
            METER,
            CENTIMETER
        }

        /// <summary>
        /// Multiplier applied to world distance: 1 for metres, 100 for centimetres. unitStr holds
        /// the matching suffix.
        /// </summary>
        private float unit = 1.0f;
        private string unitStr = "米";

        private LineRenderer lr;
        public Transform EndPointer;
        private Vector3[] lrPositions;
        public TextMesh DistanceText;
        /// <summary>
        /// Raw world distance set by SetPointPosition(Vector3). The unit multiplier is not applied.
        /// </summary>
        private float mDistance;
        public float Distance {
            get { return this.mDistance; }
            set { this.mDistance = value; }
        }

        // Use this for initialization
        protected override void Awake() {
            Instance = this;
            base.Awake();
            lr = GetComponent<LineRenderer>();
            lr.positionCount = 2;
            lrPositions = new Vector3[2];
            DistanceText = GetComponentInChildren<TextMesh>();
            SetUnit(UnitType.METER);
            SetLineWidth(0.05f);
            SetTextDirection(-90.0f);
        }

        // Update is called once per frame
        private void Update() {
            if (EndPointer == null || DistanceText == null) {
                return;
            }

            lrPositions[0] = this.transform.position;
            lrPositions[1] = EndPointer.position;
            lr.SetPositions(lrPositions);

            DistanceText.transform.parent.forward = -1 * (EndPointer.position - this.transform.position).normalized;
            DistanceText.text = GetDistanceStr();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        /// <summary>
        /// World distance times the unit multiplier. Points 1.236 apart in centimetres give 123.6.
        /// </summary>
        public float GetDistance() {
            return Vector3.Distance(this.EndPointer.position, this.transform.position) * this.unit;
        }

        /// <summary>
        /// "F0" rounds to a whole number, so 123.6 shows as 124 followed by the unit suffix.
        /// </summary>
        public string GetDistanceStr() {
            return this.GetDistance().ToString("F0") + this.unitStr;
        }

        /// <summary>
        /// Any other value leaves the current unit unchanged.
        /// </summary>
        public void SetUnit(UnitType _unitType) {
            if (_unitType == UnitType.CENTIMETER) {
                this.unit = 100.0f;
                this.unitStr = "厘米";
            } else if (_unitType == UnitType.METER) {
                this.unit = 1.0f;
                this.unitStr = "米";
            }
        }

        /// <summary>
        /// The line is drawn 1.1 times wider than requested, and the text is scaled by the raw
        /// size. A size of 0.05 gives a 0.055 line.
        /// </summary>
        public void SetLineWidth(float _size) {
            this.lr.startWidth = _size * 1.1f;
            this.lr.endWidth = _size * 1.1f;
            this.DistanceText.transform.localScale = new Vector3(_size, _size, _size);
        }

        /// <summary>
        /// Sets only the Y rotation of the text, relative to its parent.
        /// </summary>
        public void SetTextDirection(float _dir) {
            this.DistanceText.transform.localEulerAngles = new Vector3(0, _dir, 0);
        }

        /// <summary>
        /// Show and Hide toggle the whole GameObject. While it is inactive, Update stops redrawing.
        /// </summary>
        public void Show() {
            this.gameObject.SetActive(true);
        }

        public void Hide() {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Moves the end pointer and stores the unscaled distance. Nothing happens without an end
        /// pointer.
        /// </summary>
        public void SetPointPosition(Vector3 _pos) {
            if (EndPointer == null) {
                return;
            }
            EndPointer.position = _pos;
            mDistance = Vector3.Distance(this.EndPointer.position, this.transform.position);
        }

        public void SetPointPosition(GameObject _target) {
            if (_target == null) {
                return;
            }
            SetPointPosition(_target.transform.position);
        }

        /// <summary>
        /// Looks the object up by name through GetInstance().GetObject. A null result is ignored by
        /// the GameObject overload.
        /// </summary>
        public void SetPointPosition(string _targetName) {
            GameObject go = GetInstance().GetObject(_targetName);
            SetPointPosition(go);
        }

        /// <summary>
        /// Copies both position and rotation from the target.
        /// </summary>
        public void SetPosition(GameObject _target) {
            if (_target == null) {
                return;
            }
            this.transform.position = _target.transform.position;
            this.transform.rotation = _target.transform.rotation;
        }

        public void SetPosition(string _targetName) {
            GameObject go = GetInstance().GetObject(_targetName);
            SetPosition(go);
        }

        /// <summary>
        /// The 180-degree Y rotation turns (0,0,-d) into (0,0,d), so the result is always d along
        /// world +Z from this position, whatever this transform's rotation. At the origin with d =
        /// 2, it gives (0,0,2).
        /// </summary>
        public Vector3 GetEndPosition(float _distance) {
            return Quaternion.Euler(0, 180, 0) * new Vector3(0, 0, -1 * _distance) + this.transform.position;
        }
    }
}
