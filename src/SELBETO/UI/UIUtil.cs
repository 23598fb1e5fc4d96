/*
 * Static helpers for Unity UI. They parent objects under canvases while keeping or resetting their
 * layout, map world points into canvas coordinates, clone a template button into a list of wired
 * buttons, and raycast the pointer against UI. The two CheckUIRayCast overloads keep their
 * EventSystem, raycaster, pointer data and result lists in static fields shared across calls. Both
 * CreateButtonList overloads end in CreateButton, which every clone goes through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELBETO.UI
{
    public class UIUtil
    {
        private static PointerEventData uiPointerEventData;
        private static EventSystem uiEventSystem;
        private static GameObject _obj;

        /// <summary>
        /// 增加子节点常用于UI挂载
        /// </summary>
        /// <param name="_parent"></param>
        /// <param name="_child"></param>
        public static void AddChildForCanvas(GameObject _parent, GameObject _child)
        {
            // SetParent keeps the world pose, so the local position, rotation and scale are reset
            // below to sit exactly at the parent's origin. The layer is copied so layer-filtered
            // cameras and raycasts treat the child like its canvas.
            _child.transform.SetParent(_parent.transform);
            _child.layer = _parent.gameObject.layer;

            // A child without a RectTransform gets one that fills the parent. Each edge call
            // zeroes that axis's size, then anchors spanning 0..1 stretch the rect to the parent's
            // bounds.
            if (_child.GetComponent<RectTransform>() == null)
            {
                RectTransform rect = _child.AddComponent<RectTransform>();
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
            }

            _child.transform.localPosition = Vector3.zero;
            _child.transform.localEulerAngles = Vector3.zero;
            _child.transform.localScale = Vector3.one;

        }
        public static void AnchorUIChild(GameObject _parent, GameObject _child)
        {
            Vector3 pos = Vector3.zero;
            Vector2 dAatum = Vector2.zero;
            Vector3 scale = Vector3.one;



            // Only objects that already have a RectTransform are reparented; anything else is left
            // untouched. Anchored position, size delta and scale are saved first and written back
            // after SetParent, which otherwise keeps the world pose and changes these local
            // values.
            RectTransform rect = _child.GetComponent<RectTransform>();
            if (rect != null)
            {
                pos = rect.anchoredPosition;
                dAatum = rect.sizeDelta;
                scale = rect.localScale;

                _child.transform.SetParent(_parent.transform);
                _child.layer = _parent.gameObject.layer;

                rect.anchoredPosition = pos;
                rect.sizeDelta = dAatum;
                rect.localScale = scale;
            }
        }

        /// <summary>
        /// Returns a point relative to the canvas centre, in the CanvasScaler's
        /// reference-resolution units. Example: reference 1920x1080 and viewport (0.75, 0.5) give
        /// (1440 - 960, 540 - 540) = (480, 0). A point behind the camera or outside the viewport
        /// yields (10000, 10000, 0), far outside the canvas.
        /// </summary>
        public static Vector3 WorldToUI(Canvas _canvas, Camera _camera, Vector3 _pos)
        {
            CanvasScaler cs = _canvas.GetComponent<CanvasScaler>();
            float w = cs.referenceResolution.x;
            float h = cs.referenceResolution.y;
            Vector3 viewPos = _camera.WorldToViewportPoint(_pos);
            if (viewPos.z > 0 && viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1)
            {
                return new Vector3(viewPos.x * w - w * 0.5f, viewPos.y * h - h * 0.5f, 0);
            }
            else
            {
                return new Vector3(10000, 10000, 0);
            }
        }

        /// <summary>
        /// _pos is a world position. It is projected to screen space with _camera, then converted
        /// into the canvas RectTransform's local space through the same camera.
        /// </summary>
        public static Vector2 ScreenToUI(Canvas _canvas, Camera _camera, Vector3 _pos)
        {
            Vector2 localPos = Vector2.zero;

            Vector3 screenPos = _camera.WorldToScreenPoint(_pos);

            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, screenPos, _camera, out localPos);

            Debug.Log("pos:" + _pos);

            return localPos;
        }

        /// <summary>  
        /// 判断该点在摄像机的可视范围内  
        /// </summary>  
        /// <param name="worldPos"></param>  
        /// <returns></returns>  
        public static bool IsInView(Vector3 worldPos)
        {
            // The viewport x and y can also fall within 0..1 for points behind the camera, and the
            // depth is dropped by the Vector2. The dot product of the camera forward and the
            // direction to the point is what rejects those points, since it is positive only in
            // front.
            Transform camTransform = Camera.main.transform;
            Vector2 viewPos = Camera.main.WorldToViewportPoint(worldPos);
            Vector3 dir = (worldPos - camTransform.position).normalized;
            float dot = Vector3.Dot(camTransform.forward, dir);    //判断物体是否在相机前面  
            if (dot > 0 && viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1)
                return true;
            else
                return false;
        }
        /// <summary> 
        /// 创建一个按钮
        /// </summary>
        public static GameObject CreateButton(GameObject _oriButton, Transform _parent = null)
        {
            // With no parent given, the clone goes under the template's own parent, beside the
            // template.
            if (_parent == null)
            {
                _parent = _oriButton.transform.parent;
            }
            return CreateButton(_oriButton, _parent, Vector3.zero, Quaternion.identity, Vector3.one);
        }

        /// <summary>
        /// 创建一个按钮
        /// </summary>
        public static GameObject CreateButton(GameObject _oriButton, Transform _parent, Vector3 _localPos, Quaternion _localRot, Vector3 _localScale)
        {
            // The clone is reparented before its local transform is set, so the given position,
            // rotation and scale are relative to the new parent; with a null parent they act as
            // world values.
            GameObject b = GameObject.Instantiate(_oriButton);
            if (_parent != null)
            {
                b.transform.SetParent(_parent);
            }

            b.transform.localRotation = _localRot;
            b.transform.localPosition = _localPos;
            b.transform.localScale = _localScale;
            return b;
        }



        /// <summary>
        /// 主要用于 侧边框的后续自定义功能
        /// </summary>
        /// <param name="_caseInfoObj">配置文件</param>
        /// <param name="_oriButton"> 预制按钮</param>
        /// <param name="_action">点击事件</param>
        /// <returns></returns>
        public static List<GameObject> CreateButtonList<T>(IButtonInfoList<T> _caseInfoObj, GameObject _oriButton, Action<string> _action) where T : IButtonInfo
        {
            return CreateButtonList<T>(_caseInfoObj.GetInfoList(), _oriButton, _action);
        }


        public static List<GameObject> CreateButtonList<T>(List<T> _infoList, GameObject _oriButton, Action<string> _action) where T : IButtonInfo
        {
            List<GameObject> buttons = new List<GameObject>();
            Transform parent = _oriButton.transform.parent;
            // One clone is made per entry, all under the template's parent, and an empty list
            // returns an empty list. Only the clones are activated; the template is left as it
            // was.
            for (int i = 0; i < _infoList.Count; i++)
            {
                GameObject button = CreateButton(_oriButton, parent);
                Button btn = button.GetComponent<Button>();
                // The id is copied into a local inside the loop so each click listener captures
                // its own entry's id rather than the shared loop index.
                string _caseID = _infoList[i].GetID();
                button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    _action.Invoke(_caseID);
                });
                button.GetComponentInChildren<Text>().text = _infoList[i].GetName();
                btn.interactable = _infoList[i].GetEnable();

                buttons.Add(button);
                button.SetActive(true);
            }

            return buttons;
        }

        private static List<RaycastResult> uiRaycastResultCache = new List<RaycastResult>();


        /// <summary>
        /// 射线检测是否碰撞到ui
        /// </summary>
        /// <returns><c>true</c>, 如果射线检测到UI</returns>
        /// <param name="position">鼠标的屏幕坐标</param>
        public static bool CheckUIRayCast(Vector2 position)
        {
            // RaycastAll queries every raycaster registered with the EventSystem and fills the
            // static cache list, and any hit counts. Without a current EventSystem the answer is
            // false.
            uiEventSystem = EventSystem.current;

            if (uiEventSystem != null)
            {
                uiPointerEventData = new PointerEventData(uiEventSystem);
                uiPointerEventData.position = position;
                uiEventSystem.RaycastAll(uiPointerEventData, uiRaycastResultCache);

                if (uiRaycastResultCache.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }

        private static GraphicRaycaster _raycastInCanvas;
        private static PointerEventData eventData;
        private static EventSystem eventSystem;
        private static List<RaycastResult> list = new List<RaycastResult>();
        /// <summary>
        /// 检测所有范围内的UI是否接受ray
        /// </summary>
        /// <returns><c>true</c>, 在 U【I上】, <c>false</c> 否则 </returns>
        public static bool CheckUIRayCast()
        {
            // The EventSystem and a GraphicRaycaster found in the scene are cached on first use,
            // so later calls test only that one raycaster. Without an ITouchEvent in
            // SimpleContext, the position stays at the default (0, 0).
            if (eventSystem == null) eventSystem = EventSystem.current;
            if (_raycastInCanvas == null) _raycastInCanvas = GameObject.FindObjectOfType<GraphicRaycaster>();
            if (_raycastInCanvas == null) return false;

            eventData = new PointerEventData(eventSystem);
            var touchEvent = SimpleContext.Get<ITouchEvent>();
            if (touchEvent != null)
            {
                Vector2 inputPos = touchEvent.TouchPosition;
                eventData.pressPosition = inputPos;
                eventData.position = inputPos;
            }

            list = new List<RaycastResult>();
            _raycastInCanvas.Raycast(eventData, list);
            if (list.Count > 0)
            {
                return true;
            }
            return false;
        }

        public static GameObject GetCurrentSelectUI()
        {
            GameObject gameObject = null;
            // Every GraphicRaycaster in the scene is tested at the mouse position, all appending
            // into one list; null is returned when none hit.
            GraphicRaycaster[] raycaster = GameObject.FindObjectsOfType<GraphicRaycaster>();

            //鼠标的屏幕坐标
            Vector2 position = UnityEngine.Input.mousePosition;

            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.pressPosition = position;
            eventData.position = position;

            List<RaycastResult> list = new List<RaycastResult>();
            //遍历UI摄像机列表
            foreach (GraphicRaycaster gr in raycaster)
            {
                gr.Raycast(eventData, list);
                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Each raycaster's hits come topmost first, so the first entry is kept:
                        // the topmost element of the first raycaster that hit.
                        gameObject = list[i].gameObject;
                        break;
                    }
                }
            }
            return gameObject;
        }
    }
}
