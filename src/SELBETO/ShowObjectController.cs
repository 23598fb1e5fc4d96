/*
 * Handles pointer input for one displayed part. Awake chooses the view by collider: an object with
 * a MeshCollider gets ShowObjectView plus an ObjectTriggerEvent, otherwise it gets a
 * ParentObjectView and no event source. OnEnable and OnDisable attach and detach this controller's
 * handlers on that source. A left press and release with almost no movement and no drag selects
 * the part through ShowObjectManager. For drag-enabled parts, a press locks the camera, a drag
 * moves the part while keeping the grab offset, and the release unlocks the camera and reports the
 * move.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELBETO
{
    /// <summary>
    /// 可显示物体控制类
    /// </summary>
    public class ShowObjectController : MonoBehaviour
    {
       
        private Transform trans;

        ITriggerEvent objectEvent;
        private IShowObjectView clickObject;
        private bool isMsDown;

        /// <summary>
        /// True between begin and end drag; a release while it is true never counts as a click.
        /// </summary>
        private bool isDrag;
        /// <summary>
        /// World positions of the part at press and release, handed to MoveObject.
        /// </summary>
        private Vector3 msDownPos;
        private Vector3 msUpPos;
        /// <summary>
        /// Screen positions of the pointer at press and release, in pixels, used only for the click
        /// test.
        /// </summary>
        private Vector2 msDPos;
        private Vector2 msUPos;
        /// <summary>
        /// Screen position of the part at drag start; its z, the depth from the camera, keeps the
        /// part at the same distance while dragged.
        /// </summary>
        Vector3 screenSpace;
        /// <summary>
        /// World offset from the point under the cursor to the part at drag start, so the part does
        /// not jump to the cursor.
        /// </summary>
        Vector3 offset;
        /// <summary>
        /// Runs when the loader adds this component, before OnInit. Only this object's own
        /// MeshCollider is checked. Without one, objectEvent stays null and the enable, disable and
        /// destroy handlers do nothing.
        /// </summary>
        protected void Awake()
        {
            trans = transform;
            if (gameObject.GetComponent<MeshCollider>() == null)
            {
                gameObject.AddComponent<ParentObjectView>();
            }
            else
            {
                gameObject.AddComponent<ShowObjectView>();
            }

            if (gameObject.GetComponent<MeshCollider>() != null)
            {
                objectEvent= gameObject.AddComponent<ObjectTriggerEvent>();
            }

           
        }

        /// <summary>
        /// 初始化展示对象数据
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="_name"></param>
        public void OnInit(string _id,string _name)
        {
            // Depends on Awake having added a view; GetComponent returns the first component
            // implementing the interface.
            clickObject = GetComponent<IShowObjectView>();
            clickObject.ID = _id;
            clickObject.Name = _name;
          

        }

        public void OnInit(ModelData _md)
        {
            clickObject = GetComponent<IShowObjectView>();
            clickObject.ID = _md.ID;
            clickObject.Index = _md.Index;
            clickObject.Name = _md.Name;
        }

        /// <summary>
        /// 设置物体的层级
        /// </summary>
        public void SetLevel()
        {
            // Level is the parent's level plus one, e.g. a parent at level 2 gives 3. With no
            // parent, or a parent without a view, Level keeps its current value.
            if (transform.parent==null)
            {
                return;
            }

            if (transform.parent.GetComponent<IShowObjectView>() == null)
            {
                return;
            }
            clickObject.Level = transform.parent.GetComponent<IShowObjectView>().Level + 1;
            
        }


        /// <summary>
        /// 设置物体的层级
        /// </summary>
        /// <param name="_parent"></param>
        public void SetLevel(ShowObjectController _parent)
        {
            if (_parent == null)
            {
                return;
            }
            
            // Uses the parent's cached clickObject, so the parent must already have had OnInit.
            if (_parent.clickObject == null)
            {
                return;
            }
            clickObject.Level =_parent.clickObject.Level + 1;
        }


        void OnEnable()
        {
            if (objectEvent==null)
            {
                return;
            }
            // Handlers are added on every enable and removed on every disable, so toggling the
            // object active does not stack duplicates.
            objectEvent.OnClick += Click;
            objectEvent.OnClickDown += ClickDown;
            objectEvent.OnClickUp += ClickUp;
            objectEvent.OnOver += OnOver;
            objectEvent.OnExit += OnExit;
            objectEvent.OnDragHandle += OnDrag;
            objectEvent.OnBeginDragHandle += OnBeginDrag;
            objectEvent.OnEndDragHandle += OnEndDrag;
        }
        void OnDisable()
        {

            if (objectEvent == null)
            {
                return;
            }

            objectEvent.OnClick -= Click;
            objectEvent.OnClickDown -= ClickDown;
            objectEvent.OnClickUp -= ClickUp;
            objectEvent.OnOver -= OnOver;
            objectEvent.OnExit -= OnExit;
            objectEvent.OnDragHandle -= OnDrag;
            objectEvent.OnBeginDragHandle -= OnBeginDrag;
            objectEvent.OnEndDragHandle -= OnEndDrag;
        }

        void OnDestroy()
        {
            if (objectEvent == null)
            {
                return;
            }

            // Unity runs OnDisable before OnDestroy on an active object, so these handlers are
            // normally gone already; removing an absent handler with -= has no effect.
            objectEvent.OnClick -= Click;
            objectEvent.OnClickDown -= ClickDown;
            objectEvent.OnClickUp -= ClickUp;
            objectEvent.OnOver -= OnOver;
            objectEvent.OnExit -= OnExit;
        }

        private void Click(object _eventData = null)
        {
            
        }

        private void ClickDown(object eventData = null)
        {
           

            // The handlers expect a PointerEventData, and only the left button is acted on.
            PointerEventData pt = eventData as PointerEventData;
          
            if (pt.button == PointerEventData.InputButton.Left)
            {
                // The press position is recorded before the drag check, so click selection still
                // works on parts that cannot be dragged.
                msDPos = pt.position;
                if (!clickObject.IsDragEnable)
                {
                    return;
                }
                isMsDown = true;
                ManagerCenter.Dispatch(1, "CAM_LOCK");
                msDownPos = trans.position;
            }
          

        }

        private void ClickUp(object eventData = null)
        {
            PointerEventData pt = eventData as PointerEventData;
           
            if (pt.button == PointerEventData.InputButton.Left)
            {
                msUPos = pt.position;
                // The 0.1 pixel threshold means essentially no movement, e.g. press and release
                // both at (100,200) select. A drag sets isDrag, so even ending at the start point
                // does not select.
                if (Vector2.Distance(msUPos,msDPos)<0.1f&&!isDrag)
                {
                    ShowObjectManager.Instance.SelectObject(clickObject.SceneObject.ObjectID);
                   
                }
               
                if (!clickObject.IsDragEnable)
                {
                    return;
                }
                isMsDown = false;
                ManagerCenter.Dispatch(1, "CAM_UNLOCK");
                msUpPos = trans.position;
                // Reports the part's world position at press and release, even when the pointer
                // never dragged it.
                ShowObjectManager.Instance.MoveObject(trans, msDownPos, msUpPos);


            }
           


        }

        private void OnOver(object eventData = null)
        {
           
        }

        private void OnExit(object eventData = null)
        {
           
        }


        public void Move(Vector3 _data)
        {
            trans.position = _data*1f;
           
        }


        public void OnDrag(object eventData)
        {
            if (clickObject == null)
            {
                return;
            }
            if (!clickObject.IsDragEnable)
            {
                return;
            }
            PointerEventData pt = eventData as PointerEventData;
            if (pt.button== PointerEventData.InputButton.Left)
            {
                // Reusing the depth from drag start makes ScreenToWorldPoint return the cursor
                // point at the part's original distance; adding the offset keeps the grab point.
                Vector3 cursorScreenPosition = new Vector3(pt.position.x, pt.position.y, screenSpace.z);
                Vector3 cursorWorldPosition = CameraManage.Instance.CurrentCamera.ScreenToWorldPoint(cursorScreenPosition) + offset;
                Move(cursorWorldPosition);
            }

        }

        public void OnBeginDrag(object eventData)
        {
            if (clickObject == null)
            {
                return;
            }
            if (!clickObject.IsDragEnable)
            {
                return;
            }

            isDrag = true;
            PointerEventData pt = eventData as PointerEventData;
            // Example: part at (0,0,5) with the cursor mapping to (0.2,0,5) gives offset
            // (-0.2,0,0); when the cursor later maps to (1.2,0,5), OnDrag moves the part to
            // (1,0,5).
            screenSpace = CameraManage.Instance.WorldToScreenPoint(trans.position);
            offset = trans.position - CameraManage.Instance.ScreenToWorldPoint(new Vector3(pt.position.x, pt.position.y, screenSpace.z));
            
        }
        public void OnEndDrag(object eventData)
        {
            // Cleared whatever IsDragEnable is, while OnBeginDrag sets it only for drag-enabled
            // parts.
            isDrag = false;

        }
    }
}
