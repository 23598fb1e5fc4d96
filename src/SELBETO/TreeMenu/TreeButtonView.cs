/*
 * Scroller cell for one tree menu node: SetData caches the node's index, name and ID, and a click
 * on the attached Button calls RegistButtonEvent, which subclasses override to react. The listener
 * added in Awake is removed in OnDestroy.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.TreeMenu
{
    public class TreeButtonView : EnhancedScrollerCellView, ITreeButtonView
    {

        protected Button button;

        /// <summary> 节点的index </summary>
        protected int Index;

        /// <summary> 节点的ID </summary>
        protected string ID;

        /// <summary> 节点的名称 </summary>
        protected string Name;

        /// <summary> 节点的数据 </summary>
        protected TreeCellMenuData TreeViewData;

        protected virtual void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(() =>
            {
                RegistButtonEvent();
            });
        }

        protected virtual void OnDestroy()
        {
            button.onClick.RemoveAllListeners();
        }

        public virtual void SetData(ITreeMenuData _data)
        {
            // _data must be a TreeCellMenuData; the cast result is used right away.
            TreeViewData = _data as TreeCellMenuData;
            Index = TreeViewData.Index;
            Name = TreeViewData.Data.Name;
            ID = TreeViewData.Data.ID;

        }

        private bool isFold = true;
        protected virtual void RegistButtonEvent()
        {

        }
    }
}
