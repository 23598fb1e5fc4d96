// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity engine): plain; material properties are kept in dictionaries, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        /// <summary>A shader of that name (the same object for the same name).</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (name == null) return null;
            if (!known.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                known[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Shader shader;
        // The renderer that made this copy through Renderer.material(s); null for shared materials.
        internal Renderer owner;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Texture> kv in source.textures) textures[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, float> kv in source.floats) floats[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; colors.TryGetValue(name, out c); return c; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; textures.TryGetValue(name, out t); return t; }

        /// <summary>True for the colour and main texture every shader here has, and for any property set before.</summary>
        public bool HasProperty(string name)
        {
            return name == "_Color" || name == "_MainTex" || colors.ContainsKey(name) || textures.ContainsKey(name) || floats.ContainsKey(name);
        }
    }
}
