// Stand-in for UnityEngine.AudioClip (Unity engine): working data-only replacement; nothing is played. Length is read from WAV headers.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        // Seconds; 0 when the format is not WAV (the stand-in decodes no compressed audio).
        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        internal static AudioClip FromBytes(string clipName, byte[] data)
        {
            AudioClip clip = new AudioClip();
            clip.name = clipName ?? "";
            clip.ReadWavHeader(data);
            return clip;
        }

        // RIFF/WAVE: "fmt " gives channels, rate and bits; "data" gives the sample bytes.
        private void ReadWavHeader(byte[] d)
        {
            if (d == null || d.Length < 12 || Tag(d, 0) != "RIFF" || Tag(d, 8) != "WAVE") return;
            int pos = 12;
            int bits = 0;
            while (pos + 8 <= d.Length)
            {
                string id = Tag(d, pos);
                int size = BitConverter.ToInt32(d, pos + 4);
                if (size < 0) return;
                if (id == "fmt " && pos + 24 <= d.Length)
                {
                    channels = BitConverter.ToInt16(d, pos + 10);
                    frequency = BitConverter.ToInt32(d, pos + 12);
                    bits = BitConverter.ToInt16(d, pos + 22);
                }
                else if (id == "data")
                {
                    int bytesPerFrame = channels * bits / 8;
                    int available = Math.Min(size, d.Length - pos - 8);
                    if (bytesPerFrame > 0) samples = available / bytesPerFrame;
                    return;
                }
                pos += 8 + size + (size & 1);
            }
        }

        private static string Tag(byte[] d, int at)
        {
            return System.Text.Encoding.ASCII.GetString(d, at, 4);
        }
    }
}
