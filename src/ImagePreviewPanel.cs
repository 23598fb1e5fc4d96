/*
 * Preview image that loads a sprite from streaming assets and sizes itself to 85% of the sprite's
 * pixel size. The user can zoom it with the scroll wheel, which changes the width and derives the
 * height from the sprite's aspect ratio. Dragging is passed to a DragUI helper against the parent
 * rect. The delta field links the two: a scroll sets it, and while it is non-zero the drag
 * handlers return early until the next begin-drag resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using SELBETO;
using System.Collections;
using System;

public class ImagePreviewPanel : MonoBehaviour
{
    /// <summary>
    /// Height-to-width ratio used by SetSize; each loaded sprite replaces it with its own ratio.
    /// </summary>
    float defaultSizeDelta = 0.85f;
    private RectTransform rect;
    private RectTransform rectBg;
    private DragUI imageDrager;
    private Image imagePanel;
    private Vector2 defaultSize;    //让尺寸不超出容器
    private IImageOperation imageOperation;

    private float x;
    private float y;
    private float delta;

    // Use this for initialization
    void Awake()
    {
        imageOperation = SimpleContext.Get<IImageOperation>();
        imagePanel = GetComponent<Image>();

        UIEventListener.AddListener(gameObject, EventTriggerType.OnScroll, p =>
        {
            EventData eventData = p as EventData;
            SetSizeDelta(eventData);
        });

        // Listening on the parent as well lets the wheel zoom while the pointer is over the
        // background beside the image.
        UIEventListener.AddListener(transform.parent.gameObject, EventTriggerType.OnScroll, p =>
        {
            EventData eventData = p as EventData;
            SetSizeDelta(eventData);
        });

        #region 解决拖拽问题
        rect = transform as RectTransform;
        rectBg = transform.parent as RectTransform;
        imageDrager = new DragUI();
        imageDrager.Range = new Vector2(Screen.width * 1.5f, Screen.height * 1.5f);

        UIEventListener.AddListener(gameObject, EventTriggerType.OnBeginDrag, p =>
        {
            // SetSize(0) zeroes delta so the drag can proceed, and snaps the size back into the
            // zoom range and aspect ratio.
            SetSize(0);

            if (Mathf.Abs(delta) > 0) return;
            EventData eventData = p as EventData;
            imageDrager.OnBeginDrag(rectBg, rect, eventData);
        });

        UIEventListener.AddListener(gameObject, EventTriggerType.OnDrag, p =>
        {
            if (Mathf.Abs(delta) > 0) return;
            EventData eventData = p as EventData;
            imageDrager.OnDrag(rectBg, rect, eventData);
        });

        UIEventListener.AddListener(gameObject, EventTriggerType.OnEndDrag, p =>
        {
            if (Mathf.Abs(delta) > 0) return;
            imageDrager.OnEndDrag();
        });
        #endregion
    }

    private void SetSizeDelta(EventData _eventData)
    {
        UnityEngine.EventSystems.PointerEventData eventData = _eventData.Eventdata as UnityEngine.EventSystems.PointerEventData;
        // A wheel step of 1 gives a delta of 0.1, which SetSize turns into 20 units of width.
        SetSize(eventData.scrollDelta.y * 0.1f);
    }

    private void SetSize(float _delta)
    {
        delta = _delta;
        x = rect.sizeDelta.x;
        x += _delta * 200;
        // Example: a 1000x800 sprite gives a default width of 850, so the width stays between 425
        // and 2125 and the height is the width times 0.8.
        x = Mathf.Clamp(x, defaultSize.x * 0.5f, defaultSize.x * 2.5f);
        y = x * defaultSizeDelta;
        // The casts truncate, so the stored sizes are whole units.
        rect.sizeDelta = new Vector2((int)x, (int)y);
    }

    private void Move(float x, float y)
    {
        Debug.Log(x + "," + y);
    }

    public void OnReset()
    {
        rect.anchoredPosition = Vector2.zero;
        // Restores the size of the last loaded image; before any load that size is zero.
        rect.sizeDelta = defaultSize;
    }

    public void LoadImage(string _path, Action _action = null)
    {
        _path = PathUtil.GetStreamingAssetsPath() + _path;
        // Resets before loading, so the old image sits centred at its default size until the new
        // sprite arrives.
        OnReset();
        IEnumerator iE = imageOperation.LoadAsynSprite(_path, null,
            _sprite =>
            {
                defaultSize = new Vector2(_sprite.rect.width, _sprite.rect.height) * 0.85f;
                defaultSizeDelta = _sprite.rect.height / _sprite.rect.width;
                imagePanel.sprite = _sprite;
                rect.sizeDelta = defaultSize;
                if (_action != null)
                {
                    _action();
                }
            });
        StartCoroutine(iE);
    }

    private IEnumerator IELoadImage(string _path, Action _action)
    {
        yield return null;

        using (WWW www = new WWW(_path))
        {
            while (!www.isDone)
            {
                yield return null;
            }
            yield return www;
            if (www.error == null)
            {
                Sprite sprite = ImageUtil.Byte2Sprite(www.bytes);
                defaultSize = new Vector2(sprite.rect.width, sprite.rect.height) * 0.85f;
                defaultSizeDelta = sprite.rect.height / sprite.rect.width;
                imagePanel.sprite = sprite;
                rect.sizeDelta = defaultSize;
            }
        }

        if (_action != null)
        {
            _action();
        }
    }
    public void Clear()
    {
        if (imagePanel != null)
            imagePanel.sprite = null;
        if (rect != null)
        {
            rect.sizeDelta = Vector2.zero;
        }
        Resources.UnloadUnusedAssets();
    }
}
