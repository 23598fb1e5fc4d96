/*
 * Drives the tree menu panel and links menu selections to the 3D model. SendMsgBy filters and
 * flattens menu data, loads it into the TreeMenuController found in SimpleContext and wires its
 * click event to the caller's callbacks; the GetListBy methods build flat menu lists from
 * extension and animation data. When a model is clicked, GetIDByClickModel scrolls the menu to the
 * matching cell and ScrollerScrollChanged highlights it once scrolling stops; the two share
 * lastIndex, isUpdate, lastPosition and btnAction. In the other direction, SetModelState resolves
 * a menu id through GetIDByMenuInfo and selects the mesh, mark point or hot point it stands for.
 */
using UnityEngine;
using TouchScript.Gestures.TransformGestures;
using System.Collections.Generic;
using System;
using TouchScript;
using System.Linq;

namespace SELBETO.Anatomy
{
    public class ModelMenuMsgControl : Singleton<ModelMenuMsgControl>
    {
        /// <summary>
        /// A buffer reused across calls: SendMsgBy clears and refills it, and its InfoList is what
        /// the controller loads.
        /// </summary>
        private TreeMenuDataList menuDataList = new TreeMenuDataList();

        private string curBtnName;
        /// <summary>
        /// Index of the cell last scrolled to. Cells are found by the GameObject name "Cell "
        /// followed by this index.
        /// </summary>
        private int lastIndex = 0;
        private TreeMenuButtonView lastButtonView;
        /// <summary>
        /// True while a highlight for cell lastIndex is pending; ScrollerScrollChanged consumes it
        /// once scrolling stops.
        /// </summary>
        private bool isUpdate = false;
        /// <summary>
        /// Content y position last scrolled to. GetIDByClickModel moves the content only when the
        /// new position differs, and ScrollerScrollChanged sets this to -1 on a user drag so the
        /// next click scrolls again.
        /// </summary>
        private float lastPosition = -1111;
        public enum INFOTYPE
        {
            MODELMARK,
            MARKPOINT,
            HOTPOINT,
            ANIMATION,
        }
        /// <summary>
        /// Selection state from the last GetIDByClickModel call. It is applied to the cell when the
        /// pending highlight runs.
        /// </summary>
        bool btnAction = false;
        /// <summary>
        /// Filled lazily by GetIDByClickModel, which also hooks the scroller callback. SendMsgBy
        /// fetches its own local controller and does not set this field.
        /// </summary>
        TreeMenuController treeMenuController;
        public override void OnCreate()
        {
        }
        /// <summary>
        /// 菜单目录
        /// </summary>
        public void SendMsgBy(TreeMenuDataList _menuDataList, List<string> infoID = null, IMenuListMsg btnMsg = null, Action<object> action = null)
        {
            // The buffer is cleared before the null check, so a null argument empties the previous
            // menu data but leaves the panel untouched.
            menuDataList.InfoList.Clear();
            if (_menuDataList == null)
                return;
            // Entries with an empty Name act as groups, and their children are lifted to the top
            // level; named entries are kept whole. When infoID is non-empty, only entries whose Id
            // is listed are taken. Example: [A named, G unnamed with children x and y] gives [A,
            // x, y] with no infoID, and [x, y] with infoID [G].
            for (int i = 0; i < _menuDataList.InfoList.Count; i++)
            {
                if (infoID != null && infoID.Count > 0)
                {
                    string id = _menuDataList.InfoList[i].Id;
                    Debug.Log("infoID：" + infoID + "  ," + id);
                    if (infoID.Contains(id))
                    {
                        if (!string.IsNullOrEmpty(_menuDataList.InfoList[i].Name))
                        {
                            menuDataList.InfoList.Add(_menuDataList.InfoList[i]);
                        }
                        else
                        {
                            for (int n = 0; n < _menuDataList.InfoList[i].Child.Count; n++)
                            {
                                menuDataList.InfoList.Add(_menuDataList.InfoList[i].Child[n]);
                            }
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(_menuDataList.InfoList[i].Name))
                    {
                        for (int n = 0; n < _menuDataList.InfoList[i].Child.Count; n++)
                        {
                            menuDataList.InfoList.Add(_menuDataList.InfoList[i].Child[n]);
                        }
                    }
                    else
                    {
                        menuDataList.InfoList.Add(_menuDataList.InfoList[i]);
                    }
                }
            }
            // The panel is shown first and hidden again if filtering left nothing; in that case
            // LoadData is not called.
            ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", "MobileTreeMenuPanel");
            TreeMenuController treeMenuController = SimpleContext.Get<TreeMenuController>("treeMenuController");
            if (treeMenuController != null)
            {
                if (menuDataList.InfoList.Count == 0)
                {
                    Debug.Log("===========NULL");
                    ManagerCenter.Dispatch(AreaCode.UI, "UI_HIDE", "MobileTreeMenuPanel");
                }
                else
                {
                    treeMenuController.LoadData(menuDataList.InfoList);
                }
                // This assignment replaces any handler from an earlier call. The new handler
                // captures this call's btnMsg and action and calls both, btnMsg first, with the
                // clicked item.
                treeMenuController.ButtonClickEvent = (p) =>
                {
                    Debug.Log("========" + btnMsg);
                    if (btnMsg != null)
                    {
                        btnMsg.MenuBtnMsg(p);
                    }
                    if (action != null)
                    {
                        action(p);
                    }
                };
            }
        }

        public void SendMsgBy(TreeMenuDataList _menuDataList, IMenuListMsg btnMsg)
        {
            SendMsgBy(_menuDataList, null, btnMsg, null);
        }

        public void SendMsgBy(TreeMenuDataList _menuDataList, Action<object> action)
        {
            SendMsgBy(_menuDataList, null, null, action);
        }

        /// <summary>
        /// Bypasses the panel: the single entry is wrapped in a TreeMenuCell with index 0 and
        /// passed straight to btnMsg.
        /// </summary>
        public void SendMsgBy(TreeMenuData treeMenuData, IMenuListMsg btnMsg)
        {
            if (btnMsg != null)
            {
                TreeMenuCell _cell = new TreeMenuCell(0, treeMenuData);
                btnMsg.MenuBtnMsg(_cell);
            }
        }

        /// <summary>
        /// Builds a flat list with one leaf per extension record, labelled with the Chinese name
        /// and carrying the record's Type string. Returns null for a null argument.
        /// </summary>
        public TreeMenuDataList GetListByMExtension(ModelExtensionInfoList modelExtensionInfo)
        {
            if (modelExtensionInfo != null)
            {
                TreeMenuDataList menuDataList = new TreeMenuDataList();
                for (int i = 0; i < modelExtensionInfo.InfoList.Count; i++)
                {
                    TreeMenuData menuData = new TreeMenuData();
                    menuData.Id = modelExtensionInfo.InfoList[i].Id;
                    menuData.Name = modelExtensionInfo.InfoList[i].NameCN;
                    menuData.Type = modelExtensionInfo.InfoList[i].Type;
                    menuData.Child = new List<TreeMenuData>(0);
                    menuDataList.InfoList.Add(menuData);
                }
                return menuDataList;
            }
            return null;
        }

        /// <summary>
        /// Resolves a menu id to the scene id it stands for and reports its kind through type. It
        /// scans relation entries whose ResumeId equals the menu id: the first one whose Id
        /// contains hp_ wins at once, otherwise the last match is kept, and with no match the menu
        /// id itself is returned. Example: for r1, entries (m1, r1) and (hp_3, r1) give hp_3.
        /// treeMenuDataID and the current model's relation list must be non-null.
        /// </summary>
        public string GetIDByMenuInfo(string treeMenuDataID, ref INFOTYPE type)
        {
            ModelRealtaionInfoList modelRealtaionInfoList = AnatomyManager.Instance.CurrentModelControl.ModelRealtaionInfoList;
            string ID = treeMenuDataID;
            for (int i = 0; i < modelRealtaionInfoList.InfoList.Count; i++)
            {
                if (treeMenuDataID.Equals(modelRealtaionInfoList.InfoList[i].ResumeId))
                {
                    if (modelRealtaionInfoList.InfoList[i].Id.Contains("hp_"))
                    {
                        ID = modelRealtaionInfoList.InfoList[i].Id;
                        break;
                    }
                    else
                    {
                        ID = modelRealtaionInfoList.InfoList[i].Id;
                    }
                }
            }
            Debug.Log("ModelRealtaionInfoList关联表中的ID：" + ID);
            ModelHotPointList modelHotPoints = AnatomyManager.Instance.CurrentModelControl.ModelHotPointList;
            // MODELMARK stays when there is no hot point list, no hot point has this id, or the
            // first matching point's Type is neither MK nor HT.
            type = INFOTYPE.MODELMARK;
            if (modelHotPoints != null)
            {
                for (int i = 0; i < modelHotPoints.InfoList.Count; i++)
                {
                    bool isCon = false;
                    for (int j = 0; j < modelHotPoints.InfoList[i].HotPointInfos.Count; j++)
                    {
                        string hotPointID = modelHotPoints.InfoList[i].HotPointInfos[j].Id;
                        if (ID.Equals(hotPointID))
                        {
                            isCon = true;
                            string hotPointType = modelHotPoints.InfoList[i].HotPointInfos[j].Type;
                            if (hotPointType.Equals("MK"))
                            {
                                type = INFOTYPE.MARKPOINT;
                            }
                            else if (hotPointType.Equals("HT"))
                            {
                                type = INFOTYPE.HOTPOINT;
                            }
                            break;
                        }
                    }
                    if (isCon)
                    {
                        break;
                    }
                }
            }
            return ID;
        }

        /// <summary>
        /// With no list given, falls back to the animation view model's list, or returns null when
        /// that view model is absent. Each animation becomes a leaf of type ANIM.
        /// </summary>
        public TreeMenuDataList GetListByAnimation(AnimationListInfo list = null)
        {
            if (list == null)
            {
                AnimationViewModel animationViewModel = ViewModelBinder.Get<AnimationViewModel>();
                if (animationViewModel == null)
                    return null;
                list = animationViewModel.AnimListInfo;
            }
            TreeMenuDataList menuDataList = new TreeMenuDataList();
            for (int i = 0; i < list.InfoList.Count; i++)
            {
                TreeMenuData menuData = new TreeMenuData();
                menuData.Id = list.InfoList[i].Id;
                menuData.Name = list.InfoList[i].Name;
                menuData.Type = "ANIM";
                menuData.Child = new List<TreeMenuData>(0);
                menuDataList.InfoList.Add(menuData);
            }
            return menuDataList;
        }

        /// <summary>
        /// Moves the menu to the cell for a clicked model and marks it with op. The highlight comes
        /// after scrolling stops if the position changed, at once if the position is the same but
        /// the cell differs, or by toggling the remembered view if it is the same cell.
        /// </summary>
        public void GetIDByClickModel(string id,bool op)
        {
            // The scroller callback is hooked here, so ScrollerScrollChanged is not called by the
            // scroller before the first call of this method.
            if (treeMenuController == null)
            {
                treeMenuController = SimpleContext.Get<TreeMenuController>("treeMenuController");
                treeMenuController.scroller.scrollerScrollingChanged = ScrollerScrollChanged;
            }
            if (string.IsNullOrEmpty(id))
            {
                Debug.Log("ID is null" + id);
                if (treeMenuController.IsMultiSelect())
                {
                    treeMenuController.ClearButtonSelect();
                }
                return;
            }
            int index;
            // In multi-select mode, the earlier selection is cleared and the last cell's image is
            // turned off before the new cell is chosen.
            if (treeMenuController.IsMultiSelect())
            {
                treeMenuController.ClearButtonSelect();
                TreeMenuButtonView lastView = treeMenuController.scroller.ScrollRect.content.FindChildByName<TreeMenuButtonView>("Cell " + lastIndex);
                if (lastView != null)
                {
                    lastView.imageActive = false;
                }
            }
            
            btnAction = op;
            index = 0;
            // GetRatioBy gives the target's fraction of the content height and its cell index. The
            // position is clamped so the viewport cannot run past the end. Example: content 1000,
            // viewport 400 and ratio 0.8 give 800, clamped to 600. Content shorter than the
            // viewport gives 0.
            float ratioBy = treeMenuController.GetRatioBy(id,out index);
            RectTransform content = treeMenuController.scroller.ScrollRect.content;
            float pos = content.rect.height * ratioBy;
            if (content.rect.height>treeMenuController.scroller.ScrollRectSize)
            {
                if (pos > content.rect.height - treeMenuController.scroller.ScrollRectSize)
                {
                    pos = content.rect.height - treeMenuController.scroller.ScrollRectSize;
                }
            }
            else if (content.rect.height < treeMenuController.scroller.ScrollRectSize)
            {
                pos = 0;
            }

            // isUpdate is set before the content moves so that ScrollerScrollChanged applies the
            // highlight when scrolling ends. The small velocity sets the ScrollRect in motion.
            if (lastPosition != pos)
            {
                lastIndex = index;
                isUpdate = true;
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, pos);
                lastPosition = pos;
                treeMenuController.scroller.ScrollRect.velocity =new Vector2(0,0.01f);
                Debug.Log("==滚动到：" + id);
            }
            else
            {
                // No scrolling happens on this branch, so ScrollerScrollChanged is called directly
                // with scrolling false to apply the highlight at once.
                if (lastIndex != index)
                {
                    lastIndex = index;
                    isUpdate = true;
                    ScrollerScrollChanged(null, false);
                    Debug.Log("==第一页位置：" + id);
                }
                else
                {
                    // Same cell again: only the remembered view's image changes. The menu id
                    // is not registered with the controller again.
                    lastIndex = index;
                    Debug.Log("同一个index：" + id);
                    if (lastButtonView != null)
                    {
                        Debug.Log(op.ToString() +"==同一个："+ id);
                        lastButtonView.imageActive = op;
                    }
                }
            }
        }
        /// <summary>
        /// When scrolling stops with a highlight pending, this remembers the cell, registers its
        /// menu id with btnAction and sets its image.
        /// </summary>
        void ScrollerScrollChanged(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, bool scrolling)
        {
            Debug.Log("scrolling:" + scrolling.ToString());
            // A stop with a pending highlight applies it. isUpdate is cleared even when the cell
            // view is not found, which drops that highlight.
            if (scrolling == false)
            {
                if (isUpdate)
                {
                    isUpdate = false;
                    TreeMenuButtonView view = treeMenuController.scroller.ScrollRect.content.FindChildByName<TreeMenuButtonView>("Cell " + lastIndex);
                    if (view != null)
                    {
                        lastButtonView = view;
                        curBtnName = view.menuData.treeMenuData.Id;
                        Debug.Log("@@" + view.button.name);
                        treeMenuController.AddButtonName(curBtnName, btnAction);
                        view.imageActive = btnAction;
                    }
                }
            }
            else
            {
                // Scrolling with nothing pending comes from the user. Resetting lastPosition makes
                // the next model click scroll, even to the same position.
                if (isUpdate == false)
                {
                    Debug.Log("滑动！！");
                    lastPosition = -1;
                }
            }
        }
        /// <summary>
        /// Model GameObject last selected from the menu, kept so that a later mark point selection
        /// can deselect it.
        /// </summary>
        private GameObject btnToModelSelect;
        public void SetModelState(string _id,bool op)
        {
            Debug.Log("显示的ID：" + _id);
            INFOTYPE type = INFOTYPE.MODELMARK;
            string ID=GetIDByMenuInfo(_id,ref type);
            Debug.Log("显示的点击类型type：" + type);
            switch (type)
            {
                case INFOTYPE.MODELMARK:
                    // Selects the mesh whose GameObject name equals the resolved id, remembers it
                    // and clears mark effects. Nothing happens when no ClickedBtnState handler is
                    // set or no collider name matches.
                    if (ViewModelBinder.Get<AnatomyViewModel>().ClickedBtnState != null)
                    {
                        MeshCollider[] colliders = AnatomyManager.Instance.CurrentModelControl.Root.GetComponentsInChildren<MeshCollider>();
                        for (int i = 0; i < colliders.Length; i++)
                        {
                            if (colliders[i].gameObject.name.Equals(ID))
                            {
                                Debug.Log("modelID:"+ID);
                                ViewModelBinder.Get<AnatomyViewModel>().ClickedBtnState(colliders[i].gameObject, op);
                                btnToModelSelect = colliders[i].gameObject;
                                SimpleContext.Get<IMarkPointCtrl>().ClearMarkEffect();
                                break;
                            }
                        }
                    }
                    break;
                case INFOTYPE.MARKPOINT:
                    Debug.Log("非模型本身标识：" + ID + "  =  "+ _id);
                    // Deselects the model picked earlier from the menu before the mark point is
                    // shown.
                    if (btnToModelSelect != null)
                    {
                        ViewModelBinder.Get<AnatomyViewModel>().ClickedBtnState(btnToModelSelect, false);
                        btnToModelSelect = null;
                    }

                    SimpleContext.Get<AnatomyUIController>().OnMarkPoint(true);
                    SimpleContext.Get<IMarkPointCtrl>().SetPointState(ID);
                    // An empty menu id shows the model's own information. Otherwise the extension
                    // entry is copied into a ModelInfomation, with Content becoming Resume;
                    // missing extension data ends the method without changing the info panel.
                    if (string.IsNullOrEmpty(_id))
                    {
                        if (AnatomyManager.Instance.CurrentModelControl != null)
                            ViewModelBinder.Get<AnatomyViewModel>().ModelInfo.Value = AnatomyManager.Instance.CurrentModelControl.ModelInfomation;
                    }
                    else
                    {
                        if (AnatomyManager.Instance.CurrentModelControl.ModelExtensionInfoList == null)
                            return;
                        ModelExtensionInfo modelExtensionInfo = AnatomyManager.Instance.CurrentModelControl.ModelExtensionInfoList.GetInfo(_id);
                        if (modelExtensionInfo == null)
                            return;
                        ModelInfomation modelInfomation = new ModelInfomation()
                        {
                            Id = modelExtensionInfo.Id,
                            NameCN = modelExtensionInfo.NameCN,
                            NameEN = modelExtensionInfo.NameEN,
                            AudioPath = modelExtensionInfo.audioPath,
                            Resume = modelExtensionInfo.Content,
                        };
                        ViewModelBinder.Get<AnatomyViewModel>().ModelInfo.Value = modelInfomation;
                    }
                    break;
                case INFOTYPE.HOTPOINT:
                    Debug.Log("热点：" + ID +"  =  "+ _id);
                    // For hot points only the hot point UI is switched on; op and the resolved id
                    // are not passed on.
                    SimpleContext.Get<AnatomyUIController>().OnHotPoint(true);
                    break;
            }
        }
    }
}
