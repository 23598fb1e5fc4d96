using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 画笔线条管理：按下开始一条线，拖动加点（箭头模式只连起点与当前点并画箭头），松开结束；支持撤销与重做
    /// </summary>
    public class PencilLineMgr
    {
        /// <summary>
        /// Distance in front of the drawing camera at which line points are placed.
        /// </summary>
        private const float LINE_DEPTH = 1f;
        /// <summary>
        /// A pencil point closer than this to the previous one is skipped.
        /// </summary>
        private const float MIN_POINT_DISTANCE = 0.001f;
        /// <summary>
        /// Arrow head length as a share of the arrow's length, and its half angle.
        /// </summary>
        private const float ARROW_HEAD_SCALE = 0.2f;
        private const float ARROW_HEAD_ANGLE = 25f;

        private readonly Transform parent;
        private readonly Camera camera;

        private Color color = Color.red;
        private float size = 0.02f;
        private bool isArrow;

        private LineRenderer currentLine;
        private readonly List<Vector3> currentPoints = new List<Vector3>();

        /// <summary>
        /// Finished lines; Undo moves the last one to the redo stack and hides it.
        /// </summary>
        private readonly List<GameObject> undoStack = new List<GameObject>();
        private readonly List<GameObject> redoStack = new List<GameObject>();

        public PencilLineMgr(Transform _parent, Camera _camera)
        {
            parent = _parent;
            camera = _camera;
        }

        /// <summary>
        /// Reads the screen area _rect into a new texture (what _camera shows at the end of the frame).
        /// </summary>
        public Texture2D CaptureCamera(Camera _camera, Rect _rect)
        {
            int _width = Mathf.Max(1, (int)_rect.width);
            int _height = Mathf.Max(1, (int)_rect.height);
            Texture2D _texture = new Texture2D(_width, _height);
            _texture.ReadPixels(new Rect(_rect.x, _rect.y, _width, _height), 0, 0);
            _texture.Apply();
            return _texture;
        }

        /// <summary>
        /// Destroys every line, including the undone ones.
        /// </summary>
        public void Clear()
        {
            if (currentLine != null)
            {
                Object.Destroy(currentLine.gameObject);
            }
            currentLine = null;
            currentPoints.Clear();
            DestroyAll(undoStack);
            DestroyAll(redoStack);
        }

        /// <summary>
        /// Starts a line at the pointer, cloned from _prefab (a bare line object when it is null).
        /// </summary>
        public void LineFeatureOnClickBegan(GameObject _prefab)
        {
            if (currentLine != null)
            {
                LineFeatureOnClickReleased();
            }
            GameObject _go = _prefab != null ? Object.Instantiate(_prefab) : new GameObject("Line");
            _go.name = (isArrow ? "Arrow" : "Line") + "_" + (undoStack.Count + 1);
            _go.transform.SetParent(parent);
            _go.SetActive(true);
            currentLine = _go.GetComponent<LineRenderer>();
            if (currentLine == null)
            {
                currentLine = _go.AddComponent<LineRenderer>();
            }
            currentLine.startWidth = size;
            currentLine.endWidth = size;
            currentLine.material.color = color;
            currentPoints.Clear();
            currentPoints.Add(PointerWorldPosition());
            Apply();
        }

        /// <summary>
        /// Adds the pointer position to the line (pencil), or moves the arrow's end to it.
        /// </summary>
        public void LineFeatureOnClickHold()
        {
            if (currentLine == null)
            {
                return;
            }
            Vector3 _point = PointerWorldPosition();
            if (isArrow)
            {
                Vector3 _start = currentPoints[0];
                currentPoints.Clear();
                currentPoints.Add(_start);
                currentPoints.Add(_point);
            }
            else if (Vector3.Distance(currentPoints[currentPoints.Count - 1], _point) > MIN_POINT_DISTANCE)
            {
                currentPoints.Add(_point);
            }
            Apply();
        }

        /// <summary>
        /// Ends the line. A line without length is dropped; a kept line clears the redo stack.
        /// </summary>
        public void LineFeatureOnClickReleased()
        {
            if (currentLine == null)
            {
                return;
            }
            GameObject _go = currentLine.gameObject;
            currentLine = null;
            if (currentPoints.Count < 2)
            {
                Object.Destroy(_go);
            }
            else
            {
                undoStack.Add(_go);
                DestroyAll(redoStack);
            }
            currentPoints.Clear();
        }

        public void Undo()
        {
            if (undoStack.Count == 0)
            {
                return;
            }
            GameObject _go = undoStack[undoStack.Count - 1];
            undoStack.RemoveAt(undoStack.Count - 1);
            if (_go != null)
            {
                _go.SetActive(false);
                redoStack.Add(_go);
            }
        }

        public void Redo()
        {
            if (redoStack.Count == 0)
            {
                return;
            }
            GameObject _go = redoStack[redoStack.Count - 1];
            redoStack.RemoveAt(redoStack.Count - 1);
            if (_go != null)
            {
                _go.SetActive(true);
                undoStack.Add(_go);
            }
        }

        /// <summary>
        /// True draws arrows, false free pencil lines.
        /// </summary>
        public void SetArrowOrPencil(bool _isArrow)
        {
            isArrow = _isArrow;
        }

        public void SetColor(Color _color)
        {
            color = _color;
        }

        /// <summary>
        /// Line width in world units for the lines that start after this.
        /// </summary>
        public void SetSize(float _size)
        {
            size = _size;
        }

        private Vector3 PointerWorldPosition()
        {
            Vector3 _mouse = Input.mousePosition;
            if (camera == null)
            {
                return _mouse;
            }
            return camera.ScreenToWorldPoint(new Vector3(_mouse.x, _mouse.y, LINE_DEPTH));
        }

        /// <summary>
        /// Writes the points to the line; an arrow gets two head strokes back from its end.
        /// </summary>
        private void Apply()
        {
            List<Vector3> _points = new List<Vector3>(currentPoints);
            if (isArrow && currentPoints.Count == 2)
            {
                Vector3 _start = currentPoints[0];
                Vector3 _end = currentPoints[1];
                Vector3 _back = (_start - _end) * ARROW_HEAD_SCALE;
                Vector3 _axis = camera != null ? camera.transform.forward : Vector3.forward;
                _points.Add(_end + Quaternion.AngleAxis(ARROW_HEAD_ANGLE, _axis) * _back);
                _points.Add(_end);
                _points.Add(_end + Quaternion.AngleAxis(-ARROW_HEAD_ANGLE, _axis) * _back);
            }
            currentLine.positionCount = _points.Count;
            currentLine.SetPositions(_points.ToArray());
        }

        private static void DestroyAll(List<GameObject> _list)
        {
            foreach (GameObject _go in _list)
            {
                if (_go != null)
                {
                    Object.Destroy(_go);
                }
            }
            _list.Clear();
        }
    }
}
