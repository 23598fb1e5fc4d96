using SELBETO.Anatomy;
using System.Collections.Generic;
using UnityEngine.Events;
namespace SELBETO.TreeMenu
{

    /// <summary>
    /// Generic fold-menu node carrying a payload of type T. Nodes start folded with an empty child
    /// list.
    /// </summary>
    public class TreeMenuData<T> : ITreeMenuData
    {
        #region DataStruct
        /// <summary> 节点Index </summary>
        private int mIndex;

        /// <summary> 节点层级 </summary>
        private int mLevel;

        /// <summary> 是否缩合 </summary>
        private bool mIsFold = true;

        /// <summary> 子节点集合 </summary>
        private List<ITreeMenuData> mChildrenMenuList = new List<ITreeMenuData>();

        /// <summary> 节点数据 </summary>
        private T mData;

        /// <summary> 枝节点控制器 </summary>
        private TreeMenuController mTreeMenuController;


        #endregion

        #region Get Set

        /// <summary> 节点Index </summary>
        public int Index
        {
            get
            {
                return mIndex;
            }

            set
            {
                mIndex = value;
            }
        }

        /// <summary> 节点层级 </summary>
        public int Level
        {
            get { return mLevel; }
            set { mLevel = value; }
        }

        /// <summary> 节点是否缩合 </summary>
        public bool IsFold
        {
            get
            {
                return mIsFold;
            }

            set
            {
                // Only stores the flag; children are shown or hidden elsewhere, as HideChidren
                // does.
                mIsFold = value;

            }
        }


        /// <summary> 子节点集合 </summary>
        public List<ITreeMenuData> ChildrenMenuList
        {
            get { return mChildrenMenuList; }
            // The setter replaces the list reference and may set it to null; HideChidren checks
            // for that.
            set { mChildrenMenuList = value; }
        }

        /// <summary> 节点数据 </summary>
        public T Data
        {
            get { return mData; }
            set { mData = value; }
        }

        /// <summary> 枝节点控制器 </summary>
        public TreeMenuController TreeMenuController
        {
            // Must be set before HideChidren runs on a node that has children.
            get { return mTreeMenuController; }
            set { mTreeMenuController = value; }
        }




        #endregion


    }
}
