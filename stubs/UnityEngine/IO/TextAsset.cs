// Stand-in for UnityEngine.TextAsset (Unity engine): working replacement; the bytes of a shipped text or binary file.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(string assetName, byte[] bytes)
        {
            data = bytes ?? new byte[0];
            name = assetName;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        // UTF-8 text without a byte-order mark.
        public string text
        {
            get { return WWW.DecodeText(data); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
