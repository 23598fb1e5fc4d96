/*
 * Clickable object that glows in HighColor while hovered and, on click, dispatches
 * CAM_MOVT_TO_TARGET with Target through ManagerCenter; Start also activates ROTATE_CAMERA. Awake
 * adds a Highlighter when none is attached, so the hover calls always have one.
 */
using UnityEngine;
using HighlightingSystem;

namespace SELBETO.CameraControl
{
    public class CubeClicker : ObjectMouseEvent
    {
        public Color HighColor;

        private Highlighter highLighter;

        public GameObject Target;

        private void Awake()
        {
            highLighter = gameObject.GetComponent<Highlighter>();
            if (highLighter == null)
            {
                highLighter = gameObject.AddComponent<Highlighter>();
            }
        }

        void Start()
        {
            CameraManage.Instance.ActiveCamera("ROTATE_CAMERA");
        }

        

        protected override void OnClickObject()
        {
            base.OnClickObject();

            ManagerCenter.Dispatch(1, "CAM_MOVT_TO_TARGET", Target);
        }

        protected override void OnEnterObject()
        {
            base.OnEnterObject();
            highLighter.ConstantOn(HighColor, 0f);
        }
        protected override void OnExitObject()
        {
            base.OnExitObject();
            highLighter.ConstantOff(0f);
        }
    }
}
