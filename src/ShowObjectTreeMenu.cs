/*
 * Builds a scrollable tree of the loaded model hierarchy and lets the user select, expand, fold
 * and show or hide each node. ShowObjectTreeMenu connects an EnhancedScroller to a
 * TreeMenuController. It fills the controller with the top-level children of the menu data on
 * UpdateView and clears it when hidden. TreeMenuController keeps every row in one flat list in
 * display order. Expanding inserts children right after their parent one level deeper, and folding
 * removes them; each change renumbers Index and reloads the scroller. ModelTreeButtonView renders
 * one reusable row and keeps its eye icon in sync with the object's visibility. TreeButton instead
 * builds nested TreeMenu groups without the scroller.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using HighlightingSystem;
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;
using static SELBETO.ShowObjectManager;

[CustomUIClass("ShowObjectTreeMenu", typeof(ShowObjectTreeMenu))]
public class ShowObjectTreeMenu : ObjectShowerUIBase
{
    private TreeMenuController treeMenuController;
    EnhancedScroller scroller;
    EnhancedScrollerCellView buttonPrefab;

    /// <summary>
    /// Creates the controller here so that InitView can hand it the scroller and the row prefab.
    /// </summary>
    public ShowObjectTreeMenu()
    {
        UIDisType.mUIViewType = UIViewType.Normal;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.None;
        treeMenuController = new TreeMenuController();
    }

    public override void InitView()
    {
        base.InitView();
        // The close button and the manager's UnloadAction both hide this menu.
        RegistButtonClickEvent("btn_close", delegate { HideSelf(); });
        ShowObjectManager.Instance.UnloadAction += () => { HideSelf(); };

        scroller = UIObject.GetComponentInChildren<EnhancedScroller>();
        // Loads the row prefab from Resources by name. GetCellView later asks the scroller for
        // cells of this prefab.
        buttonPrefab = Resources.Load<EnhancedScrollerCellView>("ModelTreeButton");

        treeMenuController.OnInit(buttonPrefab, scroller);
    }

    public override void ShowView(Action _action = null)
    {
        base.ShowView(_action);
    }
    public override void HideView(Action _action = null)
    {
        // LoadData appends to the row list, so clearing it on hide keeps the next UpdateView from
        // adding the same rows twice.
        treeMenuController.Clear();
        base.HideView(_action);
    }

    public override void UpdateView(object _uiData = null)
    {
        //根据加载的模块数据，构造界面
        IModeData modeData = ShowObjectManager.Instance.GetMenuData();
        // Only the root's ChildData is loaded, at level 0, so the root itself gets no row.
        treeMenuController.LoadData<IModeData, SELBETO.TreeMenu.TreeCellMenuData>(modeData.ChildData);

    }

}

/// <summary>
/// A tree row built from TreeMenu groups. Clicking a node that has children opens a nested TreeMenu
/// under the button and records it in the owning group's dicMenuGroup by ID.
/// </summary>
public class TreeButton : MonoBehaviour
{

    private IShowObjectView ShowObjView;
    private Transform Btn_Visible_Icon;
    private Transform Btn_CheckMark;
    private Button _btn;
    private Button _btn_visible;
    //二级菜单
    private TreeMenu TreeMenu;
    /// <summary>
    /// AddListener does nothing until OnInit has set ShowObjView.
    /// </summary>
    void OnEnable()
    {
        AddListener();
    }

    void OnDisable()
    {
        RemoveListener();
    }

    /// <summary>
    /// Also drops the click handlers that OnInit added.
    /// </summary>
    void OnDestroy()
    {

        RemoveListener();
        _btn.onClick.RemoveAllListeners();
        _btn_visible.onClick.RemoveAllListeners();
    }
    public void OnInit(IModeData _tmdb, TreeMenuView _menuView)
    {

    }

    /// <summary>
    /// Sets the caption, using the ID when Name is empty. It then indents the label relative to
    /// _root's label and adds the eye and row click handlers.
    /// </summary>
    public void OnInit(TreeMenu _treeMenu, IModeData _tmdb, Transform _root)
    {
        this.TreeMenu = _treeMenu;
        List<IModeData> _listData = _tmdb.ChildData;
        ShowObjView = ShowObjectManager.Instance.GetObjectView(_tmdb.ID);
        string _id = _tmdb.ID;
        GameObject _bt = this.gameObject;
        string content = "";
        if (!string.IsNullOrEmpty(_tmdb.Name))
        {
            content = _tmdb.Name;
        }
        else
        {
            content = _tmdb.ID;
        }
        _bt.GetComponentInChildren<Text>().text = content;

        // Indent example: a parent label with offsetMin.x 20 gives this label 30. The value is the
        // same whether or not the node has children.
        if (_root != null)
        {
            //新增菜单层级Label左偏移量=父菜单层级Label左偏移量+10
            RectTransform _rootLabel = Util.FindChildTrans(_root.gameObject, "Label") as RectTransform;
            RectTransform _nowLabel = Util.FindChildTrans(this.gameObject, "Label") as RectTransform;
            float offsetMarginMin = _rootLabel.offsetMin.x + 10;
            if (_listData.Count > 0)
            {
                offsetMarginMin = _rootLabel.offsetMin.x + 10;
            }
            _nowLabel.offsetMin = new Vector2(offsetMarginMin, 0);
            _nowLabel.offsetMax = Vector2.zero;
        }

        _bt.SetActive(true);
        _btn = _bt.GetComponent<Button>();
        //显示隐藏
        Btn_Visible_Icon = Util.FindChildTrans(_bt, "Button_Visible_Icon");
        // The eye icon starts hidden for objects whose State is false. Otherwise it keeps the
        // prefab's state.
        if (!ShowObjView.State)
        {
            SetBtnVisibleIcon(false);
        }

        _btn_visible = Util.FindChildTrans(_bt, "Button_Visible").GetComponent<Button>();
        Btn_CheckMark = Util.FindChildTrans(_bt, "Button_Checkmark");
        // An active eye icon is read as "currently visible". Hiding works bottom-up: the
        // descendants are hidden before this node. Showing works the other way: this node first,
        // then its descendants.
        _btn_visible.onClick.AddListener(() =>
        {
            //隐藏
            if (Btn_Visible_Icon.gameObject.activeSelf)
            {
                RecursionList(_listData, (o) =>
                {//递归隐藏子模块
                    ShowObjectManager.Instance.HideObjects(new string[] { o.ToString() });
                });
                ShowObjectManager.Instance.HideObjects(new string[] { _id });
            }//显示
            else
            {
                ShowObjectManager.Instance.ShowObjects(new string[] { _id });
                RecursionList(_listData, (o) =>
                {//递归显示子模块
                    ShowObjectManager.Instance.ShowObjects(new string[] { o.ToString() });

                });

            }
        });
        Transform _foldIcon = Util.FindChildTrans(this.gameObject, "Icon_Fold");
        Transform _openIcon = Util.FindChildTrans(this.gameObject, "Icon_Open");
        _btn.onClick.AddListener(() =>
        {
            // dicMenuGroup holds an entry for this ID only while its child group is open.
            if (this.TreeMenu.dicMenuGroup.ContainsKey(_id))
            {
                // With the check mark hidden, the open group is destroyed and removed, the icons
                // switch back and the object is deselected. With the check mark shown, only
                // DisplayNormal is called and the group stays open.
                if (!Btn_CheckMark.gameObject.activeSelf)
                {
                    /*收起菜单*/
                    this.TreeMenu.dicMenuGroup[_id].Destroy();
                    this.TreeMenu.dicMenuGroup.Remove(_id);
                    _openIcon.gameObject.SetActive(true);
                    _foldIcon.gameObject.SetActive(false);
                    //物体取消选中状态
                    ShowObjectManager.Instance.UnSelectObject();

                }
                else
                {
                    ShowObjView.DisplayNormal();
                }
            }
            else
            {
                //新增菜单
                //打开子菜单
                if (_listData != null && _listData.Count != 0)
                {
                    TreeMenu _temp_treeMenu = new TreeMenu(_listData, _bt.transform);
                    this.TreeMenu.dicMenuGroup.Add(_id, _temp_treeMenu);
                    _temp_treeMenu.parentMenuGroup = this.TreeMenu;
                    _openIcon.gameObject.SetActive(false);
                    _foldIcon.gameObject.SetActive(true);
                }
                //选中物体
                ShowObjectManager.Instance.SelectObject(_id);
            }

            // After any click, refreshes the enclosing group through its Update. At the top level
            // parentMenuGroup is null and this is skipped.
            if (this.TreeMenu.parentMenuGroup != null)
            {
                this.TreeMenu.parentMenuGroup.Update();
            }

        });

    }
    /// <summary>
    /// 递归数据列表
    /// </summary>
    void RecursionList(List<IModeData> _tmdb, Action<object> _action)
    {
        // Post-order walk: for a node A with child B, the action receives B's ID before A's. The
        // IDs are passed as object, and the callers turn them back with ToString.
        for (int i = 0; i < _tmdb.Count; i++)
        {
            if (_tmdb[i].ChildData.Count > 0)
            {
                RecursionList(_tmdb[i].ChildData, _action);
            }

            if (_action != null)
            {
                _action(_tmdb[i].ID);
            }
        }
    }
    /// <summary>
    /// Both listener methods return early while ShowObjView has not been set by OnInit.
    /// </summary>
    void RemoveListener()
    {
        if (ShowObjView == null)
        {
            return;
        }
        ShowObjView.VisibleChanged -= SetBtnVisibleIcon;
        //显隐
        ShowObjView.SelectedChanged -= SetBtnCheckMark;

    }
    void AddListener()
    {
        if (ShowObjView == null)
        {
            return;
        }
        ShowObjView.VisibleChanged += SetBtnVisibleIcon; //显隐
        ShowObjView.SelectedChanged += SetBtnCheckMark;

    }
    /// <summary>
    /// Called from VisibleChanged with the new visible state.
    /// </summary>
    void SetBtnVisibleIcon(bool _flag)
    {
        Btn_Visible_Icon.gameObject.SetActive(_flag);
    }

    void SetBtnCheckMark(bool _flag)
    {
        Btn_CheckMark.gameObject.SetActive(_flag);
    }
    /// <summary>
    /// Destroys the whole row GameObject. OnDestroy then removes its event and click listeners.
    /// </summary>
    public void OnClear()
    {
        Destroy(this.gameObject);
    }

}


