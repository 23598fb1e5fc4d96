/*
 * Wraps one thumbnail prefab instance in the notes screen. The constructor finds the preview
 * button, the name input field, the selection toggle and the preview button's image, then Init
 * forwards their events to three public callback fields. Each callback is checked for null when
 * its event fires, so an owner can assign or clear them at any time after construction.
 * ActiveEditor and DisactiveEditor switch between preview mode and rename-and-select mode, and
 * Destroy clears the callbacks before destroying the prefab instance.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TouchScript.Gestures;
using System;

namespace SELBETO
{
    /// <summary>
    /// 笔记界面显示的缩略图对象
    /// </summary>
    public class ThumbImagePanel : IDisposable
    {
        /// <summary>
        /// 在笔记界面中的ID
        /// </summary>
        public string ID;
        /// <summary>
        /// 控制面板
        /// </summary>
        public GameObject Panel;
        /// <summary>
        /// 预览按钮
        /// </summary>
        Button button_Preview;
        /// <summary>
        /// 图片名称输入框
        /// </summary>
        InputField ImageNameInputField;
        /// <summary>
        /// 选择按钮
        /// </summary>
        Toggle Button_Selected;
        /// <summary>
        /// 缩略图图片
        /// </summary>
        Image thumbSprite;

        private string mImageName;
        /// <summary>
        /// 图片名称
        /// </summary>
        public string ImageName
        {
            get
            {
                // Returns only what the setter stored; text typed into the field is reported
                // through InputEndEditAction and never written back here.
                return mImageName;
            }
            set
            {
                mImageName = value;
                ImageNameInputField.text = value;
            }
        }
        /// <summary>
        /// 缩略图
        /// </summary>
        public Sprite ThumbImage
        {
            set
            {
                // Same effect as SetThumbImage: the sprite is shown on the preview button's own
                // Image.
                thumbSprite.sprite = value;
            }
        }

        public ThumbImagePanel(GameObject _panel)
        {
            this.Panel = _panel;
            button_Preview = Util.FindChildTrans(Panel, "Button_Preview").GetComponent<Button>();
            ImageNameInputField = Util.FindChildTrans(Panel, "InputField").GetComponent<InputField>();
            Button_Selected = Util.FindChildTrans(Panel, "Button_Selected").GetComponent<Toggle>();
            thumbSprite = button_Preview.GetComponent<Image>();

            Init();
        }

        private void Init()
        {
            Button_Selected.onValueChanged.AddListener((p) => { if (SelectedButtonAction != null) SelectedButtonAction(p); });
            ImageNameInputField.onEndEdit.AddListener((o) => { if (InputEndEditAction != null) InputEndEditAction(o);});
            button_Preview.onClick.AddListener(()=> { if (PriviewButtonAction != null) PriviewButtonAction(); });
        }

        public void Dispose()
        {
            // DestroyImmediate removes the instance right away rather than at the end of the
            // frame; the callbacks are left in place, and Destroy clears them first.
            GameObject.DestroyImmediate(Panel);
        }
        /// <summary>
        /// 设置缩略图
        /// </summary>
        /// <param name="_sprite"></param>
        public void SetThumbImage(Sprite _sprite)
        {
            thumbSprite.sprite = _sprite;
        }
        
        /// <summary>
        /// 激活编辑面板
        /// </summary>
        public void ActiveEditor()
        {
            // Setting isOn raises onValueChanged when the state changes, so a panel that was
            // selected reports SelectedButtonAction(false) here; preview stays disabled while
            // editing.
            Button_Selected.isOn = false;
            button_Preview.interactable = false;
            ImageNameInputField.interactable = true;
            Button_Selected.gameObject.SetActive(true);
        }
        /// <summary>
        /// 关闭编辑面板
        /// </summary>
        public void DisactiveEditor()
        {
            button_Preview.interactable = true;
            ImageNameInputField.interactable = false;
            Button_Selected.gameObject.SetActive(false);
        }

        public void OnSelect(bool _isOn)
        {
            // This goes through the same toggle, so the owner's SelectedButtonAction also fires
            // when the state changes.
            Button_Selected.isOn = _isOn;
        }

        public void Destroy()
        {
            SelectedButtonAction = null;
            InputEndEditAction = null;
            PriviewButtonAction = null;
            Dispose();
        }

        #region  事件
        /// <summary>
        /// 回调被选上
        /// </summary>
        public Action<bool> SelectedButtonAction;
        /// <summary>
        /// 名称输入框结束输入
        /// </summary>
        public Action<string> InputEndEditAction;
        /// <summary>
        /// 回调预览按钮
        /// </summary>
        public Action PriviewButtonAction;
        #endregion

    }
}
