/*
 * Shows a tree of TreeMenuData in a recycling EnhancedScroller by flattening the visible nodes
 * into one list of TreeMenuCell rows. TreeMenuController is the scroller's delegate and hands out
 * the row count, the row size and a TreeMenuButtonView per row. Clicking a parent row calls
 * InsertData, which inserts its children after it or removes its whole subtree, renumbers the rows
 * and reloads. Clicking a WORD leaf flips its highlight and records it in the static dictionary,
 * which SetData reads back whenever a recycled view gets a row.
 */
using System.Collections.Generic;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Loxodon.Framework.Services;
using Loxodon.Framework.Localizations;
using DataBinding = Loxodon.Framework.Binding.DataBinding;
using Loxodon.Framework.Observables;
using Loxodon.Framework.ViewModels;
using Loxodon.Framework.Binding;
using TouchScript.Gestures;
using SELBETO.UI;

namespace SELBETO.Anatomy
{

    /// <summary>
    /// One recycled row of the tree menu. It indents by Level, shows fold arrows for parents or a
    /// type icon for leaves, and for WORD leaves toggles a highlight image. That state is stored in
    /// the controller's shared dictionary, keyed by the row's menu id.
    /// </summary>
    public class TreeMenuButtonView : EnhancedScrollerCellView
    {
        public RectTransform nameT;
        public RectTransform arrow_fold;
        public RectTransform arrow_unfold;
        Text nameText;

        public TreeMenuController controller;
        public Button button;
        public Image image;
        public TreeMenuCell menuData;
        int level;
        public Transform icon_image;
        public Transform icon_audio;
        public Transform icon_model;
        public Transform icon_video;
        public Transform icon_word;
        public Transform icon_url;
        public Transform icon_anim;

        /// <summary>
        /// The highlight of a WORD row is the active state of image's GameObject; reading and
        /// writing go straight to it.
        /// </summary>
        public bool imageActive
        {
            get { return image.gameObject.activeSelf; }
            set
            {
                image.gameObject.SetActive(value);
            }
        }

        public void SetData(TreeMenuCell _menuData)
        {
            // A recycled view may still show the icon of its previous row, so every icon is hidden
            // by zero scale before this row's icon is shown.
            icon_image.transform.localScale = Vector3.zero;
            icon_audio.transform.localScale = Vector3.zero;
            icon_model.transform.localScale = Vector3.zero;
            icon_video.transform.localScale = Vector3.zero;
            icon_word.transform.localScale = Vector3.zero;
            icon_url.transform.localScale = Vector3.zero;
            icon_anim.transform.localScale = Vector3.zero;

            menuData = _menuData;
            nameText.text = menuData.treeMenuData.Name;
            level = menuData.Level;

            // The indent is 20 per level. The label starts at Level * 20 + 50, so Level 1 gives 70
            // and Level 2 gives 90, and the arrows sit at Level * 20 + 20, so 40 and 60.
            nameT.offsetMin = new Vector2(level * 20 + 50, 0f);
            if (menuData.treeMenuData.Child.Count > 0)
            {
                arrow_unfold.anchoredPosition = new Vector3(level * 20 + 20, 0f);
                arrow_fold.anchoredPosition = new Vector3(level * 20 + 20, 0f);
                // A folded parent (IsFold true, the default) shows arrow_unfold. After InsertData
                // expands it, IsFold is false and arrow_fold shows instead.
                if (menuData.IsFold)
                {
                    arrow_unfold.localScale = Vector3.one;
                    arrow_fold.localScale = Vector3.zero;
                }
                else
                {
                    arrow_unfold.localScale = Vector3.zero;
                    arrow_fold.localScale = Vector3.one;
                }
            }
            else
            {
                // Leaves show no arrow, and a Type outside the seven cases below shows no icon
                // either.
                arrow_unfold.localScale = Vector3.zero;
                arrow_fold.localScale = Vector3.zero;
                string type = _menuData.treeMenuData.Type;
                switch (type)
                {
                    case "AUDIO": icon_audio.transform.localScale = Vector3.one; break;
                    case "PIC": icon_image.transform.localScale = Vector3.one; break;
                    case "WORD": icon_word.transform.localScale = Vector3.one; break;
                    case "MODEL": icon_model.transform.localScale = Vector3.one; break;
                    case "VIDEO": icon_video.transform.localScale = Vector3.one; break;
                    case "URL": icon_url.transform.localScale = Vector3.one; break;
                    case "ANIM": icon_anim.transform.localScale = Vector3.one; break;
                }
            }
            // Runs after menuData is assigned, because OnEnable1 reads its Type and its id. The key
            // is the menu id, so the stored state stays with the item when rows above it are
            // inserted or removed.
            OnEnable1();
        }