/// <summary>
/// Scroller cell for one tree row. Cells are reused for different rows, so SetData must unbind the
/// previous row's object before binding the new one.
/// </summary>
public class ModelTreeButtonView : SELBETO.TreeMenu.TreeButtonView
{
    IShowObjectView showObjView;
    //显示树结构
    public Transform levelIconOpen;
    public Transform levelIconClose;
    //显隐按钮
    public Button btn_visible;
    public GameObject btn_visible_icon;
    private IModeData modelData;

    /// <summary>
    /// 开始和选中文本
    /// </summary>
    protected Text Label;
    private bool isVisible;

    protected override void Awake()
    {
        base.Awake();
        // Uses the first Text among the children as the row label.
        Label = GetComponentInChildren<Text>();
    }

    #region 加载更新数据

    /// <summary>
    /// 设置二级菜单数据
    /// 在表的每一行数据生成对应的物体
    /// 构造界面
    /// </summary>
    public override void SetData(ITreeMenuData _data)
    {
        base.SetData(_data);
        // RemoveListener still sees the previous showObjView, so it must run before showObjView is
        // replaced below. Otherwise the old object's events would keep updating this reused cell.
        RemoveListener();
        // AddListener adds a fresh click handler on every SetData, so the old ones are removed
        // first.
        btn_visible.onClick.RemoveAllListeners();
        modelData = TreeViewData.Data;
        showObjView = ShowObjectManager.Instance.GetObjectView(ID);
        string _title = "";
        // For parent rows, the open/close icons follow GetTreeButtionAction, and when it is false
        // each child is passed to InitChildTreeButtionAction. Parents get one full-width space per
        // level and leaves two. For example, level 2 gives 2 spaces for a parent and 4 for a leaf.
        if (modelData.ChildData.Count > 0)
        {
            if (ShowObjectManager.Instance.GetTreeButtionAction(ID))
            {
                levelIconOpen.gameObject.SetActive(false);
                levelIconClose.gameObject.SetActive(true);
            }
            else
            {
                levelIconOpen.gameObject.SetActive(true);
                levelIconClose.gameObject.SetActive(false);
                var list = modelData.ChildData;
                for (var i = 0; i < list.Count; i++)
                {
                    ShowObjectManager.Instance.InitChildTreeButtionAction(list[i].ID);
                }
            }
            for (int i = 0; i < TreeViewData.Level; i++)
            {
                _title += "　";
            }
        }
        else
        {
            //没有子菜单
            levelIconOpen.gameObject.SetActive(false);
            levelIconClose.gameObject.SetActive(false);
            for (int i = 0; i < TreeViewData.Level; i++)
            {
                _title += "　　";
            }
        }

        // Name falls back to ID, so the label is never only indentation.
        if (string.IsNullOrEmpty(Name))
        {
            Name = ID;
        }
        Label.text = _title + Name;
        AddListener();
        // The icon and isVisible are seeded from the current State because VisibleChanged only
        // reports later changes.
        SetVisibleIconState(showObjView.State);
        isVisible = showObjView.State;


    }

