/*
 * Thumbnail cell for the image list. SetData stores the ImageInfo and, while the cell is active,
 * loads the thumbnail sprite from streaming assets. It also keeps the callback that the toggle
 * fires with the full image path when switched on.
 */
using UnityEngine;
using UnityEngine.UI;
using SELBETO;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections;

public class ImageThumbButton : EnhancedScrollerCellView
{
    private ImageInfo imageInfo;
    private string texturePath;
    public Toggle toggle;
    private Image thumb;
    private Action<string> SetImageAction;
    private Sprite sprite;
    private IImageOperation imageOperation;
    private int index;
    private ImageInfo lastImageInfo;

    private void Awake()
    {
        imageOperation = SimpleContext.Get<IImageOperation>();
        thumb = Util.FindChildTrans(gameObject, "Background").GetComponent<Image>();
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(o =>
        {
            // Only the switch to on fires, and only after SetData has stored a callback.
            if (o == true)
            {
                if (SetImageAction != null)
                {
                    SetImageAction(imageInfo.Path);
                }
            }
        });
    }

    public ToggleGroup ToggleGroup
    {
        set { GetComponent<Toggle>().group = value; }
    }

    public void SetData(ImageInfo _info, Action<string> _action)
    {
        imageInfo = _info;
        // An inactive cell keeps the new info but loads no thumbnail and keeps its previous
        // callback.
        if (!gameObject.activeSelf) return;

        LoadImage();

        SetImageAction = _action; 

        lastImageInfo = imageInfo;
    }

    public void LoadImage()
    {
        string path = PathUtil.GetStreamingAssetsPath() + imageInfo.Thumb;

        IEnumerator iEnumerator = imageOperation.LoadAsynSprite(path, null, p =>
        {
            // Each load started here sets the thumbnail sprite when it finishes.
            thumb.sprite = p;
        });
        StartCoroutine(iEnumerator);
    }

    private void OnDisable()
    {
    }
    private void OnDestroy()
    {
        sprite = null;
    }
}
