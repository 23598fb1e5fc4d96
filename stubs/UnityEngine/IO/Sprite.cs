// Stand-in for UnityEngine.Sprite (Unity engine): working replacement; a rectangle of a Texture2D.
namespace UnityEngine
{
    /// <summary>
    /// Keeps a texture and its rectangle; Create ignores the pivot argument, unlike Unity, which
    /// stores it as the sprite's pivot.
    /// </summary>
    public class Sprite : Object
    {
        private Texture2D tex;
        private Rect area;

        private Sprite()
        {
        }

        public Texture2D texture
        {
            get { return tex; }
        }

        public Rect rect
        {
            get { return area; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.tex = texture;
            s.area = rect;
            s.name = "";
            return s;
        }
    }
}