    /// <summary>
    /// 点击树菜单时进行添加删除子类
    /// </summary>
    protected override void RegistButtonEvent()
    {

        // Every click selects the object and calls SetTreeButtionAction before any expanding or
        // folding.
        ShowObjectManager.Instance.SelectObject(ID);
        ShowObjectManager.Instance.SetTreeButtionAction(ID);
        // Expanding inserts the children right after this row at Level + 1 and keeps the created
        // rows. Folding first calls HideChidren on each of those rows, then removes them from the
        // list.
        if (TreeViewData.Data.ChildData.Count > 0)   //是否是父菜单
        {
            //打开子菜单 根据当前索引位置添加数据列表  先从父菜单数据+1创建
            if (TreeViewData.IsFold)
            {
                // Example: for this row at index 3 with two children, the children land at 4 and
                // 5, and every later row shifts down by two.
                TreeViewData.ChildrenMenuList = TreeViewData.TreeMenuController.InsertData<IModeData, SELBETO.TreeMenu.TreeCellMenuData>(TreeViewData.Data.ChildData, Index, TreeViewData.Level + 1);
                TreeViewData.IsFold = false;
            }
            else //收起子菜单
            {
                if (TreeViewData.ChildrenMenuList != null && TreeViewData.ChildrenMenuList.Count > 0)
                {
                    foreach (var menuData in TreeViewData.ChildrenMenuList)
                    {
                        ((SELBETO.TreeMenu.TreeCellMenuData)menuData).HideChidren();  //调用子数据中 隐藏子菜单的方法
                    }

                    TreeViewData.TreeMenuController.RemoveData(TreeViewData.ChildrenMenuList);  //数据源中移除子菜单数据
                }
                TreeViewData.IsFold = true;
            }
        }

    }

