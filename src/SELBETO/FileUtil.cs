using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 文件工具：读写、创建、删除文件与文件夹
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// Creates an empty file (and its folder) when it does not exist yet.
        /// </summary>
        public static void CreateFile(string _path)
        {
            if (File.Exists(_path))
            {
                return;
            }
            CreateParentFolder(_path);
            File.WriteAllBytes(_path, new byte[0]);
        }

        public static void CreateFolder(string _path)
        {
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }
        }

        /// <summary>
        /// A missing file is not an error.
        /// </summary>
        public static void DeleteFile(string _path)
        {
            if (!string.IsNullOrEmpty(_path) && File.Exists(_path))
            {
                File.Delete(_path);
            }
        }

        /// <summary>
        /// Reads a text file; a gzip-compressed file is unpacked first. Null when the file is missing.
        /// </summary>
        public static string ReadFile(string _path)
        {
            byte[] _bytes = ReadFileWithByte(_path);
            if (_bytes == null)
            {
                return null;
            }
            if (_bytes.Length > 2 && _bytes[0] == 0x1f && _bytes[1] == 0x8b)
            {
                using (GZipStream _zip = new GZipStream(new MemoryStream(_bytes), CompressionMode.Decompress))
                using (MemoryStream _out = new MemoryStream())
                {
                    _zip.CopyTo(_out);
                    _bytes = _out.ToArray();
                }
            }
            return Decode(_bytes);
        }

        /// <summary>
        /// Reads _relativePath under _rootPath, e.g. ReadFile(streamingAssets, "view.json").
        /// </summary>
        public static string ReadFile(string _rootPath, string _relativePath)
        {
            return ReadFile(Combine(_rootPath, _relativePath));
        }

        /// <summary>
        /// Reads a plain text file as it is. Null when the file is missing.
        /// </summary>
        public static string ReadFileNoCompress(string _path)
        {
            byte[] _bytes = ReadFileWithByte(_path);
            return _bytes == null ? null : Decode(_bytes);
        }

        public static byte[] ReadFileWithByte(string _path)
        {
            if (string.IsNullOrEmpty(_path) || !File.Exists(_path))
            {
                Debug.LogWarning("文件不存在：" + _path);
                return null;
            }
            return File.ReadAllBytes(_path);
        }

        public static void Write(string _path, string _content)
        {
            CreateParentFolder(_path);
            File.WriteAllText(_path, _content ?? string.Empty, new UTF8Encoding(false));
        }

        public static void WriteBytes(string _path, byte[] _bytes)
        {
            CreateParentFolder(_path);
            File.WriteAllBytes(_path, _bytes ?? new byte[0]);
        }

        internal static string Combine(string _rootPath, string _relativePath)
        {
            if (string.IsNullOrEmpty(_rootPath))
            {
                return _relativePath;
            }
            _rootPath = _rootPath.Replace("\\", "/");
            _relativePath = (_relativePath ?? string.Empty).Replace("\\", "/").TrimStart('/');
            return _rootPath.EndsWith("/") ? _rootPath + _relativePath : _rootPath + "/" + _relativePath;
        }

        /// <summary>
        /// UTF-8 text; a leading byte order mark is dropped.
        /// </summary>
        private static string Decode(byte[] _bytes)
        {
            int _start = _bytes.Length >= 3 && _bytes[0] == 0xef && _bytes[1] == 0xbb && _bytes[2] == 0xbf ? 3 : 0;
            return Encoding.UTF8.GetString(_bytes, _start, _bytes.Length - _start);
        }

        private static void CreateParentFolder(string _path)
        {
            string _dir = Path.GetDirectoryName(_path);
            if (!string.IsNullOrEmpty(_dir) && !Directory.Exists(_dir))
            {
                Directory.CreateDirectory(_dir);
            }
        }
    }
}
