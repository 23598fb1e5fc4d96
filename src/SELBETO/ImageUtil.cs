using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 图片工具：字节转精灵、缩放、加水印、编码 JPG
    /// </summary>
    public static class ImageUtil
    {
        /// <summary>
        /// Decodes PNG or JPG bytes into a sprite of the whole image; null when they do not decode.
        /// </summary>
        public static Sprite Byte2Sprite(byte[] _bytes)
        {
            Texture2D _texture = Byte2Texture(_bytes);
            if (_texture == null)
            {
                return null;
            }
            return Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f));
        }

        internal static Texture2D Byte2Texture(byte[] _bytes)
        {
            if (_bytes == null || _bytes.Length == 0)
            {
                return null;
            }
            Texture2D _texture = new Texture2D(2, 2);
            if (!_texture.LoadImage(_bytes))
            {
                return null;
            }
            return _texture;
        }

        /// <summary>
        /// A new texture scaled by _scale (0.1 gives a tenth of each side, at least one pixel),
        /// sampled bilinearly.
        /// </summary>
        public static Texture2D ScaleTexture(Texture2D _source, float _scale)
        {
            int _srcW = _source.width;
            int _srcH = _source.height;
            int _w = Mathf.Max(1, Mathf.RoundToInt(_srcW * _scale));
            int _h = Mathf.Max(1, Mathf.RoundToInt(_srcH * _scale));
            Color[] _src = _source.GetPixels();
            Color[] _dst = new Color[_w * _h];
            for (int y = 0; y < _h; y++)
            {
                // Sample at the centre of each target pixel, in source pixel coordinates.
                float _sy = Mathf.Clamp((y + 0.5f) * _srcH / _h - 0.5f, 0, _srcH - 1);
                int _y0 = (int)_sy;
                int _y1 = Mathf.Min(_y0 + 1, _srcH - 1);
                float _ty = _sy - _y0;
                for (int x = 0; x < _w; x++)
                {
                    float _sx = Mathf.Clamp((x + 0.5f) * _srcW / _w - 0.5f, 0, _srcW - 1);
                    int _x0 = (int)_sx;
                    int _x1 = Mathf.Min(_x0 + 1, _srcW - 1);
                    float _tx = _sx - _x0;
                    Color _bottom = Mix(_src[_y0 * _srcW + _x0], _src[_y0 * _srcW + _x1], _tx);
                    Color _top = Mix(_src[_y1 * _srcW + _x0], _src[_y1 * _srcW + _x1], _tx);
                    _dst[y * _w + x] = Mix(_bottom, _top, _ty);
                }
            }
            Texture2D _result = new Texture2D(_w, _h);
            _result.SetPixels(_dst);
            _result.Apply();
            return _result;
        }

        /// <summary>
        /// A copy of _source with _mark blended over it by the mark's alpha, its lower-left corner
        /// at (_x, _y). Parts of the mark outside the image are cut off.
        /// </summary>
        public static Texture2D AddWatermark(Texture2D _source, Texture2D _mark, int _x, int _y)
        {
            int _w = _source.width;
            int _h = _source.height;
            Color[] _pixels = _source.GetPixels();
            Color[] _markPixels = _mark.GetPixels();
            int _mw = _mark.width;
            int _mh = _mark.height;
            for (int my = 0; my < _mh; my++)
            {
                int _ty = _y + my;
                if (_ty < 0 || _ty >= _h)
                {
                    continue;
                }
                for (int mx = 0; mx < _mw; mx++)
                {
                    int _tx = _x + mx;
                    if (_tx < 0 || _tx >= _w)
                    {
                        continue;
                    }
                    Color _m = _markPixels[my * _mw + mx];
                    int _i = _ty * _w + _tx;
                    Color _blend = Mix(_pixels[_i], _m, _m.a);
                    // The image keeps its own alpha where it is opaque; the mark can only add cover.
                    _blend.a = Mathf.Max(_pixels[_i].a, _m.a);
                    _pixels[_i] = _blend;
                }
            }
            Texture2D _result = new Texture2D(_w, _h);
            _result.SetPixels(_pixels);
            _result.Apply();
            return _result;
        }

        /// <summary>
        /// JPG bytes of the texture.
        /// </summary>
        public static byte[] TextureToJPG(this Texture2D _texture)
        {
            return _texture.EncodeToJPG();
        }

        private static Color Mix(Color _a, Color _b, float _t)
        {
            return new Color(
                _a.r + (_b.r - _a.r) * _t,
                _a.g + (_b.g - _a.g) * _t,
                _a.b + (_b.b - _a.b) * _t,
                _a.a + (_b.a - _a.a) * _t);
        }
    }
}