    private void OnEnable()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes from the object view this cell is currently bound to.
        RemoveListener();
        btn_visible.onClick.RemoveAllListeners();
    }

    #endregion

    #region 检测菜单是否应该被选中和改变显示隐藏按钮

    private void AddListener()
    {
        btn_visible.onClick.AddListener(() =>
        {
            // isVisible follows the last VisibleChanged report, so each click flips the object
            // relative to that state.
            if (isVisible)
            {
                ShowObjectManager.Instance.HideObjects(new string[] { ID });
            }
            else
            {
                ShowObjectManager.Instance.ShowObjects(new string[] { ID });
            }
        });

        // The click handler is added even without an object view. Only the event subscriptions
        // need one.
        if (showObjView == null)
        {
            return;
        }
        showObjView.VisibleChanged += SetVisibleIconState;
        showObjView.SelectedChanged += SetModelSelected;
    }

    private void RemoveListener()
    {
        if (showObjView == null)
        {
            return;
        }
        showObjView.VisibleChanged -= SetVisibleIconState;
        showObjView.SelectedChanged -= SetModelSelected;
    }

    /// <summary>
    /// 设置图片可视
    /// </summary>
    private void SetVisibleIconState(bool _state)
    {
        // Tolerates a prefab whose icon is not assigned, while isVisible is still tracked.
        if (btn_visible_icon != null)
        {
            btn_visible_icon.SetActive(_state);
        }

        isVisible = _state;
    }

    /// <summary>
    /// 选中时回调
    /// </summary>
    private void SetModelSelected(bool _state)
    {

    }

    #endregion
}

