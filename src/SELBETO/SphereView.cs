/*
 * Mouse dragging in 3D. While not dragging, each frame raycasts from the cursor and records the
 * hit object's screen depth and the offset between the object and the cursor's world point at that
 * depth. While the button is held after OnMouseDown on this object's collider, it rebuilds the
 * world point at the same depth, adds the offset and dispatches SPHERE_MOVE with the result. The
 * hover target can be any collider under the cursor.
 */
using UnityEngine;

namespace SELBETO
{
    public class SphereView : ObjectViewBase
    {
        private Camera cam;
        private GameObject go;

        private Vector3 screenSpace;
        private Vector3 offset;

        private bool isDrage = false;
        private bool isMsDown=false;

        void Awake()
        {
        
        }

        void Start()
        {
            cam = Camera.main;
        }

        // Update is called once per frame
        void Update()
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);

            if(!isDrage)
            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                Debug.DrawLine(ray.origin, hit.point);

                    //获取点击物体，并获取点击物体位置
                    go = hit.collider.gameObject;
                    screenSpace = cam.WorldToScreenPoint(go.transform.position);
                    // The offset keeps the object from jumping to put its centre under the cursor
                    // when the drag starts.
                    offset = go.transform.position - cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
                }

            //当鼠标左键显示的时候
             if (isMsDown) 
            {
                //1.鼠标拖动过程
                //获取三维坐标
                Vector3 curScreenSapce = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
                //获取世界坐标
                Vector3 curPos = cam.ScreenToWorldPoint(curScreenSapce) + offset;

                Dispatch(SphereCommand.SPHERE_MOVE, curPos);

                isDrage = true;
            }
            else
            {
                //2.鼠标抬起
                isDrage = false;
            }
            }

        private void OnTriggerEnter(Collider other)
        {
            Debug.Log(other);
        }

        private void OnMouseDown()
        {
            isMsDown = true;
        }

        void OnMouseUp()
        {
            isMsDown = false;
        }
    }
}
