/*
 * Routes pointer input on a transparent UI Image into PencilLineMgr, which builds the line
 * objects. The constructor finds the drawing camera, loads the line prefab and registers
 * PointerDown, Drag and PointerUp through an EventTrigger. Down begins a line, drag extends it and
 * up releases it. Input is switched on and off by toggling the image's raycastTarget, and the
 * remaining public methods forward settings, undo/redo, clear and capture to the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELBETO
{
    public class PencilDrawing
    {
        /// <summary>
        /// 线条实例对象
        /// </summary>
        private GameObject prefabLine;
        /// <summary>
        /// 线条管理类
        /// </summary>
        private PencilLineMgr pencilLineMgr;

        public Image imageCanvas;
        private Camera camera;

       

        public PencilDrawing(Image image)
        {
            imageCanvas = image;
            OnSetPencilOrEraserActive(true);  //开始可以画
            imageCanvas.color = new Color(1f, 1f, 1f, 0);
            // The camera is looked up as a child named Camera under the main camera, so the scene
            // must provide that hierarchy or Find returns null and this line throws.
            camera = Camera.main.transform.Find("Camera").gameObject.GetComponentInChildren<Camera>();
            prefabLine = Resources.Load("Prefabs/DrawLine/Line") as GameObject;  //加载线条实例
            pencilLineMgr = new PencilLineMgr(image.transform, camera);
            AddTriggerListener(image.gameObject);
        }
        //鼠标/笔记本平台  监听事件
        private void AddTriggerListener(GameObject obj)
        {
            // An existing EventTrigger is reused and new entries are appended, so entries already
            // on the object stay active alongside these.
            EventTrigger _trigger = obj.GetComponent<EventTrigger>();
            if (_trigger == null)
            {
                _trigger = obj.AddComponent<EventTrigger>();
            }

            if (_trigger.triggers.Count == 0)
            {
                _trigger.triggers = new List<EventTrigger.Entry>(3);
            }

            AddAction(_trigger, UnityEngine.EventSystems.EventTriggerType.PointerDown, OnPointerDown);
            AddAction(_trigger, UnityEngine.EventSystems.EventTriggerType.Drag, OnPointerDrag);
            AddAction(_trigger, UnityEngine.EventSystems.EventTriggerType.PointerUp, OnPointerUp);
        }


        //每个动作进行自己事件的回调


        private void AddAction(EventTrigger _trigger, UnityEngine.EventSystems.EventTriggerType eventID, UnityAction<BaseEventData> action)
        {
            UnityAction<BaseEventData> delegateAction = new UnityAction<BaseEventData>(action);
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = eventID;
            entry.callback.AddListener(delegateAction);
            _trigger.triggers.Add(entry);
        }


        public void OnPointerDown(BaseEventData eventData)
        {
            PointerEventData ped = eventData as PointerEventData;

            //判断坐标是否在指定画布/区域内
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(imageCanvas.rectTransform, ped.position, ped.pressEventCamera,out Vector2 pos))
                return;

            //当前点击实例化出预制体
            pencilLineMgr.LineFeatureOnClickBegan(prefabLine);   
        }

        public void OnPointerDrag(BaseEventData eventData)
        {
            PointerEventData ped = eventData as PointerEventData;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(imageCanvas.rectTransform, ped.position, ped.pressEventCamera, out Vector2 pos))
                return;
            // The drag is also dropped when the previous position (current minus delta) lies
            // outside the canvas, so a stroke entering from outside is extended only once both
            // ends are inside.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(imageCanvas.rectTransform, ped.position - ped.delta, ped.pressEventCamera, out Vector2 start))
                return;

            //线条生成
            pencilLineMgr.LineFeatureOnClickHold();
        }

        public void OnPointerUp(BaseEventData eventData)
        {
            // Release is forwarded with no bounds check, unlike press and drag.
            pencilLineMgr.LineFeatureOnClickReleased();
        }

        public void OnSetColor(Color _color)
        {
            pencilLineMgr.SetColor(_color);
        }

        public void OnSetSize(float size)
        {
            pencilLineMgr.SetSize(size);
        }

        public void OnSetArrowOrPencil(bool op)
        {
            pencilLineMgr.SetArrowOrPencil(op);
        }

        public void OnUndo()
        {
            pencilLineMgr.Undo();
        }

        public void OnRedo()
        {
            pencilLineMgr.Redo();
        }

        public void Clear()
        {
            pencilLineMgr.Clear();
        }

        public void OnSetPencilOrEraserActive(bool op)
        {
            // Turning raycastTarget off stops the image from receiving the pointer events
            // registered above.
            imageCanvas.raycastTarget = op;
        }


        /// <summary>
        /// Capture is done by the manager with the same child camera it was given at construction.
        /// </summary>
        public Texture2D ShotScreen(Rect rect)
        {
            return pencilLineMgr.CaptureCamera(camera, rect);
        }
        
    }
}
