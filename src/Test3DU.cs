/*
 * Test driver for the 3D world-space UI. Awake switches to local resources, puts UIMgr in 3D mode
 * and initializes it with "WorldUI". Key 1 shows TestWorldUI, key 2 hides and reshows it, and
 * Space clears the UI.
 */
using SELBETO;
using SELBETO.AppFacade;
using SELBETO.UI;
using UnityEngine;

public class Test3DU : MonoBehaviour
{
    void Awake()
    {
        ResManger.SetLocalResource(true);
        UIMgr.Instance.SetUIMode(UIMgr.UIModeType.UI3D);
        UIMgr.Instance.Initialize("WorldUI");
    }

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            UIMgr.Instance.ShowUI("TestWorldUI");
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            UIMgr.Instance.Clear();
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            UIMgr.Instance.HideUI("TestWorldUI");
            UIMgr.Instance.ShowUI("TestWorldUI");
        }
    }
}
