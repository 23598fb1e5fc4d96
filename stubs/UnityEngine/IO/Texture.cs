// Stand-in for UnityEngine.Texture (Unity engine): working replacement (base of textures, keeps the size).
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int texWidth;
        protected int texHeight;

        public virtual int width
        {
            get { return texWidth; }
            set { texWidth = value; }
        }

        public virtual int height
        {
            get { return texHeight; }
            set { texHeight = value; }
        }
    }
}
