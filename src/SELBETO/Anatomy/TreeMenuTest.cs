/*
 * Drives a TreeMenuController from a scene MonoBehaviour. Awake registers a file reader rooted at
 * StreamingAssets, builds the controller on the assigned scroller and parses treemenu.dat with
 * JsonUtility. Start loads the root rows, and Clear empties the tree.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using SELBETO.UI;

namespace SELBETO.Anatomy
{
    public class TreeMenuTest : MonoBehaviour
    {
        public EnhancedScroller enhancedScroller;
        public EnhancedScrollerCellView enhancedScrollerCellView;
        TreeMenuController treeMenuController;
        TreeMenuDataList treeMenuDataList;
        void Awake()
        {
            SimpleContext.Regist<IFileOperation>(new SystemFileOperation(PathUtil.GetStreamingAssetsPath()));
            treeMenuController = new TreeMenuController(enhancedScroller, enhancedScrollerCellView);

            string tempStr = SimpleContext.Get<IFileOperation>().ReadFile("treemenu.dat");
            treeMenuDataList = JsonUtility.FromJson<TreeMenuDataList>(tempStr);
            Debug.Log(treeMenuDataList.InfoList.Count);
        }

        void Start()
        {
            // Start runs after every Awake in the scene, so the data parsed in Awake is ready
            // here.
            treeMenuController.LoadData(treeMenuDataList.InfoList);
        }

        public void Clear()
        {
            treeMenuController.Clear();
        }
    }
}
