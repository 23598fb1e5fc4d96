/*
 * Builds and drives a clickable circular marker for one hot point. OnCreate loads a root prefab
 * and a button prefab from Resources and places them under Root using the hot point's position and
 * forward strings. It also wires hover and click scaling, reports the new button through the
 * creation callback and leaves the marker hidden. While shown, OnUpdate turns the button toward
 * the main camera and scales both pieces with camera distance. The subclasses differ only in the
 * Resources folder they load from and in the callbacks they pass.
 */
using System;
using UnityEngine;

namespace SELBETO.Anatomy
{
    public class AnatomyCircleMark : AnatomyMarkBase
    {

        /// <summary>
        /// Receives the button GameObject and the hot point Id once OnCreate has built it. Only
        /// subclass constructors assign it.
        /// </summary>
        protected System.Action<object, string> actionCreat;
        public System.Action<string> actionClick;

        protected float offset=1;
        /// <summary>
        /// Captured once in the constructor, so a camera tagged MainCamera must exist by then.
        /// Without one, Camera.main is null and reading its transform fails.
        /// </summary>
        protected Camera mainCam;
        protected Transform mainCamTrans;

        /// <summary>
        /// These paths must be set before OnCreate runs. Subclass constructors overwrite the values
        /// set here, because the base constructor runs first.
        /// </summary>
        protected string markRootPath;
        protected string markButtonPath;

        private  Transform markObject ;

        private  Transform markRootObject ;

        private ITriggerEvent _event;

        public AnatomyCircleMark(Transform root,HotPointInfo hotPointInfos):base(root,hotPointInfos)
        {
            Root = root;
            mainCam = Camera.main;
            mainCamTrans = mainCam.transform;
            State = false;

            markRootPath="Markpoint/0/CircleButtonRoot";
            markButtonPath="Markpoint/0/CircleButton";
        }
        public override void OnCreate()
        {
            GameObject _root = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(markRootPath));
            // An empty holder carries the button, so that LookAt in OnUpdate turns the holder
            // while the child keeps its own offset and scale.
            GameObject _markObject = new GameObject();

            GameObject _markChild = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(markButtonPath));
            _markChild.transform.parent = _markObject.transform;
            _markChild.transform.localEulerAngles = Vector3.zero;
            // The 0.006 local z puts the button slightly in front of the holder, on the side that
            // LookAt later points at the camera.
            _markChild.transform.localPosition = new Vector3(0, 0, 0.006f);
            _markChild.transform.localScale = Vector3.one * 1.3f;
            _markChild.name = hotPointInfos.Id;

            _markObject.transform.parent = Root;
            _root.transform.parent = Root;
            // Quaternion.identity leaves the direction unchanged, so the holder sits 0.03 units
            // out along Forward. For example, Position (1,2,3) with Forward (0,0,1) gives
            // (1,2,3.03).
            Vector3 markOffset = Quaternion.identity * Util.StringToVector3(hotPointInfos.Forward) *0.03f;
            _markObject.transform.localPosition = Util.StringToVector3(hotPointInfos.Position)+markOffset;
            _root.transform.forward = Util.StringToVector3(hotPointInfos.Forward); 
            _root.transform.localPosition = Util.StringToVector3(hotPointInfos.Position);
            _root.transform.localScale = new Vector3(1, 1, 25);
            markObject = _markObject.transform;
            markRootObject = _root.transform;


