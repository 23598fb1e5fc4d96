/*
 * Feeds an EnhancedScroller with thumbnail cells for a list of ImageInfo entries, each cell 150
 * units tall. SetData appends to the list and reloads the scroller, which calls back
 * GetNumberOfCells and GetCellView. GetCellView binds recycled cells to their data and records
 * them by index, so SetImage can turn a cell's toggle on.
 */
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageListView :  IEnhancedScrollerDelegate
{
    /// <summary>
    /// Cells kept by data index so SetImage can switch them on. An index appears only after its
    /// cell is requested, and the latest cell returned for it is stored.
    /// </summary>
    Dictionary<int, ImageThumbButton> dicImageThumbButton; 

    private SELBETO.SimpleList<ImageInfo> _data;
    public EnhancedScrollerCellView CellViewPrefab;
    public EnhancedScroller Scroller;

    public Action<string> SetImageAction;
    public ToggleGroup ToggleGroup;

    public ImageListView(EnhancedScrollerCellView _prefab, EnhancedScroller _scroller)
    {
        dicImageThumbButton = new Dictionary<int, ImageThumbButton>();
        _data = new SELBETO.SimpleList<ImageInfo>();
        CellViewPrefab = _prefab;
        Scroller = _scroller;
        Scroller.Delegate = this;
    }

    private void ReLoad()
    {
        Scroller.ClearAll();
        Scroller.ReloadData();
    }

    public void Clear()
    {
        _data.Clear();
        dicImageThumbButton.Clear();
    }

    /// <summary>
    /// Entries are appended, not replaced, so callers run Clear first. With two entries already
    /// held and three passed in, the scroller would show five cells.
    /// </summary>
    public void SetData(List<ImageInfo> _infoList)
    {
        for (int i = 0; i < _infoList.Count; i++)
        {
            _data.Add(_infoList[i]);
        }
        ReLoad();

    }

    public void SetImage(int _index)
    {
        if (dicImageThumbButton.ContainsKey(_index))
        {
            dicImageThumbButton[_index].toggle.isOn = true;
        }
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        ImageThumbButton cellView = null;

        // The scroller hands back a recycled cell when one is free, so one cell object can serve
        // different indices over time.
        cellView = scroller.GetCellView(CellViewPrefab) as ImageThumbButton;
        if (cellView != null)
        {
            cellView.GetComponent<Toggle>().group = ToggleGroup;
            cellView.SetData(_data[dataIndex], SetImageAction);
        }
        
        // Drops any older index that still points at this reused cell, so SetImage on an index
        // that has scrolled away cannot switch on a cell now showing other data. The keys are
        // copied first because the dictionary is changed inside the loop.
        foreach (int key in new List<int>(dicImageThumbButton.Keys))
        {
            if (dicImageThumbButton[key] == cellView)
            {
                dicImageThumbButton.Remove(key);
            }
        }
        dicImageThumbButton[dataIndex] = cellView;
        return cellView;
    }


    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 150;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

}
