/*
 * Holds one row's place in the flattened tree around its TreeMenuData. Index is the row position,
 * which TreeMenuController rewrites after every change; Level is the depth, with roots at 1; and
 * IsFold starts true, meaning collapsed. Dispose only sets a flag, so a disposed cell can still be
 * read.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    public class TreeMenuCell : System.IDisposable
    {
        int index;
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }
        int level;
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        bool mIsFold = true;
        public bool IsFold
        {
            get
            {
                return mIsFold;
            }
            set
            {
                mIsFold = value;
            }
        }

        public TreeMenuData treeMenuData;

        public TreeMenuCell()
        { }

        /// <summary>
        /// Index is left at 0 here; the controller renumbers cells once they are in its row list.
        /// </summary>
        public TreeMenuCell(int _level, TreeMenuData _treeMenuData)
        {
            this.Level = _level;
            this.treeMenuData = _treeMenuData;
        }

        #region 释放资源
        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
        #endregion
    }
}
