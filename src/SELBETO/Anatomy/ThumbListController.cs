/*
 * Acts as the EnhancedScroller delegate for a grid of ThumbData, with numberOfCellsPerRow items in
 * each row view. The constructor registers itself with the scroller. LoadData appends and reloads,
 * Clear empties both the list and the scroller, and Dispose clears and drops its references.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    public class ThumbListController : IEnhancedScrollerDelegate, IDisposable
    {

        private SmallList<ThumbData> thumbDataList = new SmallList<ThumbData>();

        protected EnhancedScroller scroller;

        protected EnhancedScrollerCellView cellViewPrefab;

        // number of cells per row
        public int numberOfCellsPerRow = 2;

        public Action<object> ButtonClickEvent;

        public ThumbListController(EnhancedScroller _scroller, EnhancedScrollerCellView _cellViewPrefab)
        {
            scroller = _scroller;
            cellViewPrefab = _cellViewPrefab;
            scroller.Delegate = this;

        }


        /// <summary>
        /// Appends to the existing items rather than replacing them; call Clear first to replace.
        /// </summary>
        public void LoadData(List<ThumbData> _data)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                thumbDataList.Add(_data[i]);
            }
            scroller.ReloadData();

        }

        public void Clear()
        {


            for (int i = 0; i < thumbDataList.Count; i++)
            {
                thumbDataList[i] = null;
            }
            thumbDataList.Clear();

            scroller.ClearAll();
        }


        #region IEnhancedScrollerDelegate
        /// <summary>
        /// Returns rows, not items. For example, five items at two per row gives ceil(2.5) = 3
        /// rows, and an empty list gives 0.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // set the number of rows of data
            return Mathf.CeilToInt((float)thumbDataList.Count / (float)numberOfCellsPerRow);
        }

        /// <summary>
        /// Every row is 240 high, whatever its index.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // set the height based on the row
            return 240f;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // get the cell from the scroller to setup
            ThumbCellView cellView = scroller.GetCellView(cellViewPrefab) as ThumbCellView;
            cellView.controller = this;
            // Names the row by its item range; for example, row 2 at two per row is "Cell 4 to 5",
            // even when its last slot is empty.
            cellView.name = "Cell " + (dataIndex * numberOfCellsPerRow).ToString() + " to " + ((dataIndex * numberOfCellsPerRow) + numberOfCellsPerRow - 1).ToString();

            // set the data based on the data index
            cellView.SetData(ref thumbDataList, dataIndex * numberOfCellsPerRow);

            return cellView;
        }
        #endregion


        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing.
            if (!disposedValue)
            {
                Clear();
                ButtonClickEvent = null;
                scroller = null;
                cellViewPrefab = null;
                disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }



}
