// Stand-in for UnityEngine.TextureFormat (Unity engine): plain enum; every Texture2D keeps RGBA32 pixels whatever the format.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
    }
}
