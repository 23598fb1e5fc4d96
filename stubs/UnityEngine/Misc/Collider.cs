// Stand-in for UnityEngine.Collider and MeshCollider (Unity engine): plain; flags are kept, bounds follow the transform.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>Box around the transform's position, sized by its world scale.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, Renderer.WorldScale(transform)); } }
    }

    public class MeshCollider : Collider { }
}
