using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 文件操作：以 RootPath 为根读写文本文件
    /// </summary>
    public class SystemFileOperation : IFileOperation
    {
        private string rootPath;

        /// <summary>
        /// Relative paths are read under this folder. Rooted paths and URLs are used as they are.
        /// </summary>
        public string RootPath
        {
            get { return rootPath; }
            set { rootPath = value ?? string.Empty; }
        }

        public SystemFileOperation(string _rootPath)
        {
            RootPath = _rootPath;
        }

        /// <summary>
        /// Null when the file does not exist.
        /// </summary>
        public string ReadFile(string _path)
        {
            return FileUtil.ReadFile(GetFullPath(_path));
        }

        public void WriteFile(string _path, string _cnt)
        {
            FileUtil.Write(GetFullPath(_path), _cnt);
        }

        /// <summary>
        /// URLs are fetched with WWW; local files are read at once. A failed read hands null to
        /// _result.
        /// </summary>
        public IEnumerator ReadFileAsyn(string _path, Action<string> _result)
        {
            string _fullPath = GetFullPath(_path);
            string _text = null;
            if (IsUrl(_fullPath))
            {
                using (WWW _www = new WWW(_fullPath))
                {
                    yield return _www;
                    if (string.IsNullOrEmpty(_www.error))
                    {
                        _text = _www.text;
                    }
                    else
                    {
                        Debug.LogWarning("文件读取错误：" + _fullPath + "," + _www.error);
                    }
                }
            }
            else
            {
                _text = FileUtil.ReadFile(_fullPath);
                yield return null;
            }
            if (_result != null)
            {
                _result(_text);
            }
        }

        private string GetFullPath(string _path)
        {
            if (string.IsNullOrEmpty(_path) || IsUrl(_path) || Path.IsPathRooted(_path) || string.IsNullOrEmpty(rootPath))
            {
                return _path;
            }
            return FileUtil.Combine(rootPath, _path);
        }

        private static bool IsUrl(string _path)
        {
            return _path.StartsWith("http://") || _path.StartsWith("https://") || _path.StartsWith("file://");
        }
    }
}
