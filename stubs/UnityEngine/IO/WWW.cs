// Stand-in for UnityEngine.WWW (Unity engine): working replacement; reads plain paths and file:// URLs from disk and http(s):// through HttpClient on a background task.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly string address;
        private readonly Task task;
        private byte[] data;
        private string failure;
        private volatile bool finished;

        public WWW(string url)
        {
            address = url;
            task = Task.Run(() => Fetch(url));
        }

        // Checking waits for the background work, so a coroutine sees the request done at its first check and every
        // run takes the same number of frames.
        public bool isDone
        {
            get
            {
                Wait();
                return finished;
            }
        }

        public float progress
        {
            get { return finished ? 1f : 0f; }
        }

        // null on success; "Couldn't open file <path>", "404 Not Found", ... otherwise.
        public string error
        {
            get
            {
                Wait();
                return failure;
            }
        }

        public byte[] bytes
        {
            get
            {
                Wait();
                return data ?? new byte[0];
            }
        }

        // UTF-8 text without a byte-order mark.
        public string text
        {
            get { return DecodeText(bytes); }
        }

        // A new texture decoded from the data each time it is read (as Unity does); stays 2x2 blank when the data is no image.
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                Texture2D tex = new Texture2D(2, 2);
                if (b.Length > 0) tex.LoadImage(b);
                return tex;
            }
        }

        public AudioClip GetAudioClip()
        {
            string clipName = Path.GetFileNameWithoutExtension(LocalPath(address) ?? address) ?? "";
            return AudioClip.FromBytes(clipName, bytes);
        }

        public void Dispose()
        {
        }

        private void Wait()
        {
            if (finished) return;
            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
            }
        }

        private void Fetch(string url)
        {
            try
            {
                string local = LocalPath(url);
                if (local != null)
                {
                    if (File.Exists(local)) data = File.ReadAllBytes(local);
                    else failure = "Couldn't open file " + local;
                }
                else
                {
                    FetchHttp(url);
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            finished = true;
        }

        private void FetchHttp(string url)
        {
            try
            {
                using (HttpResponseMessage response = http.GetAsync(url).GetAwaiter().GetResult())
                {
                    byte[] body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode) data = body;
                    else failure = (int)response.StatusCode + " " + (response.ReasonPhrase ?? response.StatusCode.ToString());
                }
            }
            catch (HttpRequestException)
            {
                failure = "Cannot connect to destination host";
            }
            catch (TaskCanceledException)
            {
                failure = "Request timeout";
            }
        }

        // A path on disk for a plain path or file:// URL; null for http(s):// and other schemes.
        private static string LocalPath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return null;
            if (!url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return url;
            string p = url.Substring(5).Replace('\\', '/').TrimStart('/');
            // "C:/..." stays a drive path; anything else is absolute from "/".
            bool drive = p.Length >= 2 && char.IsLetter(p[0]) && p[1] == ':';
            p = drive ? p : "/" + p;
            if (!File.Exists(p) && p.Contains('%')) p = Uri.UnescapeDataString(p);
            return p;
        }

        internal static string DecodeText(byte[] b)
        {
            if (b == null || b.Length == 0) return "";
            int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, start, b.Length - start);
        }
    }
}