        void Awake()
        {
            // GetComponentInChildren also checks this object itself and returns the first Text it
            // finds, so the label has to be the first Text in the hierarchy.
            nameText = GetComponentInChildren<Text>();
            
            button.onClick.AddListener(delegate
            {
                if (menuData.treeMenuData.Child.Count > 0)
                {
                    Debug.Log("==========插入数据============");
                    controller.InsertData(menuData);
                }
                else
                {
                    if( menuData.treeMenuData.Type == "WORD") 
                    {
                        // When IsMultiSelect returns true (RightMultiBtnActive is false), every
                        // other visible highlight and stored id is dropped first, so only this row
                        // can stay selected. Its own entry is kept.
                        if (controller != null && controller.IsMultiSelect())
                        {
                            controller.ClearButtonSelect(menuData.treeMenuData.Id);
                        }
                        imageActive = !imageActive;
                        // The new state is stored by menu id, so it survives this view being
                        // recycled for another row.
                        controller.AddButtonName(menuData.treeMenuData.Id, imageActive);
                    }
                    if (controller.ButtonClickEvent != null)
                    {
                        controller.ButtonClickEvent(menuData);
                        // Model state is synced only for WORD leaves, and only when a
                        // ButtonClickEvent handler is set.
                        if (menuData.treeMenuData.Type == "WORD")
                         {
                             Singleton<ModelMenuMsgControl>.Instance.SetModelState(menuData.treeMenuData.Id,imageActive);//模型目录状态恢复
                         }
                    }
                }

            });
        }

        void OnEnable1()
        {
            // A stored true turns the highlight on, a stored false leaves it as it is, and no
            // entry turns it off. GetItemValue is reached only after the key check, since it
            // indexes the dictionary directly.
            if (controller.isContainsKey(menuData.treeMenuData.Id))
            {
                if (controller.GetItemValue(menuData.treeMenuData.Id) == true)
                {
                    imageActive = true;
                    active = true;
                }
            }
            else
            {
                imageActive = false;
            }
            // Non-WORD rows get a fixed highlighted and pressed color, while the normal and
            // disabled colors are carried over from the button's current ColorBlock.
            if (menuData.treeMenuData.Type != "WORD")
            {
                ColorBlock _colorBlock = new ColorBlock();
                _colorBlock.normalColor = button.colors.normalColor;
                _colorBlock.highlightedColor = new Color(0.1333333f,0.6901961f,0.5529412f);
                _colorBlock.pressedColor = _colorBlock.highlightedColor;
                _colorBlock.disabledColor = button.colors.disabledColor;
                _colorBlock.colorMultiplier = 1.0f;
                button.colors = _colorBlock;
            }
        }
        
        void OnDisable()
        {
            // A view that is disabled drops its highlight, so it starts plain when reused; SetData
            // restores the stored state.
            imageActive = false;
        }
    }

