/*
 * Tree menu node with a background sprite; HideChidren asks the controller to remove its child
 * entries when there are any, then marks the node folded.
 */
using UnityEngine;

namespace SELBETO.TreeMenu
{

    public class TreeCellMenuData : TreeMenuData<IModeData>
    {
        public Sprite Background;

        /// <summary> 隐藏节点子节点 </summary>
        public void HideChidren()
        {
            if (ChildrenMenuList != null && ChildrenMenuList.Count > 0)
            {
                TreeMenuController.RemoveData(ChildrenMenuList);
            }
            IsFold = true;
        }
    }

}
