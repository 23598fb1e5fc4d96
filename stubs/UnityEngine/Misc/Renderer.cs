// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and LineRenderer (Unity engine): plain; materials and settings are kept, nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// A renderer starts with one default material, as an imported mesh does. As in Unity, material/materials
    /// give this renderer its own copies of shared materials on first read; sharedMaterial(s) give the shared ones.
    /// </summary>
    public class Renderer : Component
    {
        // The array is never changed in place (a clone made by Instantiate may share it).
        private Material[] mats;

        public bool enabled = true;

        private Material[] Mats
        {
            get
            {
                if (mats == null) mats = new Material[] { new Material(Shader.Find("Standard")) };
                return mats;
            }
        }

        private Material Own(int i)
        {
            Material m = mats[i];
            if (m != null && m.owner != this)
            {
                m = new Material(m);
                m.owner = this;
                mats = (Material[])mats.Clone();
                mats[i] = m;
            }
            return m;
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Mats.Clone(); }
            set { mats = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material sharedMaterial
        {
            get { return Mats.Length > 0 ? mats[0] : null; }
            set
            {
                Material[] copy = Mats.Length == 0 ? new Material[1] : (Material[])mats.Clone();
                copy[0] = value;
                mats = copy;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < Mats.Length; i++) Own(i);
                return (Material[])mats.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get { return Mats.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        /// <summary>Box around the transform's position, sized by its world scale.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, WorldScale(transform)); } }

        /// <summary>Product of the local scales up the parent chain.</summary>
        internal static Vector3 WorldScale(Transform t)
        {
            Vector3 s = Vector3.one;
            for (Transform p = t; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
            return s;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value < 0 ? 0 : value); }
        }

        // Changes go to a fresh array (a clone made by Instantiate may share the old one).
        public Vector3 GetPosition(int index) { return points[index]; }

        public void SetPositions(Vector3[] positions)
        {
            points = (Vector3[])points.Clone();
            int n = System.Math.Min(positions.Length, points.Length);
            for (int i = 0; i < n; i++) points[i] = positions[i];
        }
    }
}