    /// <summary>
    /// Owns the flat row list behind the scroller and the record of which parents are expanded. It
    /// has to exist before any row is shown, because the constructor makes it the scroller's
    /// delegate.
    /// </summary>
    public class TreeMenuController : IEnhancedScrollerDelegate, System.IDisposable
    {
        /// <summary>
        /// This is static, so every controller shares it. Keys are the rows' menu ids.
        /// </summary>
        public static Dictionary<string,bool> curClickModelSelectedButtonName = new Dictionary<string, bool>();//存储当前点击的模型 对应的按钮是否选中
        public System.Action<object> ButtonClickEvent = null;
        /// <summary>
        /// The visible rows in display order. After every load, insert or removal, each cell's
        /// Index equals its position.
        /// </summary>
        private SimpleList<TreeMenuCell> menuCellList = new SimpleList<TreeMenuCell>();
        /// <summary>
        /// The key is the id of an expanded parent and the value is the child cells it inserted; a
        /// present key is what marks the parent as expanded.
        /// </summary>
        private Dictionary<string, List<TreeMenuCell>> dicMenuData = new Dictionary<string, List<TreeMenuCell>>();
        public EnhancedScroller scroller;
        public EnhancedScrollerCellView CellViewPrefab;

        public TreeMenuController(EnhancedScroller _scroller, EnhancedScrollerCellView _cellViewPrefab)
        {
            scroller = _scroller;
            scroller.Delegate = this;
            this.CellViewPrefab = _cellViewPrefab;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            TreeMenuButtonView cellView = scroller.GetCellView(CellViewPrefab) as TreeMenuButtonView;
            cellView.controller = this;
            // ModelMenuMsgControl finds the cell of a row by this name.
            cellView.name = "Cell " + dataIndex.ToString();
            // Keeps Index in step with the position the scroller asks for, so InsertData places
            // children right after this row.
            menuCellList[dataIndex].Index = dataIndex;
            cellView.SetData(menuCellList[dataIndex]);
            return cellView;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row is 60 units high; the scroller uses this for layout and scrolling.
            return 60f;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return menuCellList.Count;
        }

        /// <summary>
        /// Finds the first row with this menu id by linear search and returns its index over the
        /// row count, e.g. index 5 of 20 rows gives 0.25. No match gives index 0 and a ratio of 0,
        /// and an empty list gives 0f / 0, which is NaN.
        /// </summary>
        public float GetRatioBy(string id, out int index)
        {
            index = 0;
            for (int i = 0; i < menuCellList.Count; i++)
            {
                Debug.Log(menuCellList[i].treeMenuData.Id + "===" + id);
                if (menuCellList[i].treeMenuData.Id.Equals(id))
                {
                    Debug.Log(menuCellList[i].treeMenuData.Id + "----" + id);
                    index = i;
                    break;
                }
            }
            return (float)index / menuCellList.Count;
        }

        /// <summary>
        /// Appends root rows at Level 1 and keeps rows already present, so loading twice without
        /// Clear shows the roots twice.
        /// </summary>
        public void LoadData(List<TreeMenuData> _dat)
        {
            for (int i = 0; i < _dat.Count; i++)
            {
                TreeMenuCell menuCell = new TreeMenuCell
                {
                    Index = i,
                    Level = 1,
                    treeMenuData = _dat[i]
                };
                menuCellList.Add(menuCell);
            }
            
            // The new cells got Index values starting from 0, so the whole list is renumbered to
            // match positions after appending.
            for (int i = 0; i < menuCellList.Count; i++)
            {
                menuCellList[i].Index = i;
            }
            scroller.ClearAll();
            scroller.ReloadData();
        }

        public TreeMenuCell GetData(int index)
        {
            if (menuCellList.Count > index)
            {
                return menuCellList[index];
            }
            return null;
        }

