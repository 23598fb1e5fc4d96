// Stand-in for EnhancedUI.EnhancedScroller (list scroller plugin): working replacement; builds every cell view under the ScrollRect content.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>Told when the scroller starts (true) or stops (false) moving.</summary>
    public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

    /// <summary>Supplies the data side of a scroller.</summary>
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    /// <summary>
    /// A vertical list on a ScrollRect (on the same object; added if missing). ReloadData asks the
    /// delegate for the count, every cell size and every cell view, and stacks the views from the
    /// top of the content (no virtualisation: all cells exist). Cells of an earlier load are removed.
    /// </summary>
    public class EnhancedScroller : MonoBehaviour
    {
        /// <summary>Called when the ScrollRect starts or stops moving.</summary>
        public ScrollerScrollingChangedDelegate scrollerScrollingChanged;

        private ScrollRect scrollRect;
        private Transform removedHolder;
        private readonly List<EnhancedScrollerCellView> activeCells = new List<EnhancedScrollerCellView>();
        private bool scrolling;

        /// <summary>The data source.</summary>
        public IEnhancedScrollerDelegate Delegate { get; set; }

        /// <summary>The ScrollRect on this object (added when missing; its content made when missing).</summary>
        public ScrollRect ScrollRect
        {
            get
            {
                Setup();
                return scrollRect;
            }
        }

        /// <summary>Height of the visible area (the ScrollRect's own rect).</summary>
        public float ScrollRectSize
        {
            get
            {
                RectTransform rt = ScrollRect.transform as RectTransform;
                return rt != null ? rt.rect.height : 0f;
            }
        }

        /// <summary>Makes a cell view from the prefab, placed under the content. The caller fills it.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            Setup();
            EnhancedScrollerCellView cell = Object.Instantiate(cellPrefab);
            cell.transform.SetParent(scrollRect.content);
            cell.gameObject.SetActive(true);
            return cell;
        }

        /// <summary>
        /// Rebuilds all cells from the delegate. scrollPositionFactor (0 = top, 1 = bottom) sets the
        /// content's scroll offset.
        /// </summary>
        public void ReloadData(float scrollPositionFactor = 0)
        {
            Setup();
            RemoveActiveCells();
            if (Delegate == null) return;

            int count = Delegate.GetNumberOfCells(this);
            float offset = 0f;
            for (int i = 0; i < count; i++)
            {
                float size = Delegate.GetCellViewSize(this, i);
                EnhancedScrollerCellView cell = Delegate.GetCellView(this, i, i);
                if (cell != null)
                {
                    if (cell.transform.parent != scrollRect.content)
                        cell.transform.SetParent(scrollRect.content);
                    cell.gameObject.SetActive(true);
                    cell.active = true;
                    RectTransform rt = cell.transform as RectTransform;
                    if (rt != null)
                    {
                        // Stretched across the width, stacked downwards from the top edge.
                        rt.anchorMin = new Vector2(0f, 1f);
                        rt.anchorMax = new Vector2(1f, 1f);
                        rt.sizeDelta = new Vector2(0f, size);
                        rt.anchoredPosition = new Vector2(0f, -offset - size * 0.5f);
                    }
                    activeCells.Add(cell);
                }
                offset += size;
            }

            RectTransform content = scrollRect.content;
            content.sizeDelta = new Vector2(content.sizeDelta.x, offset);
            float range = offset - ScrollRectSize;
            if (range < 0f) range = 0f;
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, range * scrollPositionFactor);
        }

        /// <summary>Destroys every cell view of this scroller.</summary>
        public void ClearAll()
        {
            Setup();
            RemoveActiveCells();
            for (int i = removedHolder.childCount - 1; i >= 0; i--)
                Object.Destroy(removedHolder.GetChild(i).gameObject);
        }

        private void Update()
        {
            if (scrollRect == null) return;
            Vector2 v = scrollRect.velocity;
            bool moving = v.x != 0f || v.y != 0f;
            if (moving)
            {
                // The stand-in has no inertia: a push settles within the frame.
                scrollRect.velocity = new Vector2(0f, 0f);
            }
            if (moving != scrolling)
            {
                scrolling = moving;
                if (scrollerScrollingChanged != null) scrollerScrollingChanged(this, scrolling);
            }
        }

        /// <summary>Moves the current cells out of the content (hidden) and destroys them.</summary>
        private void RemoveActiveCells()
        {
            foreach (EnhancedScrollerCellView cell in activeCells)
            {
                if (cell == null) continue;
                cell.active = false;
                cell.transform.SetParent(removedHolder);
                cell.gameObject.SetActive(false);
                Object.Destroy(cell.gameObject);
            }
            activeCells.Clear();
        }

        private void Setup()
        {
            if (scrollRect == null)
            {
                scrollRect = GetComponent<ScrollRect>();
                if (scrollRect == null) scrollRect = gameObject.AddComponent<ScrollRect>();
            }
            if (scrollRect.content == null)
            {
                GameObject content = new GameObject("Content");
                RectTransform rt = content.AddComponent<RectTransform>();
                content.transform.SetParent(scrollRect.transform);
                rt.anchorMin = new Vector2(0f, 1f);
                rt.anchorMax = new Vector2(1f, 1f);
                scrollRect.content = rt;
            }
            if (removedHolder == null)
            {
                GameObject holder = new GameObject("Removed Cells");
                holder.transform.SetParent(transform);
                holder.SetActive(false);
                removedHolder = holder.transform;
            }
        }
    }

    /// <summary>Base of a cell view; the scroller sets active while the cell is shown.</summary>
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        /// <summary>True while the cell is in the list.</summary>
        public bool active;
    }
}
