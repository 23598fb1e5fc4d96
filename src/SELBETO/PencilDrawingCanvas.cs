/*
 * Paints directly into a texture shown as the sprite of a UI Image, in pencil, eraser or sticker
 * mode. The constructor sizes a TextureDrawingAux to the image rect, clears it to transparent
 * white and registers PointerDown, Drag and PointerUp handlers. Pointer positions are converted
 * from the rect's local space to texture pixels with the origin at the lower-left corner. Down
 * stamps a filled circle or a centered sticker, each drag draws a segment from the previous to the
 * current position, and up commits the stroke through AddPencilDrawTexture. Mode, size and color
 * persist across strokes until a Toggle or SetColor call changes them.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SELBETO
{
    public class PencilDrawingCanvas
    {
        public enum Mode
        {
            Pencil,
            Eraser,
            Sticker
        }

        public const string FILENAME = "Drawing.png";

        public Image imageCanvas;
        /// <summary>
        /// Eraser color is white with zero alpha; the constructor clears the texture to it and the
        /// eraser paints with it, passing an erase flag to TextureDrawingAux.
        /// </summary>
        public Color eraseColor = new Color(1, 1, 1, 0);

        int drawingSize = 5;
        TextureDrawingAux textureDrawingAux;
        Color drawingColor = Color.black;
        Mode mode = Mode.Pencil;

        private Vector2 pencilFrom;
        private Vector2 pencilTo;
        private bool drawPencil;
        private Texture2D stickerTexture;

        /// <summary>
        /// Write-only; the Toggle methods set the same field along with the mode.
        /// </summary>
        public int DrawingSize
        {
            set
            {
                drawingSize = value;
            }
        }

        public PencilDrawingCanvas(Image _imageCanvas)
        {
            imageCanvas = _imageCanvas;
            if (!_imageCanvas.raycastTarget)
            {
                OnSetPencilOrEraserActive(true);
            }
            // The Image tint is opaque white, so the texture's own pixels show unchanged.
            _imageCanvas.color = new Color(1f,1f,1f,1);
            ///默认白色底色
            int width = (int)imageCanvas.rectTransform.rect.width;
            // The rect size is truncated to whole pixels, e.g. 400.7 by 300.2 gives a 400 by 300
            // texture; it is read only here, so later resizing of the rect does not resize the
            // texture.
            int height = (int)imageCanvas.rectTransform.rect.height;

            if (textureDrawingAux == null)
            {
                textureDrawingAux = new TextureDrawingAux(width, height, 1);
                textureDrawingAux.Clear(eraseColor);
            }
            //绑定纹理到屏幕
            Sprite s = Sprite.Create(textureDrawingAux.Texture, new Rect(0, 0, textureDrawingAux.Width, textureDrawingAux.Height), Vector2.one * 0.5f);
            imageCanvas.sprite = s;

            AddTriggerListener(imageCanvas.gameObject);
        }

        //鼠标/笔记本平台  监听事件
        private void AddTriggerListener(GameObject obj)
        {
            EventTrigger _trigger = obj.GetComponent<EventTrigger>();
            if (_trigger == null)
            {
                _trigger = obj.AddComponent<EventTrigger>();
            }

            if (_trigger.triggers.Count == 0)
            {
                _trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>(3);
            }

            AddAction(_trigger, UnityEngine.EventSystems.EventTriggerType.PointerDown, OnPointerDown);
            AddAction(_trigger, UnityEngine.EventSystems.EventTriggerType.Drag, OnPointerDrag);
            AddAction(_trigger, UnityEngine.EventSystems.EventTriggerType.PointerUp, OnPointerUp);
        }


        //每个动作进行自己事件的回调


        private void AddAction(EventTrigger _trigger, UnityEngine.EventSystems.EventTriggerType eventID, UnityEngine.Events.UnityAction<BaseEventData> action)
        {
            UnityEngine.Events.UnityAction<BaseEventData> delegateAction = new UnityEngine.Events.UnityAction<BaseEventData>(action);
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = eventID;
            entry.callback.AddListener(delegateAction);
            _trigger.triggers.Add(entry);
        }
        void Update()
        {
            if (drawPencil)
            {
                // A local color shadows the field, so the eraser can paint eraseColor without
                // overwriting the chosen pencil color.
                Color drawingColor = mode == Mode.Eraser ? eraseColor : this.drawingColor;
                // The flag is cleared before drawing, so each drag sets it and draws exactly one
                // segment.
                drawPencil = false;
                textureDrawingAux.DrawPencil(pencilFrom, pencilTo, this.drawingSize, drawingColor, mode == Mode.Eraser);
            }
        }
        

        //鼠标开始画
        public void OnSetPencilOrEraserActive(bool op)
        {
            imageCanvas.raycastTarget = op;
        }

        public void TogglePencilWithSize(int size)
        {
            mode = Mode.Pencil;
            drawingSize = size;
        }

        public void ToggleSticker(Texture2D sticker)
        {
            mode = Mode.Sticker;
            stickerTexture = sticker;
        }

        public void ToggleEraserWithSize(int size)
        {
            mode = Mode.Eraser;
            drawingSize = size;
        }

        public void SetColor(Color color)
        {
            drawingColor = color;
        }

        public void ClearCanvas()
        {
            if (textureDrawingAux != null)
            {
                textureDrawingAux.Clear(eraseColor);
            }
        }

        public void SaveToFile()
        {
            SaveToFile(Application.dataPath + "/" + FILENAME);
        }

        public void SaveToFile(string filePath)
        {
            textureDrawingAux.SaveToFile(filePath);
        }

        public void OnPointerDown(BaseEventData eventData)
        {
            //判断坐标是否在指定画布内
            PointerEventData ped = eventData as PointerEventData;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(imageCanvas.rectTransform, ped.position, ped.pressEventCamera, out Vector2 pos))
                 return;
            //转换为以左下角为原点的纹理坐标
            pos.x += imageCanvas.rectTransform.pivot.x * imageCanvas.rectTransform.rect.width;
            // Adding pivot times size shifts the origin from the pivot to the lower-left corner:
            // for a 400x300 rect with pivot (0.5, 0.5), local (0, 0) becomes (200, 150) and local
            // (-200, -150) becomes (0, 0).
            pos.y += imageCanvas.rectTransform.pivot.y * imageCanvas.rectTransform.rect.height;
            if (mode == Mode.Sticker)
            {
                if (stickerTexture == null)
                {
                    Debug.LogError("Sticker texture not set!");
                    return;
                }
                // The sticker is centered on the click by subtracting half its size with integer
                // division: a 64x64 sticker at (200, 150) is drawn from (168, 118).
                textureDrawingAux.DrawTexture(Mathf.RoundToInt(pos.x) - stickerTexture.width / 2, Mathf.RoundToInt(pos.y) - stickerTexture.height / 2, stickerTexture);
                return;
            }
            Color drawingColor = mode == Mode.Eraser ? eraseColor : this.drawingColor;
            // The press alone stamps a filled circle, so a click without a drag still leaves a
            // dot.
            textureDrawingAux.DrawCircleFill(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), drawingSize, drawingColor, mode == Mode.Eraser);

        }

        public void OnPointerDrag(BaseEventData eventData)
        {
            // Stickers are placed only on press; dragging does nothing in this mode.
            if (mode == Mode.Sticker)
            {
                return;
            }
                //判断坐标是否在指定画布/区域内
                //每一笔笔尽头与起点相连
                PointerEventData ped = eventData as PointerEventData;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(imageCanvas.rectTransform, ped.position, ped.pressEventCamera, out Vector2 pos))
                return;
            // Both the current point and the previous point (position minus delta) must fall in
            // the rect, otherwise this segment is skipped and the next drag starts from its own
            // previous point.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(imageCanvas.rectTransform, ped.position - ped.delta, ped.pressEventCamera, out Vector2 start)) 
                return;
            pencilFrom = start;
            pencilTo = pos;
            //转换为以左下角为原点的纹理坐标
            pencilFrom.x += imageCanvas.rectTransform.pivot.x * imageCanvas.rectTransform.rect.width;
            pencilFrom.y += imageCanvas.rectTransform.pivot.y * imageCanvas.rectTransform.rect.height;
            pencilTo.x += imageCanvas.rectTransform.pivot.x * imageCanvas.rectTransform.rect.width;
            pencilTo.y += imageCanvas.rectTransform.pivot.y * imageCanvas.rectTransform.rect.height;

            drawPencil = true;
            // Update is called directly here, so each drag event draws its segment at once.
            Update();
        }

        public void OnPointerUp(BaseEventData eventData)
        {
            // Each release commits the current texture through AddPencilDrawTexture, including
            // after a sticker press.
            if (textureDrawingAux != null)
            {
                // 保存到草稿中
                textureDrawingAux.AddPencilDrawTexture();
            }
        }

        public void UnDo()
        {
            if (textureDrawingAux != null)
            {
                textureDrawingAux.Undo();
            }
        }

        public void ReDo()
        {
            if (textureDrawingAux != null)
            {
                textureDrawingAux.ReDo();
            }
        }        
    }
}
