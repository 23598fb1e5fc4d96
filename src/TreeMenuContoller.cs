/*
 * Finds the child EnhancedScroller and loads the ModelTreeButton prefab on Awake, then reads the
 * eye model tree file at Start.
 */
using EnhancedUI.EnhancedScroller;
using SELBETO;
using System;
using UnityEngine;

public class TreeMenuContoller : MonoBehaviour
{

    public EnhancedScroller scroller;
    public EnhancedScrollerCellView buttonPrefab;
    private void Awake()
    {
        scroller = GetComponentInChildren<EnhancedScroller>();
        buttonPrefab = Resources.Load<EnhancedScrollerCellView>("ModelTreeButton");
    }

    // Start is called before the first frame update
    void Start()
    {
        string path = PathUtil.GetStreamingAssetsPath();
        string localfile = FileUtil.ReadFile(path, "EyeModel/ModelInfo.json");
        // The file is parsed with JsonUtility, and the child count is logged as a check.
        ModelData itb = JsonUtility.FromJson<ModelData>(localfile);
        Debug.Log(itb.ChildData.Count);
    }

}
