// Stand-in for UnityEngine.RectTransformUtility (Unity engine): working screen-to-rectangle formulas (ray from the camera, or straight into the screen without one, onto the rectangle's plane).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Where the screen point's ray meets the rectangle's plane, in world space. Without a
        /// camera (overlay canvas) the ray starts at the screen point and runs along +z. False when
        /// the ray is parallel to the plane or the plane is behind it.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin;
            Vector3 direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
                direction = new Vector3(0f, 0f, 1f);
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
                origin = ray.origin;
                direction = ray.direction;
            }

            Vector3 normal = Rotate(rect.rotation, new Vector3(0f, 0f, -1f));
            Vector3 p = rect.position;
            float denom = Dot(direction, normal);
            if (denom > -1e-6f && denom < 1e-6f) return false;
            float t = Dot(p - origin, normal) / denom;
            if (t <= 0f) return false;
            worldPoint = origin + direction * t;
            return true;
        }

        /// <summary>The same point in the rectangle's local space (x, y), relative to its pivot.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = WorldToLocal(rect, world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        // Undoes each transform from the root down: position, then rotation, then scale.
        private static Vector3 WorldToLocal(Transform t, Vector3 world)
        {
            if (t.parent != null) world = WorldToLocal(t.parent, world);
            Quaternion r = t.localRotation;
            Vector3 v = Rotate(new Quaternion(-r.x, -r.y, -r.z, r.w), world - t.localPosition);
            Vector3 s = t.localScale;
            return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
        }

        private static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        // v rotated by the unit quaternion q: v + 2w(u x v) + 2 u x (u x v), u = (x, y, z).
        private static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float cx = q.y * v.z - q.z * v.y;
            float cy = q.z * v.x - q.x * v.z;
            float cz = q.x * v.y - q.y * v.x;
            float ccx = q.y * cz - q.z * cy;
            float ccy = q.z * cx - q.x * cz;
            float ccz = q.x * cy - q.y * cx;
            return new Vector3(v.x + 2f * (q.w * cx + ccx), v.y + 2f * (q.w * cy + ccy), v.z + 2f * (q.w * cz + ccz));
        }
    }
}
