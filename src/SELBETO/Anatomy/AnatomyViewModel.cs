/*
 * Holds the shared state of the anatomy viewer that UI and controllers read and bind to. It keeps
 * PlayerPrefs settings, bindable properties, observable lists of model views, and public Action
 * fields used as events. Because the Action fields are public delegates, any holder can invoke or
 * replace them, and subscribers such as AnatomyMarkPointCtrl attach with +=. Clear resets the
 * selection counters, the view lists and the enable flags.
 */
using System;
using Loxodon.Framework.Observables;
using UnityEngine;

namespace SELBETO.Anatomy
{
    public class AnatomyViewModel : ViewModelBase
    {
        /// <summary>
        /// Both values are read from PlayerPrefs once, when the instance is constructed.
        /// </summary>
        public string RootPath = PlayerPrefs.GetString("SELBETO.RootPath");
        public string AuthorID = PlayerPrefs.GetString("SELBETO.AuthorID");
        public string ModelID = string.Empty;

        public Vector2 systemToolPos;
        public float systemToolItemHeight;
        public BindableProperty<int> systemToolCount = new BindableProperty<int>();
        public BindableProperty<CameraBasicData> CurrentCameraBasicData = new BindableProperty<CameraBasicData>();
        /// <summary>
        /// This is the base directory that AnatomyMarkPointCtrl uses to find markIcon PNG files.
        /// </summary>
        public string LoadModelPath;
        public BindableProperty<BundleInfoData> BundelInfoDataConfig = new BindableProperty<BundleInfoData>();
        public BindableProperty<string> ModelNameCn = new BindableProperty<string>();
        public BindableProperty<int> ModelStackCount = new BindableProperty<int>();
        public BindableProperty<int> CmdStackCount = new BindableProperty<int>();
        public BindableProperty<int> CurrentSelectedCount = new BindableProperty<int>();
        /// <summary>
        /// When this is true, mark selections in AnatomyMarkPointCtrl accumulate; when false, each
        /// new selection replaces the earlier ones.
        /// </summary>
        public BindableProperty<bool> RightMultiBtnActive = new BindableProperty<bool>();
        public BindableProperty<bool> MenuListActive = new BindableProperty<bool>();
        public BindableProperty<float> AnatomyInfoPanelHeight = new BindableProperty<float>();
        public BindableProperty<ModelInfomation> ModelInfo = new BindableProperty<ModelInfomation>();
        public ModelInfomation CurrentModelInfomation;
        public BindableProperty<bool> OpenEasyAR = new BindableProperty<bool>();

        public BindableProperty<GameObject> currentSelectObject = new BindableProperty<GameObject>();
        public BindableProperty<GameObject> currentClickObject = new BindableProperty<GameObject>();


        public Action AppQuit;

        public Action LoadModelCompleted;

        public Action LoadReset;

        public ObservableList<ModelExtensionInfo> CurrentExtensionList = new ObservableList<ModelExtensionInfo>();

        /// <summary>
        /// Marks look up a view here by ID to find the Transform they attach to.
        /// </summary>
        public ObservableList<IAnatomyModelView> CurrentAnatomyModelViews = new ObservableList<IAnatomyModelView>();

        public ObservableList<IAnatomyModelView> CurrentSelectedAnatomyModelViews = new ObservableList<IAnatomyModelView>();

        public ObservableList<IAnatomyModelView> CurrentHideAnatomyModelViews = new ObservableList<IAnatomyModelView>();

        public ObservableList<IModelView> CurrentModelViews = new ObservableList<IModelView>();

        public ObservableList<IModelView> CurrentSelectedModelViews = new ObservableList<IModelView>();

        public BindableProperty<bool> InfoPanelVisible = new BindableProperty<bool>();

        public BindableProperty<bool> UIWindowActive = new BindableProperty<bool>();

        public BindableProperty<ModelTagType> CurrentTagType = new BindableProperty<ModelTagType>();

        public BindableProperty<bool> EnableAnim = new BindableProperty<bool>();

        public Action<GameObject> SelectModelEvent;

        public Action<bool> RightUIBtnActive;

        public Action<bool> MarkUIBtnActive;

        public Action<bool> HotUIBtnActive;

        public Action<bool> AnimUIBtnActive;

        public Action<bool> MenuUIBtnActive;

        /// <summary>
        /// AnatomyMarkPointCtrl subscribes to this event; invoking it with null clears its mark
        /// selections.
        /// </summary>
        public Action<GameObject> ClickObject;

        public Action<IAnatomyModelView> ClickAnatomyModelView;
        public Action<object, bool> ClickedObjState;

        public Action<object, bool> ClickedBtnState;

        public Action<bool> SetEnableHotpoint;
        public Action<bool> SetEnableMarkpoint;
        public Action<bool> SetEnableMemuBtn;

        

        /// <summary>
        /// The counters are set to -1 rather than 0. Each SetEnable callback is invoked with false
        /// only if one is assigned. CurrentAnatomyModelViews is cleared last, so those callbacks
        /// still see the views. ModelStackCount, CurrentExtensionList and the path fields are not
        /// reset.
        /// </summary>
        public void Clear()
        {
            CmdStackCount.Value = -1;
            CurrentSelectedCount.Value = -1;
            ModelInfo.Value = null;
            currentSelectObject.Value = null;
            currentClickObject.Value = null;
            CurrentSelectedAnatomyModelViews.Clear();
            CurrentModelViews.Clear();
            CurrentSelectedModelViews.Clear();
            CurrentHideAnatomyModelViews.Clear();
            EnableAnim.Value = false;
            if (SetEnableMarkpoint != null)
            {
                SetEnableMarkpoint(false);
            }
            if (SetEnableHotpoint != null)
            {
                SetEnableHotpoint(false);
            }
            if (SetEnableMemuBtn != null)
            {
                SetEnableMemuBtn(false);
            }
            CurrentAnatomyModelViews.Clear();
        }
    }
}
