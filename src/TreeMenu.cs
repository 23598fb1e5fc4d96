/*
 * Builds one level of a tree menu by cloning the static MenuPanel template and inserting the copy
 * right after the root transform among its siblings, with one button per data entry. Entries that
 * have children use the Button_parent template and the rest use Button. Each button gets a
 * TreeButton set up with this menu. Submenus held in dicMenuGroup are destroyed along with this
 * one, and layout rebuilds walk up through parentMenuGroup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELBETO;
using EnhancedUI.EnhancedScroller;
using System;

public class TreeMenu : IDisposable, IEnhancedScrollerDelegate
{
    public EnhancedScroller scroller;
    public static GameObject MenuPanel;
    private GameObject menuGroup;

    public Dictionary<string, TreeMenu> dicMenuGroup = new Dictionary<string, TreeMenu>();

    public TreeMenu parentMenuGroup;
    public void Dispose()
    {
        Destroy();
    }

    public TreeMenu(List<IModeData> _data, Transform _root)
    {
        CreateMenuGroup(_data, _root);
    }

    void CreateMenuGroup(List<IModeData> _data, Transform _root)
    {
        // MenuPanel must be assigned before any TreeMenu is built, because both the group and its
        // button templates are cloned from it.
        menuGroup = UnityEngine.Object.Instantiate(MenuPanel) as GameObject;
        menuGroup.transform.SetParent(_root.transform.parent);
        for (int i = 0; i < _data.Count; i++)
        {
            IModeData data = _data[i];
            string str = "Button";
            if (data.ChildData.Count > 0)
            {
                str = "Button_parent";
            }
            GameObject go = GameObject.Instantiate(MenuPanel.FindChildTrans(str).gameObject) as GameObject;
            go.transform.SetParent(menuGroup.transform);
            go.name = _data[i].ID;
            TreeButton treeBtn = go.AddComponent<TreeButton>();
            treeBtn.OnInit(this, data, _root);
        }

        menuGroup.transform.localPosition = Vector3.zero;
        menuGroup.transform.localScale = Vector3.one;
        // Placing the group right after the root makes it appear directly below the root in a
        // layout. For example, a root at sibling index 3 puts the group at 4.
        menuGroup.transform.SetSiblingIndex(_root.GetSiblingIndex() + 1);

        menuGroup.SetActive(true);
        UpdateMenuGroup(MenuPanel.transform.parent);
    }

    public void Destroy()
    {
        if (menuGroup != null)
        {
            menuGroup.SetActive(false);
        }

        if (parentMenuGroup != null)
        {
            // The group is hidden before the parent rebuild, so the parent layout no longer
            // reserves room for it.
            parentMenuGroup.Update();
        }

        UpdateMenuGroup(MenuPanel.transform.parent);

        foreach (KeyValuePair<string, TreeMenu> panel in dicMenuGroup)
        {
            TreeMenu panelOpenOrClose = panel.Value;
            panelOpenOrClose.Destroy();
        }

        if (menuGroup != null)
        {
            UnityEngine.Object.Destroy(menuGroup);
        }
        dicMenuGroup.Clear();
    }

    public void Update()
    {
        if (parentMenuGroup != null)
        {
            parentMenuGroup.Update();
        }
        // Because the parent call comes first, the recursion rebuilds the outermost menu first and
        // this group's container last.
        LayoutRebuilder.ForceRebuildLayoutImmediate(menuGroup.transform.parent as RectTransform);
    }

    void UpdateMenuGroup(Transform _content)
    {
        // GetComponentsInChildren without arguments skips inactive objects, so hidden groups are
        // not rebuilt.
        foreach (LayoutGroup LayoutGroup in _content.GetComponentsInChildren<LayoutGroup>())
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(LayoutGroup.GetComponent<RectTransform>());
        }
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return 0;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 0;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        return null;
    }
}
