/*
 * A row view of the thumbnail grid that fills each of its slots from a shared list and passes the
 * list controller down to them.
 */
using EnhancedUI.EnhancedScroller;
using EnhancedUI;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    public class ThumbCellView : EnhancedScrollerCellView
    {

        public ThumbRowCellView[] rowCellViews;
        public ThumbListController controller;
        public void SetData(ref SmallList<ThumbData> data, int startingIndex)
        {
            for (int i = 0; i < rowCellViews.Length; i++)
            {
                // Slots past the end of the list get null. For example, with five items and a row
                // starting at 4, slot 0 gets item 4 and slot 1 gets null.
                rowCellViews[i].SetData(startingIndex + i < data.Count ? data[startingIndex + i] : null);
                rowCellViews[i].controller = this.controller;
            }
        }
    }
}
