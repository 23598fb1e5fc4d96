/*
 * Reads an image from a file path or URL with WWW, reporting progress, and hands the caller a
 * texture or a sprite of the whole image. LoadTexture2D does the reading and both public
 * coroutines wrap it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 图片操作：从文件或网址异步读取图片
    /// </summary>
    public class ImageOperation : IImageOperation
    {
        /// <summary>
        /// Hands a sprite of the whole image to _c, or null when the image cannot be read.
        /// </summary>
        public IEnumerator LoadAsynSprite(string _path, Action<float> _p, Action<Sprite> _c)
        {
            // Set by the callback; the nested coroutine is yielded, so it is filled before _c
            // runs.
            Texture2D _texture = null;
            yield return LoadTexture2D(_path, _p, t => _texture = t);
            if (_c != null)
            {
                // A failed read passes null instead of a sprite; the pivot is the image centre.
                _c(_texture == null ? null : Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f)));
            }
        }

        public IEnumerator LoadAsynTexture(string _path, Action<float> _p, Action<Texture> _c)
        {
            Texture2D _texture = null;
            yield return LoadTexture2D(_path, _p, t => _texture = t);
            if (_c != null)
            {
                _c(_texture);
            }
        }

        private IEnumerator LoadTexture2D(string _path, Action<float> _p, Action<Texture2D> _c)
        {
            if (string.IsNullOrEmpty(_path))
            {
                // An empty path reports null at once and never calls _p.
                _c(null);
                yield break;
            }
            // Backslashes become forward slashes so Windows-style paths work as a URL.
            string _url = _path.Replace("\\", "/");
            using (WWW _www = new WWW(_url))
            {
                // Progress goes out once per frame while loading, then 1 at the end, even when the
                // load failed.
                while (!_www.isDone)
                {
                    if (_p != null)
                    {
                        _p(_www.progress);
                    }
                    yield return null;
                }
                if (_p != null)
                {
                    _p(1f);
                }
                if (!string.IsNullOrEmpty(_www.error))
                {
                    Debug.LogWarning("图片读取错误：" + _path + "," + _www.error);
                    _c(null);
                    yield break;
                }
                // Bytes that do not decode as PNG or JPG also give null through
                // ImageUtil.Byte2Texture.
                _c(ImageUtil.Byte2Texture(_www.bytes));
            }
        }
    }
}