        /// <summary>
        /// Toggles a parent. With no key in dicMenuData its children are inserted; otherwise its
        /// subtree is removed. E.g. a parent at Index 3 with two children puts them at 4 and 5, one
        /// Level deeper, and the row that was at 4 moves to 6.
        /// </summary>
        public void InsertData(TreeMenuCell _cellDat)
        {
            string id = _cellDat.treeMenuData.Id;
            int index = _cellDat.Index + 1;

            if (dicMenuData.ContainsKey(id) == false)
            {
                Debug.Log("添加的ID：" + id);
                dicMenuData.Add(id, new List<TreeMenuCell>());
                var data = _cellDat.treeMenuData.Child;
                // With a null Child list the key is already recorded, but the method returns
                // before IsFold changes or the scroller reloads.
                if (data == null) { return; }
                for (int i = 0; i < data.Count; i++)
                {
                    TreeMenuCell menuCell = new TreeMenuCell
                    {
                        Level = _cellDat.Level + 1,
                        Index = (_cellDat.Index + i + 1), 
                        treeMenuData = data[i]
                    };

                    Debug.Log("添加的item_name：" + menuCell.treeMenuData.Name);
                    menuCellList.Insert(index + i, menuCell);
                    dicMenuData[id].Add(menuCell);
                }
                _cellDat.IsFold = false;
            }
            else
            {
                Debug.Log("删除的ID：" + id);
                RemoveData(id);
                _cellDat.IsFold = true;
            }
            for (int i = 0; i < menuCellList.Count; i++)
            {
                menuCellList[i].Index = i;
            }

            scroller.ClearAll();
            scroller.ReloadData();
        }
        /// <summary>
        /// Removes a parent's inserted children and, depth first, the children of any of them that
        /// are expanded. Collapsing a node therefore also forgets the expanded state of everything
        /// under it. Unknown ids do nothing.
        /// </summary>
        public void RemoveData(string _id)
        {
            if (dicMenuData.ContainsKey(_id))
            {
                var data = dicMenuData[_id];

                for (int i = 0; i < data.Count; i++)
                {
                    if (data[i] != null && dicMenuData.ContainsKey(data[i].treeMenuData.Id))
                    {
                        RemoveData(data[i].treeMenuData.Id);
                    }
                    menuCellList.Remove(data[i]);
                    if (data[i] != null)
                    {
                        data[i].Dispose();
                    }
                    data[i] = null;
                }
                dicMenuData.Remove(_id);
            }
        }

        /// <summary>
        /// Resets to an empty tree. It disposes and drops all rows, clears the scroller, forgets
        /// expanded parents and empties the shared static selection dictionary, which every
        /// controller shares.
        /// </summary>
        public void Clear()
        {
            Debug.Log("清空");
            for (int i = 0; i < menuCellList.Count; i++)
            {
                menuCellList[i].Dispose();
            }
            menuCellList.Clear();
            scroller.ClearAll();
            dicMenuData.Clear();
            ClearButtonName();
            curClickModelSelectedButtonName.Clear();//清空当前点击的模型 对应的目录是否选中
        }

        /// <summary>
        /// 设置选中对象状态
        /// </summary>
        /// <param name="obj">点击的模型对象</param>
        public void ClickObjectToOtherState(object obj,bool op)
        {
            if (obj != null)
            {
                if (obj.GetType() != typeof(GameObject)) return;
                GameObject tempGo = (GameObject)obj;
                Debug.Log("==点击对象：" + tempGo);
                ModelRealtaionInfoList tempInfo = MonoSingleton<AnatomyManager>.Instance.CurrentModelControl.ModelRealtaionInfoList;
                if (tempInfo == null) return;
                string tempId = null;
                // Looks up the relation entry whose Id equals the object's name and passes its
                // ResumeId on; with no match tempId stays null and null is passed.
                for (int i = 0; i < tempInfo.InfoList.Count; i++)
                {
                    if (tempInfo.InfoList[i].Id.Equals(tempGo.name))
                    {
                        tempId = tempInfo.InfoList[i].ResumeId;
                        break;
                    }
                }

                Singleton<ModelMenuMsgControl>.Instance.GetIDByClickModel(tempId, op);
            }else
            {
                // A null object clears every stored selection and hides every visible highlight.
                ClearButtonName();//清空名字列表
                ClearButtonSelect();
            }
        }
        
