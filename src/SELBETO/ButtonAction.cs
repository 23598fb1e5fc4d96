/*
 * Holds the data for one toolbar entry: a display name, an icon given as a sprite or a path, and
 * what happens when it is used. Each constructor except the parameterless one sets exactly one of
 * these: a one-argument action, a three-argument action or a list of child entries. IsOn starts
 * false in every constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO
{
    /// <summary>
    /// 工具栏按钮
    /// </summary>
    public class ButtonAction: SELBETO.ButtonActionBase
    {
        public enum ButtonType { Button,Line}
        /// <summary>
        /// 类型
        /// </summary>
        public ButtonType Type;
        /// <summary>
        /// 按钮方法
        /// </summary>
        public Action<object, GameObject,GameObject> BtnAction;
        /// <summary>
        /// 子按钮列表
        /// </summary>
        public List<ButtonAction> ChildButton;
        /// <summary>
        /// 是否激活
        /// </summary>
        public bool IsOn;

        /// <summary>
        /// This is the only constructor that sets Type to Line. Every other constructor leaves Type
        /// at its default value, which is Button because it is the enum's first member.
        /// </summary>
        public ButtonAction()
        {
            Type = ButtonType.Line;
            IsOn = false;
        }

        public ButtonAction(string _name, Action<object> _action)
        {
            Name = _name;
            Icon = null;
            Action = _action;
            IsOn = false;
        }

        public ButtonAction(string _name, Sprite _icon, Action<object> _action)
        {
            Name = _name;
            Icon = _icon;
            Action = _action;
            IsOn = false;
        }

        public ButtonAction(string _name, string _iconPath, Action<object> _action)
        {
            Name = _name;
            IconPath = _iconPath;
            Action = _action;
            IsOn = false;
        }

        public ButtonAction(string _name, string _iconPath,Action<object,GameObject,GameObject> _action)
        {
            Name = _name;
            IconPath = _iconPath;
            BtnAction = _action;
            IsOn = false;
        }

        public ButtonAction(string _name, string _iconPath, List<ButtonAction> _childButton)
        {
            Name = _name;
            IconPath = _iconPath;
            ChildButton = _childButton;
            IsOn = false;
        }

    }
}
