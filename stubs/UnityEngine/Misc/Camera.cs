// Stand-in for UnityEngine.Camera (Unity engine): working pinhole/orthographic projection from the transform; draws nothing.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Projection follows Unity: the camera looks along its transform's +Z, viewport (0,0) is bottom-left,
    /// (1,1) top-right, and the z of a viewport/screen point is the distance in world units along the view axis.
    /// </summary>
    public class Camera : Behaviour
    {
        private float? aspectOverride;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.192156866f, 0.301960796f, 0.474509805f, 0f);
        /// <summary>Normalised viewport rectangle on the screen.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// The first enabled camera on an active object that is tagged "MainCamera" or named "Main Camera"; null if none.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c == null || !c.enabled || c.gameObject == null || !c.gameObject.activeInHierarchy) continue;
                    if (c.gameObject.name == "Main Camera" || TagOf(c.gameObject) == "MainCamera") return c;
                }
                return null;
            }
        }

        // GameObject.tag is read by reflection: the object model keeps it only if the program uses tags.
        private static string TagOf(GameObject go)
        {
            PropertyInfo p = typeof(GameObject).GetProperty("tag", BindingFlags.Public | BindingFlags.Instance);
            if (p != null) return p.GetValue(go) as string;
            FieldInfo f = typeof(GameObject).GetField("tag", BindingFlags.Public | BindingFlags.Instance);
            return f != null ? f.GetValue(go) as string : null;
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        /// <summary>Width over height of the viewport unless set.</summary>
        public float aspect
        {
            get
            {
                if (aspectOverride.HasValue) return aspectOverride.Value;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { aspectOverride = value; }
        }

        // Half sizes of the view at distance 1 (perspective) or absolute (orthographic).
        private float HalfHeight(float distance)
        {
            if (orthographic) return orthographicSize;
            return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(local.z);
            float hw = hh * aspect;
            if (hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + 0.5f * local.x / hw, 0.5f + 0.5f * local.y / hh, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z);
            float hw = hh * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        /// <summary>Ray from the near plane through the screen point (z ignored).</summary>
        public Ray ScreenPointToRay(Vector3 pos) { return ViewportPointToRay(ScreenToViewportPoint(pos)); }

        public Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 start = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            if (orthographic) return new Ray(start, transform.rotation * Vector3.forward);
            return new Ray(start, start - transform.position);
        }
    }
}
