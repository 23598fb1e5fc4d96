// Stand-in for UnityEngine.LayerMask (Unity engine): plain stand-in: the type of serialized fields; nothing reads the mask.
namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;
    }
}
