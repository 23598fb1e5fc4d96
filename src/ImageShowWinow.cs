/*
 * Shows an image viewer that takes a Sprite in UpdateView, fades a white overlay and shrinks the
 * window. Its close and save buttons report the outcome through the static
 * CallBackImageSaveAction. Update keeps both buttons at the window's scale. Saving stamps a "logo"
 * watermark from Resources onto the texture, encodes it as JPG, writes it through NativeGallery,
 * then shows a tip window and hides this window.
 */
using DG.Tweening;
using HighlightingSystem;
using SELBETO;
using System;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

//图片展示窗口
public class ImageShowWinow : CommonUIBase
{
    Image photoEffectPanel;
    Image imagePanel;
    Texture2D currentTexture;
    /// <summary>
    /// Static, so it is shared by every instance. It receives false on close or when the watermark
    /// is missing, and true just before a save.
    /// </summary>
    public static Action<bool> CallBackImageSaveAction;

    RectTransform close;
    RectTransform save;
    RectTransform window;
    /// <summary>
    /// Starts at 0, so the first Update copies the window scale onto the buttons.
    /// </summary>
    float lastScale;

    public ImageShowWinow()
    {
        UIDisType.mUIViewType = SELBETO.UI.UIViewType.Normal;
        UIDisType.mUIViewMode = SELBETO.UI.UIViewMode.Normal;
        UIDisType.mUIPierceType = SELBETO.UI.UIPierceType.WithBg;
    }

    public override void InitView()
    {
        base.InitView();
        imagePanel = UIObject.GetComponent<Image>();
        window = UIObject.GetComponent<RectTransform>();
        photoEffectPanel = Util.FindChildTrans(UIObject, "ImagePanel").GetComponent<Image>();
        // The overlay starts opaque white; Effect fades it out.
        photoEffectPanel.color = Color.white;
        UIObject.transform.localScale = Vector3.one;
        close = Util.FindChildTrans(UIObject, "Button_关闭").GetComponent<RectTransform>();
        save = Util.FindChildTrans(UIObject, "Button_另存为").GetComponent<RectTransform>();

        RegistButtonClickEvent("Button_关闭", (p) =>
        {
            ManagerCenter.Dispatch(0, "UI_HIDE", "ImageShowWinow");
            SetImageSaveAction(false);
        });

        RegistButtonClickEvent("Button_另存为", (p) =>
        {
            SaveImage();
        });
    }

    public override void ShowView(Action _action = null)
    {
        base.ShowView(_action);
    }

    public override void HideView(Action _action = null)
    {
        _action += () =>
        {
            // Resets the sprite, overlay color and scale so the next show starts from the same
            // state.
            ImageManager.Instance.ClearCapture();
            imagePanel.sprite = null;
            photoEffectPanel.color = Color.white;
            UIObject.transform.localScale = Vector3.one;
        };
        base.HideView(_action);
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);
        // UIData must be a Sprite; its texture is kept for SaveImage.
        Sprite sp = UIData as Sprite;
        currentTexture = sp.texture;
        imagePanel.sprite = sp;

        Effect();
    }

    public override void Update()
    {
        // Only the x scale is compared, but the whole scale vector is copied.
        if (lastScale != window.localScale.x)
        {
            if (close != null) 
                close.localScale = window.localScale;
            if (save != null) 
                save.localScale = window.localScale;
            lastScale = window.localScale.x;
        }
    }

    private void Effect()
    {
        // Fades the overlay's alpha to 0 over 0.35 seconds, then scales the window to 0.8 over 0.2
        // seconds with InSine easing.
        DOTween.ToAlpha(() => photoEffectPanel.color, c => photoEffectPanel.color = c, 0, 0.35f).OnComplete(() =>
        {
            UIObject.transform.DOScale(0.8f, 0.2f).SetEase(Ease.InSine);
        });
    }

    /// <summary>
    /// 图片保存
    /// </summary>
    private void SaveImage()
    {
        Sprite watermark= Resources.Load<Sprite>("logo");
        if (watermark == null)
        {
            // Without the logo sprite, the callback gets false and nothing is saved.
            SetImageSaveAction(false);
            return;
        }

        SetImageSaveAction(true);
        // The watermark goes at half the screen width minus 300 and half the screen height; on a
        // 1920x1080 screen that is (660, 540).
        byte[] texBys = ImageUtil.AddWatermark(currentTexture, watermark.texture, (int)(Screen.width*0.5f)- 300, (int)(Screen.height * 0.5f)).TextureToJPG();

        string str="保存成功";

        // Any result other than Granted swaps the success text for the failure text.
        if (NativeGallery.SaveImageToGallery(texBys, "image", "SELBETO_img_{0}.jpg") != NativeGallery.Permission.Granted)
        {
            str = "保存失败";
        }

        // The tip is shown first, then this window is hidden through the same UI_HIDE message the
        // close button uses.
        ManagerCenter.Dispatch(0, "UI_SHOW", new MessageData<object, object>("TipWindow", str));
        ManagerCenter.Dispatch(0, "UI_HIDE", "ImageShowWinow");
    }

    private void SetImageSaveAction(bool isOk)
    {
        if (CallBackImageSaveAction != null)
        {
            CallBackImageSaveAction(isOk);
        }
    }
}