            _event = _markChild.AddComponent<ObjectTriggerEvent>();
            // Scale steps: 1.3 at rest, 1.5 while hovered and 1.6 while pressed. Release goes back
            // to 1.5 because the pointer is still over the button.
            _event.OnEnter = obj =>
             {
                 _markChild.transform.localScale = Vector3.one * 1.5f;
             };
            _event.OnClickDown = obj =>
            {
                _markChild.transform.localScale = Vector3.one * 1.6f;
             };
             _event.OnClickUp = obj =>
             {
                 _markChild.transform.localScale = Vector3.one * 1.5f;
                 if (actionClick != null)
                 {
                     actionClick(hotPointInfos.Id);
                 }
             };
            _event.OnExit = obj =>
            {
                _markChild.transform.localScale = Vector3.one * 1.3f;
             };
            if(actionCreat!=null)
            {
                actionCreat(_markChild,hotPointInfos.Id) ;
            }
            // The marker starts hidden, which also resets State to false, so a Show called before
            // OnCreate does not carry over.
            Hide();
        }
        public override void Dispose()
        {
            base.Dispose();
            if (markObject != null)
            {
                UnityEngine.Object.Destroy(markObject.gameObject);
            }
               
            if (markRootObject != null)
            {
                UnityEngine.Object.Destroy(markRootObject.gameObject);
            }
                
        }
        public override void OnUpdate()
        {
            if (!State)
                return;

            if (markObject == null || markRootObject == null)
                return;
            //面片
            markObject.LookAt(mainCam.transform);

            // Scale follows world distance to the camera. At 5 units, 0.4*5 gives 2. At 10 units,
            // 4 is clamped to 3.5. At 1 unit, 0.4 is raised to 0.5.
            float dis = 0.4f * Vector3.Distance(markObject.position, mainCamTrans.position);
            dis=Mathf.Clamp(dis,0.5f,3.5f);
            Vector3 localScale = new Vector3(dis, dis, dis);
            markObject.localScale = localScale;


            // Keeps the holder out along the root's forward axis by 0.03 times the scale, so at
            // scale 2 it sits 0.06 units from the root. At that scale the root becomes (2.4, 2.4,
            // 30).
            markObject.localPosition = markRootObject.localPosition+ markRootObject.localRotation*(Vector3.forward) * 0.03f * dis;
           markRootObject.localScale = new Vector3(dis*1.2f, dis*1.2f, dis * 15);
        }


        public override void Show()
        {
            State = true;
            if (markObject == null || markRootObject == null)
                return;
            markObject.gameObject.SetActive(true);
            markRootObject.gameObject.SetActive(true);

        }
        public override void Hide()
        {
            State = false;
          
            if (markObject == null || markRootObject == null)
                return;
            markObject.gameObject.SetActive(false);
            markRootObject.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads from Markpoint/0. The two-argument constructor leaves both callbacks null, so nothing
    /// is reported unless actionClick is set later.
    /// </summary>
    public class AnatomyCircleMarkButton0 : AnatomyCircleMark
    {

        public AnatomyCircleMarkButton0(Transform root,HotPointInfo hotPointInfos):base(root,hotPointInfos)
        {
            Root = root;
            actionCreat = null;
            actionClick = null;

            markRootPath="Markpoint/0/CircleButtonRoot";
            markButtonPath="Markpoint/0/CircleButton";
        }
        public AnatomyCircleMarkButton0(Transform root,HotPointInfo hotPointInfos,  Action<object, string> action, Action<string> clickEvent):base(root,hotPointInfos)
        {
            actionCreat = action;
            actionClick = clickEvent;
            markRootPath="Markpoint/0/CircleButtonRoot";
            markButtonPath="Markpoint/0/CircleButton";
        }
    }
    /// <summary>
    /// Loads its prefabs from Markpoint/1.
    /// </summary>
    public class AnatomyCircleMarkButton1 : AnatomyCircleMark
    {

        public AnatomyCircleMarkButton1(Transform root,HotPointInfo hotPointInfos):base(root,hotPointInfos)
        {
            Root = root;
            actionCreat = null;
            actionClick = null;

            markRootPath="Markpoint/1/CircleButtonRoot";
            markButtonPath="Markpoint/1/CircleButton";
        }
        public AnatomyCircleMarkButton1(Transform root,HotPointInfo hotPointInfos,  Action<object, string> action, Action<string> clickEvent):base(root,hotPointInfos)
        {
            actionCreat = action;
            actionClick = clickEvent;
                        markRootPath="Markpoint/1/CircleButtonRoot";
            markButtonPath="Markpoint/1/CircleButton";
        }
    }
     /// <summary>
     /// Loads its prefabs from Markpoint/2.
     /// </summary>
     public class AnatomyCircleMarkButton2 : AnatomyCircleMark
    {

        public AnatomyCircleMarkButton2(Transform root,HotPointInfo hotPointInfos):base(root,hotPointInfos)
        {
            Root = root;
            actionCreat = null;
            actionClick = null;

            markRootPath="Markpoint/2/CircleButtonRoot";
            markButtonPath="Markpoint/2/CircleButton";
        }
        public AnatomyCircleMarkButton2(Transform root,HotPointInfo hotPointInfos,  Action<object, string> action, Action<string> clickEvent):base(root,hotPointInfos)
        {
            actionCreat = action;
            actionClick = clickEvent;
             markRootPath="Markpoint/2/CircleButtonRoot";
            markButtonPath="Markpoint/2/CircleButton";
        }
    }


    /// <summary>
    /// Loads from Markpoint/3 and offers only the constructor that takes callbacks.
    /// </summary>
    public class AnatomyCircleMarkButton3 : AnatomyCircleMark
    {
        public AnatomyCircleMarkButton3(Transform root,HotPointInfo hotPointInfos,  Action<object, string> action, Action<string> clickEvent):base(root,hotPointInfos)
        {
            Root = root;
            actionCreat = action;
            actionClick = clickEvent;

            markRootPath="Markpoint/3/CircleButtonRoot";
            markButtonPath="Markpoint/3/CircleButton";
        }
    }
}
