/*
 * Lets a UI element be dragged. On drag start, on each drag move and on drag end, it turns the
 * pointer into a world point on its own RectTransform and moves the element there, clamped into a
 * fixed box when _isCheckZone is set. It then sends SPHERE_MOVE with that point through
 * SceneObjctManager.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace SELBETO
{
    public class DragCheck : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {

        // Start is called before the first frame update
        public bool _isCheckZone;
        void Start()
        {
        
        }

        // Update is called once per frame
        void Update()
        {
        
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            SetDraggedPosition(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            SetDraggedPosition(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            SetDraggedPosition(eventData);
        }

        private void SetDraggedPosition(PointerEventData eventData)
        {
            RectTransform myformRect = this.gameObject.GetComponent<RectTransform>();
            Vector3 globalMousePos;
            // The conversion fails when the pointer ray misses the rectangle's plane, and then
            // neither the move nor the message happens.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(myformRect, eventData.position, eventData.pressEventCamera, out globalMousePos))
            {
                float x = globalMousePos.x;
                float y = globalMousePos.y;

                myformRect.position = _isCheckZone? CheckPos(x, y) : new Vector2(x,y);
               // The message carries the raw pointer x and y with z set to 0, even when the
               // element itself was clamped.
               SceneObjctManager.Instance.Excute(SphereCommand.SPHERE_MOVE, new Vector3(x, y, 0));
            }
        }

        /// <summary>
        /// Clamps x into 120..600 and y into 320..920, so (50, 1000) becomes (120, 920).
        /// </summary>
        private Vector2 CheckPos(float x,float y)
        {
            if (x < 120)
            {
                x = 120;
            }
            else if (x > 600)
            {
                x = 600;
            }

            if (y > 920)
            {
                y = 920;
            }
            else if (y < 320)
            {
                y = 320;
            }

            return new Vector2(x, y);
        }
    }
}
