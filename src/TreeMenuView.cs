/*
 * Keeps the transform that tree menus attach under and a list of tree buttons; OnDestroy passes
 * OnClear to each listed button.
 */
using System.Collections.Generic;
using UnityEngine;
using SELBETO;

public class TreeMenuView
{
    private static GameObject MenuPanel;
    private List<ITreeButton> TreeButonList;
    private Transform menuParent;

    public TreeMenuView(List<IModeData> _data, Transform _menuParent)
    {
        TreeButonList = new List<ITreeButton>();
        menuParent = _menuParent;
    }

    public void OnDestroy()
    {
        // Buttons are cleared in list order, and the list itself stays in place after OnDestroy.
        for (int i = 0; i < TreeButonList.Count; i++)
        {
            TreeButonList[i].OnClear();
        }
    }

    private void OnCreateMenus(List<IModeData> _data)
    {
        int index = menuParent.GetSiblingIndex();
        for (int i = 0; i < _data.Count; i++)
        {
            ModelData data = _data[i] as ModelData;

            GameObject treeMenu = GameObject.Instantiate(((Component)null).gameObject);
            treeMenu.transform.SetParent(MenuPanel.transform);
            treeMenu.name = _data[i].ID;
            treeMenu.transform.localPosition = Vector3.zero;
            treeMenu.transform.localScale = Vector3.one;
            treeMenu.transform.SetSiblingIndex(index + i + 1);
            treeMenu.SetActive(true);
        }
    }
}
