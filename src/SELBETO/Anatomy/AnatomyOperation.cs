/*
 * Keeps the registry of anatomy part views and the selection, hidden and transparent sets, and
 * applies menu messages to them. Parts are registered by name through AddView and looked up by
 * that same name in Select, GetView and Hide. Messages subscribed in AddListener map to
 * multi-select, hide, transparency, invert, reset and cancel, plus the drag and anatomy mode
 * flags. Hiding, transparency and moves run as commands through cmdMgr, whose callbacks update the
 * hidden and transparent lists, and Cancel undoes through the same manager. Changes to the
 * selection are republished to AnatomyViewModel as counts and lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Anatomy
{
    public class AnatomyOperation  : System.IDisposable
    {

        public delegate void AnatomyOperationDelegate();

        /// <summary>
        /// Raised by HideOther once the inverted selection is hidden; AnatomyModelShower subscribes
        /// its Forcus here to move the camera.
        /// </summary>
        public AnatomyOperationDelegate HideOhterEvent;
        
        #region 基础记录参数

        private IMessenger messager;

        /// <summary>
        /// 当前点击的对象
        /// </summary>
        public IAnatomyModelView CurrentClickView;

        /// <summary>
        /// 拆解执行类
        /// </summary>
        public AnatomyCommandMgr cmdMgr;

        /// <summary>
        /// 当前所有的对象
        /// </summary>
        public SimpleList<IAnatomyModelView> allModelViews;

        /// <summary>
        /// 当前选中的对象
        /// </summary>
        public SimpleList<IAnatomyModelView> curSelectModelViews;

        /// <summary>
        /// 已经隐藏的视图
        /// </summary>
        public SimpleList<IAnatomyModelView> hideModelViews;

        /// <summary>
        /// 已经透明化的视图
        /// </summary>
        public SimpleList<IAnatomyModelView> transparentViews;
        #endregion

        #region 业务参数

        /// <summary>
        /// Anatomy mode: while on, Select hides a newly selected part at once instead of leaving it
        /// selected.
        /// </summary>
        private bool mEnableAnatomy;
        /// <summary>
        /// Drag mode, set by DRAG_MOVE messages; AnatomyModelShower reads it through EnableDrag to
        /// lock the camera between press and release.
        /// </summary>
        private bool mEnableDrag;

        public bool EnableDrag
        {
            get =>mEnableDrag;
        }

        /// <summary>
        /// SINGLE replaces the selection on each Select, and MULTI adds to it; SINGLE is the
        /// default as the enum's first member.
        /// </summary>
        public enum SelectType
        {
            SINGLE,
            MULTI
        }

        /// <summary>
        /// 选中类型
        /// </summary>
        public SelectType ModelSelectType;

        /// <summary>
        /// Name-to-view registry with unique names, while allModelViews keeps registration order
        /// and lists each view once.
        /// </summary>
        private Dictionary<string, IAnatomyModelView> dicModelView =
            new Dictionary<string, IAnatomyModelView>();


        protected AnatomyViewModel AnatomyViewModel;

        #endregion

        #region 相关按钮操作

        /// <summary>
        /// 反选
        /// </summary>
        private bool isInvertSelection = false;

        /// <summary>
        /// 隐藏全部/选择
        /// </summary>
        private bool isHideSelection = false;

        /// <summary>
        /// 隐藏其他
        /// </summary>
        private bool isHideOther = false;

        /// <summary>
        /// 透明/部分
        /// </summary>
        private bool isTransparentSelection = false;

        /// <summary>
        /// 透明其他
        /// </summary>
        private bool isTransparentOther = false;

        #endregion

        public AnatomyOperation()
        {
            cmdMgr = new AnatomyCommandMgr(50);
            allModelViews = new SimpleList<IAnatomyModelView>();
            curSelectModelViews = new SimpleList<IAnatomyModelView>();
            hideModelViews = new SimpleList<IAnatomyModelView>();
            transparentViews = new SimpleList<IAnatomyModelView>();

            messager = SimpleContext.Get<IMessenger>();
            // Listeners are attached as soon as the operation is built, so messages are handled
            // even before any view is registered.
            AddListener();

            this.AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
        }

        ~AnatomyOperation()
        {
            RemoveListener();
            Dispose();
        }

        public void AddListener()
        {
            // SELECT_MULTI, DRAG_MOVE and ANATOMY carry a bool, and the other messages carry no
            // argument.
            messager.AddListener<bool>(AnatomyMessageType.SELECT_MULTI.ToString(), SetMultiSelect);

            messager.AddListener(AnatomyMessageType.HIDE_OTHER.ToString(), HideOther);
            messager.AddListener(AnatomyMessageType.HIDE_SELECTION.ToString(), HideSelection);

            messager.AddListener(AnatomyMessageType.TRANSPARENT_SELECTION.ToString(), TransparentSelection);
            messager.AddListener(AnatomyMessageType.TRANSPARENT_OTHER.ToString(), TransparentOther);

            messager.AddListener(AnatomyMessageType.INVERT_SELECTION.ToString(), InvertSelection);

            messager.AddListener(AnatomyMessageType.RESET.ToString(), OnReset);
            messager.AddListener(AnatomyMessageType.CANCEL.ToString(), Cancel);

            messager.AddListener<bool>(AnatomyMessageType.DRAG_MOVE.ToString(),SetDragEnable);
            messager.AddListener<bool>(AnatomyMessageType.ANATOMY.ToString(),SetAnatomyEnable);
        }

        public void RemoveListener()
        {
            messager.RemoveListener(AnatomyMessageType.HIDE_OTHER.ToString(), HideOther);
            messager.RemoveListener(AnatomyMessageType.HIDE_SELECTION.ToString(), HideSelection);

            messager.RemoveListener(AnatomyMessageType.TRANSPARENT_SELECTION.ToString(), TransparentSelection);
            messager.RemoveListener(AnatomyMessageType.TRANSPARENT_OTHER.ToString(), TransparentOther);

            messager.RemoveListener(AnatomyMessageType.INVERT_SELECTION.ToString(), InvertSelection);

            messager.RemoveListener(AnatomyMessageType.RESET.ToString(), OnReset);
            messager.RemoveListener(AnatomyMessageType.CANCEL.ToString(), Cancel);


            messager.RemoveListener<bool>(AnatomyMessageType.DRAG_MOVE.ToString(),SetDragEnable);
            messager.RemoveListener<bool>(AnatomyMessageType.ANATOMY.ToString(),SetAnatomyEnable);
        }

        public void SetMultiSelect(bool _flag)
        {
            // true switches to MULTI and false back to SINGLE; the current selection is kept
            // either way.
            if (_flag)
            {
                ModelSelectType = SelectType.MULTI;
            }
            else
            {
                ModelSelectType = SelectType.SINGLE;
            }
        }

        public void Dispose()
        {
            // Once cmdMgr is null, no hide, transparency, move or cancel may run; call Clear first
            // if the views themselves must be disposed.
            cmdMgr = null;
            allModelViews.Clear();
            curSelectModelViews.Clear();
            dicModelView.Clear();
            RemoveListener();

            mEnableDrag = false;
            mEnableAnatomy = false;
        }

        public void Clear()
        {
            // Disposes each registered view and nulls its slot without shrinking the list, so
            // allModelViews holds Count nulls until Dispose empties it, and nothing that walks the
            // list may run in between.
            for (int i = 0; i < allModelViews.Count; i++)
            {
                allModelViews[i].Dispose();
                allModelViews[i] = null;
            }

            for (int i = 0; i < curSelectModelViews.Count; i++)
            {
                curSelectModelViews[i].Dispose();
                curSelectModelViews[i] = null;
            }


            // Registry entries are cleared in place rather than removed; Dispose empties the
            // dictionary itself.
            foreach (var item in dicModelView)
            {
                item.Value.Clear();
            }

            if (CurrentClickView != null)
            {
                CurrentClickView.Clear();
                CurrentClickView = null;
            }
        }

        public void AddView(string _id, IAnatomyModelView _view)
        {
            // A duplicate id is ignored, so the first view under a name wins; a view registered
            // under two names still appears once in allModelViews.
            if (dicModelView.ContainsKey(_id))
            {
                return;
            }

            dicModelView.Add(_id, _view);
            if (!allModelViews.Contains(_view))
            {
                allModelViews.Add(_view);
            }
        }

        public IAnatomyModelView GetView(string _id)
        {
            // Returns null for an unknown name, which AnatomyModelShower reads as "not a model
            // part" before checking mark points.
            if (dicModelView.ContainsKey(_id))
            {
                return dicModelView[_id];
            }

            return null;
        }

        public virtual void Hide(string _id)
        {
            // Replaces the whole selection with the named view, or with nothing when the name is
            // unknown, before hiding; the earlier selection is dropped without being
            // unhighlighted.
            curSelectModelViews.Clear();
            IAnatomyModelView _tarView = null;
            if (dicModelView.TryGetValue(_id, out _tarView))
            {
                curSelectModelViews.Add(_tarView);
            }

            HideSelection();
        }

        /// <summary>
        /// 选中对象
        /// </summary>
        /// <param name="_id">对象名称，为null则清空选择</param>
        public virtual void Select(string _id = null)
        {
            // Toggle semantics, traced: in SINGLE mode with A selected, Select("B") unhighlights A
            // and leaves [B], and Select("B") again leaves []; in MULTI mode the first call leaves
            // [A, B] with CurrentClickView B. A null or empty id clears everything and publishes a
            // count of 0, while an unknown id returns with no change and no notification.
            if (_id == null ||string.IsNullOrEmpty(_id))
            {
                // 清除选择
                for (int i = 0; i < curSelectModelViews.Count; i++)
                {
                    curSelectModelViews[i].SetNoHighlight();
                }

                curSelectModelViews.Clear();
                CurrentClickView = null;
                AnatomyViewModel.CurrentSelectedCount.Value = curSelectModelViews.Count;
                AnatomyViewModel.CurrentSelectedAnatomyModelViews.Value =
                    curSelectModelViews.ToList();
                
                if (this.AnatomyViewModel.ClickAnatomyModelView != null)
                    this.AnatomyViewModel.ClickAnatomyModelView(null);
                                
                return;
            }

            IAnatomyModelView _view = null;
            if (dicModelView.TryGetValue(_id, out _view))
            {
                // Clicking a view that is already selected deselects it and reports a null click
                // view.
                if (curSelectModelViews.Contains(_view))
                {
                    _view.SetNoHighlight();
                    curSelectModelViews.Remove(_view);
                    CurrentClickView = null;
                    AnatomyViewModel.CurrentSelectedCount.Value = curSelectModelViews.Count;
                    AnatomyViewModel.CurrentSelectedAnatomyModelViews.Value =
                        curSelectModelViews.ToList();
                    
                    if (this.AnatomyViewModel.ClickAnatomyModelView != null)
                        this.AnatomyViewModel.ClickAnatomyModelView(CurrentClickView);
                    return;
                }
            }
            else
            {
                return;
            }

            // SINGLE mode unhighlights and drops every earlier selection before adding the new
            // one.
            if (ModelSelectType == SelectType.SINGLE)
            {
                for (int i = 0; i < curSelectModelViews.Count; i++)
                {
                    curSelectModelViews[i].SetNoHighlight();
                }

                curSelectModelViews.Clear();
            }


            CurrentClickView = _view;
            curSelectModelViews.Add(_view);
            _view.SetHighlight();
            
            
            // In anatomy mode the new selection is hidden at once, and the click view is cleared,
            // so listeners and Forcus see no current part.
            if (mEnableAnatomy)
            {
                HideSelection();
                CurrentClickView = null;
            }

            if (this.AnatomyViewModel.ClickAnatomyModelView != null)
                this.AnatomyViewModel.ClickAnatomyModelView(CurrentClickView);
            
            AnatomyViewModel.CurrentSelectedCount.Value = curSelectModelViews.Count;
            AnatomyViewModel.CurrentSelectedAnatomyModelViews.Value =
                curSelectModelViews.ToList();
        }

        /// <summary>
        /// 反选
        /// </summary>
        public virtual void InvertSelection()
        {
            // With nothing selected there is nothing to invert. For views [A, B, C, D] with A
            // selected and C hidden, B, C and D are collected and A is unhighlighted; only B and D
            // become selected and highlighted, because hidden views are skipped. CurrentClickView
            // is not touched.
            if (curSelectModelViews.Count <= 0)
            {
                return;
            }

            var arr = new SimpleList<IAnatomyModelView>();
            for (int i = 0; i < allModelViews.Count; i++)
            {
                if (!curSelectModelViews.Contains(allModelViews[i]))
                {
                    allModelViews[i].SetNoHighlight();
                    arr.Add(allModelViews[i]);
                }
            }

            for (int i = 0; i < curSelectModelViews.Count; i++)
            {
                curSelectModelViews[i].SetNoHighlight();
            }

            curSelectModelViews.Clear();
            for (int i = 0; i < arr.Count; i++)
            {
                if (!hideModelViews.Contains(arr[i]))
                {
                    arr[i].SetHighlight();
                    curSelectModelViews.Add(arr[i]);
                }
            }

            AnatomyViewModel.CurrentSelectedCount.Value = curSelectModelViews.Count;
            AnatomyViewModel.CurrentSelectedAnatomyModelViews.Value = curSelectModelViews.ToList();
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public virtual void HideSelection()
        {
            // Runs as a command through cmdMgr, the manager Cancel undoes. The first callback adds
            // each view to hideModelViews once, republishes that list and empties the selection;
            // the second removes the views from the hidden list and republishes it.
            IBaseCommand _cmd = new CmdHideModel(curSelectModelViews,
                (list) =>
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (!hideModelViews.Contains(list[i]))
                        {
                            hideModelViews.Add(list[i]);
                        }
                    }
                    this.AnatomyViewModel.CurrentHideAnatomyModelViews.Value =
                    hideModelViews.ToList();
                    curSelectModelViews.Clear();
                }
                ,
                (list) =>
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (hideModelViews.Contains(list[i]))
                        {
                            hideModelViews.Remove(list[i]);
                        }
                    }
                    this.AnatomyViewModel.CurrentHideAnatomyModelViews.Value =
                        hideModelViews.ToList();
                }
            );
            cmdMgr.Excute(_cmd);


            // Only the selected count is republished here, not the selected-views list.
            AnatomyViewModel.CurrentSelectedCount.Value = curSelectModelViews.Count;
        }

        /// <summary>
        /// 隐藏其他
        /// </summary>
        public virtual void HideOther()
        {
            // Inversion first turns everything else into the selection, which is then hidden: with
            // A selected among A, B and C, B and C are hidden and A stays visible. Because
            // CurrentClickView is unchanged, the HideOhterEvent listener focuses the camera on the
            // last clicked part.
            InvertSelection();
            HideSelection();
            if (HideOhterEvent != null) HideOhterEvent();
        }

        /// <summary>
        /// 透明
        /// </summary>
        public virtual void TransparentSelection()
        {
            // Mirrors HideSelection, using transparentViews, but this list is not published to the
            // view model.
            IBaseCommand _cmd = new CmdTransparent(curSelectModelViews, (list) =>
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (!transparentViews.Contains(list[i]))
                        {
                            transparentViews.Add(list[i]);
                        }
                    }
                    curSelectModelViews.Clear();
                }
                , (list) =>
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (transparentViews.Contains(list[i]))
                        {
                            transparentViews.Remove(list[i]);
                        }
                    }
                }
            );

            cmdMgr.Excute(_cmd);
            AnatomyViewModel.CurrentSelectedCount.Value = curSelectModelViews.Count;
        }

        /// <summary>
        /// 透明其他
        /// </summary>
        public virtual void TransparentOther()
        {
            // After inversion, views that are already transparent or hidden are taken out of the
            // selection, so only the remaining visible, opaque others are made transparent.
            InvertSelection();

            for (int i = 0; i < transparentViews.Count; i++)
            {
                if (curSelectModelViews.Contains(transparentViews[i]))
                {
                    curSelectModelViews.Remove(transparentViews[i]);
                }
            }

            for (int i = 0; i < hideModelViews.Count; i++)
            {
                if (curSelectModelViews.Contains(hideModelViews[i]))
                {
                    curSelectModelViews.Remove(hideModelViews[i]);
                }
            }

            AnatomyViewModel.CurrentHideAnatomyModelViews.Value =
                this.hideModelViews.ToList();

            TransparentSelection();
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public virtual void Cancel()
        {
            // Delegates to cmdMgr.Undo; hide, transparency and move commands all share that
            // manager.
            cmdMgr.Undo();
        }

        /// <summary>
        /// 重置
        /// </summary>
        public virtual void OnReset()
        {
            // Restores every view, empties the hidden, selected and transparent sets and resets
            // the command manager.
            for (int i = 0; i < allModelViews.Count; i++)
            {
                allModelViews[i].OnReset();
            }

            hideModelViews.Clear();
            curSelectModelViews.Clear();
            transparentViews.Clear();

            cmdMgr.OnReset();

            // Listeners see -1 after a reset, unlike the 0 that Select publishes when the
            // selection is only emptied.
            AnatomyViewModel.CurrentSelectedCount.Value = -1;
            AnatomyViewModel.CmdStackCount.Value = -1;
        }

        /// <summary>
        /// 视角移到某个模型位置
        /// </summary>
        public virtual void Forcus()
        {
        }

        public void SetDragEnable(bool _flag)
        {
            Debug.Log("设置拆解模式"+_flag);
            mEnableDrag = _flag;
        }

        public void SetAnatomyEnable(bool _flag)
        {
            // Affects only later Select calls, not views that are already selected.
            mEnableAnatomy = _flag;
        }

        public virtual void MoveObject(Transform _view, Vector3 _start, Vector3 _end)
        {
            // The move of the transform from _start to _end goes through the same manager as hide
            // and transparency, so all three share one Cancel history.
            IBaseCommand _cmd = new CmdMoveObject(_view, _start, _end);
            cmdMgr.Excute(_cmd);
        }
    }
}
