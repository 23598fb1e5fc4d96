// Stand-in for UnityEngine.Canvas, RenderMode, CanvasGroup, UnityEngine.UI.CanvasScaler and GraphicRaycaster (Unity engine): plain settings; the raycaster reports UI only while the host says the pointer is over it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }

        /// <summary>Nothing is drawn, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        /// <summary>Opacity 0..1 of the group (kept; used by fades).</summary>
        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp(value, 0f, 1f); }
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        private float m_ScaleFactor = 1f;
        private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>
        /// No camera for an overlay canvas (or a camera canvas without a camera); otherwise the
        /// canvas camera, or Camera.main when the canvas has none.
        /// </summary>
        public override Camera eventCamera
        {
            get
            {
                Canvas canvas = GetComponent<Canvas>();
                if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                if (canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera == null) return null;
                return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            }
        }

        /// <summary>
        /// Nothing is drawn, so nothing can be hit by position: while the host says the pointer is
        /// over UI (EventSystem.PointerOverUI) one hit on this canvas is added, otherwise none.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (!EventSystem.PointerOverUI) return;
            RaycastResult hit = new RaycastResult();
            hit.gameObject = gameObject;
            hit.module = this;
            resultAppendList.Add(hit);
        }
    }
}