/// <summary>
/// Serves as the scroller's delegate. All rows live in one flat list in display order, and after
/// every change each row's Index equals its position in that list.
/// </summary>
public class TreeMenuController : IEnhancedScrollerDelegate
{
    public EnhancedScroller scroller;

    private SimpleList<ITreeMenuData> _data;
    private EnhancedScrollerCellView cellViewPrefab;

    public void OnInit(EnhancedScrollerCellView _cellViewPrefab, EnhancedScroller _scroller)
    {
        _data = new SimpleList<ITreeMenuData>();
        cellViewPrefab = _cellViewPrefab;
        scroller = _scroller;
        scroller.Delegate = this;
    }


    /// <summary>
    /// 加载最外层数据
    /// _list 在分类界面就是加载当前类型的所有物体，首次加载
    /// 在菜单界面 加载最外层物体
    /// T 是当前TreeMenuData的子类数据　
    /// U 基类为TreeMenuData<T> 它的子类，也是TreeMenuData<T> ->TreeMenu.TreeCellMenuData
    /// </summary>
    public void LoadData<T, U>(List<T> _list) where U : SELBETO.TreeMenu.TreeMenuData<T>, new()
    {
        // Appends level-0 rows after whatever the list already holds. ReLoad then overwrites the
        // Index values set here.
        for (int i = 0; i < _list.Count; i++)
        {
            int index = i;
            T data = _list[i];

            _data.Add(new U()
            {
                TreeMenuController = this,
                Index = index,
                Level = 0,
                Data = data
            });
        }

        ReLoad();
    }

    /// <summary>
    /// 生成子菜单数据
    /// </summary>
    /// <param name="_list">子数据列表</param>
    /// <param name="_index">插入点</param>
    /// <param name="_level">当前菜单级别</param>
    public List<ITreeMenuData> InsertData<T, U>(List<T> _list, int _index, int _level) where U : SELBETO.TreeMenu.TreeMenuData<T>, new()
    {
        List<ITreeMenuData> _insertDataList = new List<ITreeMenuData>();
        for (int i = 0; i < _list.Count; i++)
        {
            // Example: _index 3 puts the first child at 4 and the second at 5, keeping the
            // children in order right after their parent.
            int index = _index + i + 1;
            T data1 = _list[i];
            ITreeMenuData data = null;
            data = new U()
            {
                TreeMenuController = this,
                Index = index,
                Level = _level,
                Data = _list[i]
            };

            _data.Insert(index, data);
            _insertDataList.Add(data);
        }
        // ReLoad renumbers every row, so the rows after the insertion point get their shifted
        // positions.
        ReLoad(); //列表会刷新
        return _insertDataList;

    }

    /// <summary>
    /// 移除数据
    /// </summary>
    public void RemoveData(List<ITreeMenuData> _list)
    {
        // Removes the rows by reference, then renumbers and reloads the same way ReLoad does.
        for (int i = 0; i < _list.Count; i++)
        {
            _data.Remove(_list[i]);
        }

        for (int i = 0; i < _data.Count; i++)
        {
            _data[i].Index = i;
        }

        scroller.ClearAll();
        scroller.ReloadData();
    }

    /// <summary>
    /// 所有数据源重新排序后，刷新显示
    /// </summary>
    private void ReLoad()
    {
        for (int i = 0; i < _data.Count; i++)
        {
            _data[i].Index = i;
        }

        // ClearAll followed by ReloadData makes the scroller query the count and the cells again,
        // so each visible cell gets SetData with the renumbered rows.
        scroller.ClearAll();
        scroller.ReloadData();
    }

    public void Clear()
    {
        // Empties the rows only. The scroller is not reloaded here.
        _data.Clear();
    }


    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row has the same fixed height of 40.
        return 40;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        ITreeButtonView cell = null;
        // Gets a cell of the prefab type from the scroller. When it implements ITreeButtonView, it
        // is bound to the row at dataIndex through SetData.
        cell = scroller.GetCellView(cellViewPrefab) as ITreeButtonView;
        if (cell != null)
        {
            cell.SetData(_data[dataIndex]);
        }
        return (EnhancedScrollerCellView)cell;
    }
}
