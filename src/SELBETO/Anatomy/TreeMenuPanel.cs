/*
 * Slides a tree menu popup in and out and feeds it TreeMenuDataList data through a
 * TreeMenuController it creates and registers in SimpleContext as "treeMenuController". InitView
 * must run before the other methods: it caches the RectTransform, builds the controller and
 * subscribes to the view model's ClickedObjState, LoadReset and AnatomyInfoPanelHeight. UpdateView
 * slides the panel in, clears the tree and stores the data, and ShowView then loads the stored
 * roots. Hide empties the tree and slides out, and Dispose undoes the subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using SELBETO.Anatomy;
using SELBETO.UI;
using Loxodon.Framework.Binding;
using Loxodon.Framework.Binding.Enums;
using Loxodon.Framework.Binding.Contexts;
using Loxodon.Framework.Binding.ViewStates;
using DataBinding = Loxodon.Framework.Binding.DataBinding;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using System;
using Loxodon.Framework.ViewModels;
using Loxodon.Framework.Observables;

namespace SELBETO.Anatomy
{
    [CustomUIClass("TreeMenuPanel", typeof(TreeMenuPanel))]
    public class TreeMenuPanel : AnimationUIViewBase
    {
        EnhancedScroller enhancedScroller;
        EnhancedScrollerCellView enhancedScrollerCellView;

        TreeMenuController treeMenuController;

        AnatomyViewModel anatomyViewModel;
        TreeMenuDataList menuDataList;
        RectTransform rectTransform;
        float rext_x;
        float rext_y;
        Button button_close;
        Button bttion_close_mobile;

        public TreeMenuPanel() : base()
        {
            UIDisType.mUIPierceType = UIPierceType.None;
            UIDisType.mUIViewType = UIViewType.Popup;
            // The view model is fetched in the constructor because InitView reads
            // AnatomyInfoPanelHeight from it at once.
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
        }

        public override void InitView()
        {
            rectTransform = UIObject.GetComponent<RectTransform>();
            // The starting x is mirrored below, e.g. 150 becomes -150. The y used while shown is
            // half the panel height plus the info panel height, e.g. 800 / 2 + 120 = 520.
            rext_x = rectTransform.anchoredPosition.x;
            float rext_y1 = rectTransform.rect.height / 2f;
            rext_y = rext_y1 + anatomyViewModel.AnatomyInfoPanelHeight.Value;

            rectTransform.anchoredPosition = new Vector2(-rext_x, rectTransform.anchoredPosition.y);

            enhancedScroller = UIObject.transform.FindChildByName<EnhancedScroller>("Scroll View");
            GameObject cell = Resources.Load<GameObject>("TreeMenuCellButton");
            enhancedScrollerCellView = cell.GetComponent<EnhancedScrollerCellView>();
            Debug.Log(enhancedScrollerCellView);
            treeMenuController = new TreeMenuController(enhancedScroller, enhancedScrollerCellView);

            SimpleContext.Regist("treeMenuController", treeMenuController);

            treeMenuController.ButtonClickEvent = p =>
            {
                TreeMenuCell tempCell = p as TreeMenuCell;
                Debug.LogFormat("名称：{0}，数据值：{1}", tempCell.treeMenuData.Name, tempCell.treeMenuData.Value);
            };
            button_close = UIObject.transform.FindChildByName<Button>("Image/Button_关闭");
            bttion_close_mobile = UIObject.transform.FindChildByName<Button>("Image/Button_close");
            // Only the mobile close button gets a handler; the other one is hidden.
            button_close.gameObject.SetActive(false);
            bttion_close_mobile.onClick.AddListener(delegate
            {
                Hide();
            });
            // Dispose removes these subscriptions with the same delegates.
            anatomyViewModel.ClickedObjState += treeMenuController.ClickObjectToOtherState;
            anatomyViewModel.LoadReset += Hide;
            anatomyViewModel.MenuListActive.Value = false;
            anatomyViewModel.Bind<float>("AnatomyInfoPanelHeight", AnatomyInfoPanelHeight);
        }

        public override void ShowView(System.Action _action = null)
        {
            // Nothing is loaded when no data was stored or its list is empty, which is the case
            // after HideView has cleared it.
            if (menuDataList != null)
            {
                if (menuDataList.InfoList != null && menuDataList.InfoList.Count > 0)
                {
                    treeMenuController.LoadData(menuDataList.InfoList);
                }
            }
            
            base.ShowView(_action);
        }

        public override void UpdateView(object _uiData = null)
        {
            // Show runs even for null data, so the panel slides in with an empty tree, and the
            // earlier data stays in menuDataList.
            Show();
            if (treeMenuController != null)
            {
                treeMenuController.Clear();
            }
            if (_uiData == null)
            {
                return;
            }
            base.UpdateView(_uiData);
            // The as cast gives null for anything that is not a TreeMenuDataList, and ShowView
            // then loads nothing.
            menuDataList = _uiData as TreeMenuDataList;
        }

        public override void HideView(System.Action _action = null)
        {
            base.HideView(_action);
            if (menuDataList != null)
            {
                // The as cast made no copy, so this empties the list object the caller passed to
                // UpdateView.
                menuDataList.InfoList.Clear();
            }
            anatomyViewModel.MenuListActive.Value = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            enhancedScroller = null;
            enhancedScrollerCellView = null;
            // This is unsubscribed before treeMenuController is set to null, because the delegate
            // to remove is built from that instance.
            anatomyViewModel.ClickedObjState -= treeMenuController.ClickObjectToOtherState;
            treeMenuController.Dispose();
            treeMenuController = null;
            menuDataList = null;
            anatomyViewModel.LoadReset -= Hide;
            anatomyViewModel.UnBind<float>("AnatomyInfoPanelHeight", AnatomyInfoPanelHeight);
        }

        void Show()
        {
            // Only y is tweened, over 0.12 seconds to rext_y; x stays as it is.
            rectTransform.DOAnchorPos(new Vector2(rectTransform.anchoredPosition.x, rext_y), 0.12f);
            anatomyViewModel.MenuListActive.Value = true;
        }

        public void Hide()
        {
            treeMenuController.Clear();
            if(anatomyViewModel.MarkUIBtnActive != null)
            {
                anatomyViewModel.MarkUIBtnActive(false);
            }
            if(anatomyViewModel.HotUIBtnActive != null)
            {
                anatomyViewModel.HotUIBtnActive(false);
            }
            if(anatomyViewModel.AnimUIBtnActive != null)
            {
                anatomyViewModel.AnimUIBtnActive(false);
            }
            if(anatomyViewModel.MenuUIBtnActive != null)
            {
                anatomyViewModel.MenuUIBtnActive(false);
            }
            // Tweens y to minus half the panel height over 0.22 seconds, e.g. -400 for a height of
            // 800.
            float rext_y1= rectTransform.rect.height/2f;
            rectTransform.DOAnchorPos(new Vector2(rectTransform.anchoredPosition.x, -rext_y1), 0.22f);
            anatomyViewModel.MenuListActive.Value = false;
        }

        void AnatomyInfoPanelHeight(float oldValue, float newValue)
        {
            float rext_y1 = rectTransform.rect.height / 2f;
            rext_y = rext_y1 + newValue;
            // While hidden, only rext_y is updated, so the next Show uses the new height. While
            // shown, the panel moves at once without a tween.
            if (anatomyViewModel.MenuListActive.Value)
            {
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rext_y);
            }
        }
    }
}
