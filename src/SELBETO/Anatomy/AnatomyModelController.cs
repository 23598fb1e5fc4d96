/*
 * Lets one anatomy mesh be dragged with the left mouse button while its distance from the camera
 * stays fixed. Awake adds an ObjectTriggerEvent when the object has a MeshCollider, and the
 * enable, disable and destroy hooks attach or detach the three drag handlers on it. OnBeginDrag
 * records the grab offset and the start position, and OnDrag then moves the object on each drag
 * event. OnEndDrag reports any non-zero move to the shared AnatomyOperation, whose EnableDrag flag
 * gates all three handlers.
 */
namespace SELBETO.Anatomy
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    /// <summary>
    /// 解剖学模型单体脚本管理
    /// 执行移出、移进、旋转操作
    /// </summary>
    public class AnatomyModelController : MonoBehaviour
    {
        /// <summary>
        /// Shared operation object; it must be assigned before any drag event arrives, because
        /// every handler reads EnableDrag from it first.
        /// </summary>
        private AnatomyOperation mAnatomyOperation;

        public AnatomyOperation AnatomyOperation
        {
            get { return mAnatomyOperation; }
            set { mAnatomyOperation = value; }
        }

        protected Transform trans;

        protected ITriggerEvent objectEvent;

        protected bool isDrag;

        protected Vector2 msDPos;

        protected Vector2 msUPos;

        protected virtual void Awake()
        {
            trans = transform;
            if (gameObject.GetComponent<MeshCollider>() != null)
            {
                objectEvent = gameObject.AddComponent<ObjectTriggerEvent>();
            }

        }
        protected void OnEnable()
        {
            objectEvent.OnDragHandle += OnDrag;
            objectEvent.OnBeginDragHandle += OnBeginDrag;
            objectEvent.OnEndDragHandle += OnEndDrag;
        }

        protected void OnDisable()
        {
            objectEvent.OnDragHandle -= OnDrag;
            objectEvent.OnBeginDragHandle -= OnBeginDrag;
            objectEvent.OnEndDragHandle -= OnEndDrag;
        }


        /// <summary>
        /// Detaching again here matches OnDisable; removing a handler that is not attached does
        /// nothing for C# events.
        /// </summary>
        protected void OnDestroy()
        {
            objectEvent.OnDragHandle -= OnDrag;
            objectEvent.OnBeginDragHandle -= OnBeginDrag;
            objectEvent.OnEndDragHandle -= OnEndDrag;

        }

        public void Move(Vector3 _data)
        {
            trans.position = _data * 1f;
        }

        /// <summary>
        /// 用于实现拉动移动的功能
        /// </summary>
        private Vector3 screenSpace;
        private Vector3 offset;

        /// <summary>
        /// 记录单个模型异动的前后坐标
        /// </summary>
        private Vector3 startPosition;
        private Vector3 endPosition;

        public void OnDrag(object eventData)
        {
            if (!mAnatomyOperation.EnableDrag) return;

            PointerEventData pData = eventData as PointerEventData;

            if (pData.button == PointerEventData.InputButton.Left)
            {

                // Uses the depth recorded at drag start, so the pointer maps onto a plane at the
                // object's original camera distance. For example, an object at world (0,0,5)
                // grabbed where the pointer maps to (0.2,0,5) gives offset (-0.2,0,0), and a later
                // pointer point of (1,0,5) puts the object at (0.8,0,5).
                Vector3 screenPos = new Vector3(pData.position.x, pData.position.y, screenSpace.z);

                Vector3 newPosition = CameraManage.Instance.CurrentCamera.ScreenToWorldPoint(screenPos) + offset;

                Move(newPosition);
            }
        }
        public void OnBeginDrag(object eventData)
        {
            if (!mAnatomyOperation.EnableDrag) return;

            isDrag = true;

            PointerEventData pData = eventData as PointerEventData;

            screenSpace = CameraManage.Instance.WorldToScreenPoint(trans.position);

            // The offset runs from the world point under the pointer to the object's position, so
            // the object keeps its grab point instead of jumping to centre on the pointer.
            offset = trans.position - CameraManage.Instance.ScreenToWorldPoint(new Vector3(pData.position.x, pData.position.y, screenSpace.z));
            startPosition = trans.position;
        }
        public void OnEndDrag(object eventData)
        {
            if (!mAnatomyOperation.EnableDrag) return;

            isDrag = false;
            endPosition = trans.position;
            // Only a real move is reported, so a click with no motion never calls MoveObject with
            // equal start and end positions.
            if (Vector3.Distance(startPosition, endPosition) > 0)
            {
                mAnatomyOperation.MoveObject(trans, startPosition, endPosition);
            }
        }
    }

}
