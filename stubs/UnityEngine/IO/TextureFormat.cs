// Stand-in for UnityEngine.TextureFormat (Unity engine): plain enum; every Texture2D keeps RGBA32 pixels whatever the format.
namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }
}
