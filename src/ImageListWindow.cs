/*
 * Popup image browser. UpdateView copies the incoming ImageInfo list, and ShowView disables the
 * main camera, loads that list into the thumbnail scroller and asks it to select index 0. HideView
 * clears everything and re-enables the camera. Switching a thumbnail on calls SetImage, which has
 * the preview panel load that image, while the previous and next buttons move a clamped index and
 * select the matching cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELBETO;
using System;

[CustomUIClass("ImageListWindow", typeof(ImageListWindow))]
public class ImageListWindow : CommonUIBase
{
    #region 变量
    private List<ImageInfo> imagePathList = new List<ImageInfo>();
    private Camera mainCam;
    private int currentImageIndex;

    #endregion

    #region 控件
    private Transform btn_thumb; //缩略图按钮;    可以复用
    private ToggleGroup toggleGroup; // 复用按钮的组
    private ImagePreviewPanel imagePreviewPanel;

    #region 控件类
    private ImageListView imageListView;
    #endregion
    #endregion

    #region 构造函数
    public ImageListWindow()
    {
        UIDisType.mUIViewType = SELBETO.UI.UIViewType.Popup;
        UIDisType.mUIViewMode = SELBETO.UI.UIViewMode.Normal;
        UIDisType.mUIPierceType = SELBETO.UI.UIPierceType.None;
    }
    #endregion

    #region 方法
    #region UI基类
    public override void InitView()
    {
        base.InitView();

        // One shared group for all thumbnail toggles, so switching one on turns the others off.
        toggleGroup = UIObject.GetComponent<ToggleGroup>();

        EnhancedUI.EnhancedScroller.EnhancedScrollerCellView prefab = Resources.Load<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView>("Toggle_Thumb");
        EnhancedUI.EnhancedScroller.EnhancedScroller scroller = UIObject.FindChildTrans("ScrollView").GetComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>();

        imagePreviewPanel = UIObject.GetComponentInChildren<ImagePreviewPanel>();

        imageListView = new ImageListView(prefab, scroller);

        imageListView.ToggleGroup = toggleGroup;
        // Thumbnail cells call this with the image path when their toggle turns on.
        imageListView.SetImageAction = SetImage;

        RegistButtonClickEvent("btn_close", p =>
        {
            HideSelf();
        });
        RegistButtonClickEvent("btn_reset", p =>
        {
            imagePreviewPanel.OnReset();
        });
        RegistButtonClickEvent("btn_pre", p =>
        {
            currentImageIndex--;
            // With an empty list the range is 0 to -1 and Clamp returns 0, so SetImage then finds
            // no cell and does nothing. With three images, next from 2 gives 3, which is clamped
            // back to 2.
            currentImageIndex = Mathf.Clamp(currentImageIndex, 0, imagePathList.Count - 1);
            imageListView.SetImage(currentImageIndex);
        });
        RegistButtonClickEvent("btn_next", p =>
        {
            currentImageIndex++;
            currentImageIndex = Mathf.Clamp(currentImageIndex, 0, imagePathList.Count - 1);
            imageListView.SetImage(currentImageIndex);
        });
    }

    public override void ShowView(Action _action = null)
    {
        // Captured on each show, so HideView re-enables the same camera that is disabled here.
        mainCam = Camera.main;
        base.ShowView(_action);
        mainCam.enabled = false;
        imageListView.SetData(imagePathList);

        currentImageIndex = 0;
        // Has an effect only if the scroller already requested the cell for index 0 while SetData
        // reloaded it.
        imageListView.SetImage(currentImageIndex);

    }
    
    public override void HideView(Action _action = null)
    {
        Clear();
        base.HideView(_action);
        mainCam.enabled = true;
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);
        Clear();
        imagePathList.Clear();
        // The data is expected as a List<ImageInfo>. Its items are copied, so later changes to the
        // caller's list do not reach this window.
        List<ImageInfo> list = _uiData as List<ImageInfo>;
        foreach (var item in list)
        {
            imagePathList.Add(item);
        }
    }

    private void SetImage(string _path)
    {
        imagePreviewPanel.LoadImage(_path);
    }

    // 切换流程时让下次切换无法看到上个图片，优先保证显示
    private void Clear()
    {
        imageListView.Clear();
        imagePathList.Clear();
        imagePreviewPanel.Clear();
        // Forces a collection and unloads unused assets so the released sprites free their memory
        // right away.
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    public override void Dispose()
    {
        base.Dispose();
        Clear();
    }
    #endregion
    #endregion
}
