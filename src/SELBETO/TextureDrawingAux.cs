using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 纹理绘制辅助：在分层的像素缓冲上画圆点、线段和贴图，合成到 Texture；支持撤销、重做与存为 PNG
    /// </summary>
    public class TextureDrawingAux
    {
        /// <summary>
        /// Oldest snapshots are dropped beyond this many undo steps.
        /// </summary>
        private const int MAX_HISTORY = 20;

        private readonly int width;
        private readonly int height;
        private readonly Texture2D texture;
        /// <summary>
        /// Pixel layers, bottom first. Drawing goes to the top layer; Texture shows them blended.
        /// </summary>
        private readonly Color[][] layers;

        /// <summary>
        /// Saved states of all layers; historyIndex is the state shown now.
        /// </summary>
        private readonly List<Color[][]> history = new List<Color[][]>();
        private int historyIndex = -1;

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public Texture2D Texture
        {
            get { return texture; }
        }

        public TextureDrawingAux(int _width, int _height, int _layers)
        {
            width = Mathf.Max(1, _width);
            height = Mathf.Max(1, _height);
            layers = new Color[Mathf.Max(1, _layers)][];
            for (int i = 0; i < layers.Length; i++)
            {
                layers[i] = new Color[width * height];
            }
            texture = new Texture2D(width, height);
            ApplyAll();
            AddPencilDrawTexture();
        }

        /// <summary>
        /// Records the current picture as an undo step and drops the redo steps.
        /// </summary>
        public void AddPencilDrawTexture()
        {
            if (historyIndex < history.Count - 1)
            {
                history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
            }
            history.Add(CopyLayers());
            if (history.Count > MAX_HISTORY)
            {
                history.RemoveAt(0);
            }
            historyIndex = history.Count - 1;
        }

        /// <summary>
        /// Fills every layer with _color (the bottom one; upper layers become clear) and records it
        /// as an undo step.
        /// </summary>
        public void Clear(Color _color)
        {
            Color _clear = new Color(0, 0, 0, 0);
            for (int i = 0; i < layers.Length; i++)
            {
                Color _fill = i == 0 ? _color : _clear;
                Color[] _layer = layers[i];
                for (int p = 0; p < _layer.Length; p++)
                {
                    _layer[p] = _fill;
                }
            }
            ApplyAll();
            AddPencilDrawTexture();
        }

        /// <summary>
        /// A filled disc of radius _size around (_x, _y). Erasing writes _color as it is; drawing
        /// blends it over by its alpha.
        /// </summary>
        public void DrawCircleFill(int _x, int _y, int _size, Color _color, bool _erase)
        {
            int _radius = Mathf.Max(0, _size);
            int _r2 = _radius * _radius;
            Color[] _layer = layers[layers.Length - 1];
            for (int dy = -_radius; dy <= _radius; dy++)
            {
                int _py = _y + dy;
                if (_py < 0 || _py >= height)
                {
                    continue;
                }
                for (int dx = -_radius; dx <= _radius; dx++)
                {
                    int _px = _x + dx;
                    if (_px < 0 || _px >= width || dx * dx + dy * dy > _r2)
                    {
                        continue;
                    }
                    int _i = _py * width + _px;
                    _layer[_i] = _erase ? _color : Blend(_layer[_i], _color);
                    ApplyPixel(_px, _py);
                }
            }
            texture.Apply();
        }

        /// <summary>
        /// A stroke from _from to _to: discs of radius _size stamped one pixel apart.
        /// </summary>
        public void DrawPencil(Vector2 _from, Vector2 _to, int _size, Color _color, bool _erase)
        {
            float _length = Vector2.Distance(_from, _to);
            int _steps = Mathf.Max(1, Mathf.CeilToInt(_length));
            for (int i = 0; i <= _steps; i++)
            {
                float _t = (float)i / _steps;
                int _x = Mathf.RoundToInt(_from.x + (_to.x - _from.x) * _t);
                int _y = Mathf.RoundToInt(_from.y + (_to.y - _from.y) * _t);
                DrawCircleFill(_x, _y, _size, _color, _erase);
            }
        }

        /// <summary>
        /// Blends _texture over the picture with its lower-left corner at (_x, _y).
        /// </summary>
        public void DrawTexture(int _x, int _y, Texture2D _texture)
        {
            Color[] _src = _texture.GetPixels();
            int _w = _texture.width;
            int _h = _texture.height;
            Color[] _layer = layers[layers.Length - 1];
            for (int sy = 0; sy < _h; sy++)
            {
                int _py = _y + sy;
                if (_py < 0 || _py >= height)
                {
                    continue;
                }
                for (int sx = 0; sx < _w; sx++)
                {
                    int _px = _x + sx;
                    if (_px < 0 || _px >= width)
                    {
                        continue;
                    }
                    int _i = _py * width + _px;
                    _layer[_i] = Blend(_layer[_i], _src[sy * _w + sx]);
                    ApplyPixel(_px, _py);
                }
            }
            texture.Apply();
        }

        public void Undo()
        {
            if (historyIndex > 0)
            {
                historyIndex--;
                Restore(history[historyIndex]);
            }
        }

        public void ReDo()
        {
            if (historyIndex < history.Count - 1)
            {
                historyIndex++;
                Restore(history[historyIndex]);
            }
        }

        /// <summary>
        /// Writes the picture as PNG, creating the folder when needed.
        /// </summary>
        public void SaveToFile(string _filePath)
        {
            string _dir = Path.GetDirectoryName(_filePath);
            if (!string.IsNullOrEmpty(_dir) && !Directory.Exists(_dir))
            {
                Directory.CreateDirectory(_dir);
            }
            File.WriteAllBytes(_filePath, texture.EncodeToPNG());
        }

        private Color[][] CopyLayers()
        {
            Color[][] _copy = new Color[layers.Length][];
            for (int i = 0; i < layers.Length; i++)
            {
                _copy[i] = (Color[])layers[i].Clone();
            }
            return _copy;
        }

        private void Restore(Color[][] _state)
        {
            for (int i = 0; i < layers.Length; i++)
            {
                System.Array.Copy(_state[i], layers[i], layers[i].Length);
            }
            ApplyAll();
        }

        private void ApplyAll()
        {
            Color[] _pixels = new Color[width * height];
            for (int p = 0; p < _pixels.Length; p++)
            {
                _pixels[p] = Composite(p);
            }
            texture.SetPixels(_pixels);
            texture.Apply();
        }

        private void ApplyPixel(int _x, int _y)
        {
            texture.SetPixel(_x, _y, Composite(_y * width + _x));
        }

        private Color Composite(int _index)
        {
            Color _result = layers[0][_index];
            for (int i = 1; i < layers.Length; i++)
            {
                _result = Blend(_result, layers[i][_index]);
            }
            return _result;
        }

        /// <summary>
        /// _top over _bottom by _top's alpha.
        /// </summary>
        private static Color Blend(Color _bottom, Color _top)
        {
            float _a = _top.a + _bottom.a * (1 - _top.a);
            if (_a <= 0f)
            {
                return new Color(0, 0, 0, 0);
            }
            return new Color(
                (_top.r * _top.a + _bottom.r * _bottom.a * (1 - _top.a)) / _a,
                (_top.g * _top.a + _bottom.g * _bottom.a * (1 - _top.a)) / _a,
                (_top.b * _top.a + _bottom.b * _bottom.a * (1 - _top.a)) / _a,
                _a);
        }
    }
}
