// Stand-in for UnityEngine.RectTransform (Unity engine): working anchors, pivot, size and rect relative to the parent rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        Vector2 anchoredPositionValue = new Vector2(0f, 0f);
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get { return anchoredPositionValue; }
            set { anchoredPositionValue = value; }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        public Vector2 anchorMin
        {
            get { return anchorMinValue; }
            set { anchorMinValue = value; }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxValue; }
            set { anchorMaxValue = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        // Size of this rect: the part of the parent rect between the anchors, plus sizeDelta.
        Vector2 Size()
        {
            Vector2 parentSize = parentRef is RectTransform p ? p.Size() : new Vector2(0f, 0f);
            return new Vector2(parentSize.x * (anchorMaxValue.x - anchorMinValue.x) + sizeDeltaValue.x,
                               parentSize.y * (anchorMaxValue.y - anchorMinValue.y) + sizeDeltaValue.y);
        }

        // The rect in local space (relative to the pivot).
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPositionValue - Vector2.Scale(sizeDeltaValue, pivotValue); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDeltaValue -= offset;
                anchoredPositionValue += Vector2.Scale(offset, new Vector2(1f, 1f) - pivotValue);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPositionValue + Vector2.Scale(sizeDeltaValue, new Vector2(1f, 1f) - pivotValue); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDeltaValue += offset;
                anchoredPositionValue += Vector2.Scale(offset, pivotValue);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom;
            bool fromEnd = edge == Edge.Top || edge == Edge.Right;
            float anchor = fromEnd ? 1f : 0f;
            float pivotOnAxis = vertical ? pivotValue.y : pivotValue.x;
            float position = fromEnd ? -inset - size * (1f - pivotOnAxis) : inset + size * pivotOnAxis;
            if (vertical)
            {
                anchorMinValue.y = anchor; anchorMaxValue.y = anchor;
                sizeDeltaValue.y = size; anchoredPositionValue.y = position;
            }
            else
            {
                anchorMinValue.x = anchor; anchorMaxValue.x = anchor;
                sizeDeltaValue.x = size; anchoredPositionValue.x = position;
            }
        }

        // The point in the parent's local space that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            if (!(parentRef is RectTransform p)) return new Vector2(0f, 0f);
            Vector2 size = p.Size();
            float minX = -p.pivotValue.x * size.x;
            float minY = -p.pivotValue.y * size.y;
            float ax = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
            float ay = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
            return new Vector2(minX + size.x * ax, minY + size.y * ay);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 r = AnchorReference();
            return new Vector3(r.x + anchoredPositionValue.x, r.y + anchoredPositionValue.y, localPositionValue.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 r = AnchorReference();
            anchoredPositionValue = new Vector2(value.x - r.x, value.y - r.y);
            localPositionValue = new Vector3(0f, 0f, value.z);
        }

        internal override void CopyLocalFrom(Transform other)
        {
            base.CopyLocalFrom(other);
            if (other is RectTransform o)
            {
                anchorMinValue = o.anchorMinValue;
                anchorMaxValue = o.anchorMaxValue;
                anchoredPositionValue = o.anchoredPositionValue;
                sizeDeltaValue = o.sizeDeltaValue;
                pivotValue = o.pivotValue;
            }
        }
    }
}