        #region 按钮选中状态
        public void ClearButtonName()
        {
            curClickModelSelectedButtonName.Clear();
        }

        public void AddButtonName(string _name, bool op)
        {
            if (curClickModelSelectedButtonName.ContainsKey(_name))
            {
                curClickModelSelectedButtonName[_name] = op;
                Debug.Log(op + "=-=-=-=-=-=-=:");
            }
            else
            {
                curClickModelSelectedButtonName.Add(_name, op);
                Debug.Log("=-=-=-=-=-=-=:" + curClickModelSelectedButtonName.Count);
            }

        }

        public bool isContainsKey(string _name)
        {
            if (curClickModelSelectedButtonName.ContainsKey(_name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id without an entry, which is why OnEnable1 checks
        /// isContainsKey first.
        /// </summary>
        public bool GetItemValue(string _name)
        {
            return curClickModelSelectedButtonName[_name];
        }

        /// <summary>
        /// Visible rows whose menu id is not _name lose their highlight. The _name row loses it
        /// only if its stored value is false. Every other key is removed, and the _name key is
        /// also removed when op is false. A null _name hides all rows and empties the dictionary.
        /// </summary>
        public void ClearButtonSelect(string _name = null, bool op = true)
        {
            Debug.Log("-=-=-=:" + _name);
            // GetComponentsInChildren skips inactive objects by default, so only views active
            // under the content are touched; stored entries for rows off screen are handled by the
            // key loop below.
            TreeMenuButtonView[] views = scroller.ScrollRect.content.GetComponentsInChildren<TreeMenuButtonView>();
            for (int i = 0; i < views.Length; i++)
            {
                if (_name != views[i].menuData.treeMenuData.Id)
                {
                    views[i].imageActive = false;
                }
                else
                {
                    if (curClickModelSelectedButtonName.ContainsKey(_name) && curClickModelSelectedButtonName[_name] == false)
                    {
                        views[i].imageActive = false;
                    }
                }
            }
            if (_name != null)
            {
                // Keys are collected first and removed afterwards, because removing from a
                // Dictionary while enumerating it throws InvalidOperationException.
                List<string> _key = new List<string>();
                foreach (var item in curClickModelSelectedButtonName)
                {
                    Debug.Log("-=-存入:" + item.Key);
                    if (item.Key != _name)
                    {
                        _key.Add(item.Key);
                    }
                    else
                    {
                        if (!op)
                        {
                            _key.Add(item.Key);
                        }
                    }

                }
                for (int j = 0; j < _key.Count; j++)
                {
                    Debug.Log("-=-=移除:" + _key[j]);
                    curClickModelSelectedButtonName.Remove(_key[j]);
                }
                _key.Clear();
            }
            else
            {
                curClickModelSelectedButtonName.Clear();
            }



        }

        public bool IsMultiSelect()
        {
            return !ViewModelBinder.Get<AnatomyViewModel>().RightMultiBtnActive.Value;
        }
        #endregion

        /// <summary>
        /// The names compared here are GameObject names, which GetCellView sets to "Cell " plus the
        /// row index, e.g. "Cell 3". A matching view that is highlighted loses its highlight.
        /// </summary>
        public void ClearLastSelect( string _name = null)
        {
            TreeMenuButtonView[] views = scroller.ScrollRect.content.GetComponentsInChildren<TreeMenuButtonView>();
            for (int i = 0; i < views.Length; i++)
            {
                if (_name == views[i].name&&views[i].imageActive)
                {
                    views[i].imageActive = false;
                    
                }

            }
        }

        #region 释放资源
        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// The flag makes a second call do nothing. Clear runs before the scroller reference is
        /// dropped, because it calls scroller.ClearAll.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                Clear();
                scroller = null;
                CellViewPrefab = null;
                ButtonClickEvent = null;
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
