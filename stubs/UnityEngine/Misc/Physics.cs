// Stand-in for UnityEngine.Physics (Unity engine): plain; there is no physics world, so a ray (and the mouse messages) hits only what the host reports under the pointer.
namespace UnityEngine
{
    public static class Physics
    {
        private static Collider pointerCollider;
        private static Vector3 pointerPoint;
        private static Vector3 pointerNormal;

        /// <summary>
        /// The host reports the collider under the pointer, with the point and normal of the hit (null: nothing).
        /// Rays (Raycast with a Ray) hit it while it is enabled, its object active and not scaled to 0; nothing else is ever hit.
        /// </summary>
        public static void SetPointerHit(Collider collider, Vector3 point, Vector3 normal)
        {
            pointerCollider = collider;
            pointerPoint = point;
            pointerNormal = normal;
        }

        // The collider under the pointer while it can be hit (the host's mouse messages go to it).
        internal static Collider PointerCollider
        {
            get
            {
                if (pointerCollider == null || !pointerCollider.enabled || !pointerCollider.gameObject.activeInHierarchy) return null;
                Vector3 scale = Renderer.WorldScale(pointerCollider.transform);
                return scale.x == 0f || scale.y == 0f || scale.z == 0f ? null : pointerCollider;
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            if (PointerCollider == null)
            {
                hitInfo = default(RaycastHit);
                return false;
            }
            hitInfo = new RaycastHit(pointerCollider, pointerPoint, pointerNormal, Vector3.Distance(ray.origin, pointerPoint));
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            if (Raycast(ray, out hitInfo) && hitInfo.distance <= maxDistance) return true;
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray, out hitInfo, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }
}
