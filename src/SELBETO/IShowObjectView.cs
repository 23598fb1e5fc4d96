/*
 * Describes a shown object's view: its identity, level, visibility and drag state, its GameObject
 * and scene object, highlight, transparency and sign-label switches, and callbacks fired as an
 * Action<bool>.
 */
using System;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 显示对象视图接口（ShowObjectViewBase 实现）
    /// </summary>
    public interface IShowObjectView
    {
        string ID { get; set; }

        string Index { get; set; }

        string Name { get; set; }

        int Level { get; set; }

        bool State { get; set; }

        bool IsDragEnable { get; set; }

        /// <summary>
        /// These two states have no setters here; the interface changes them through
        /// SetTransparent/SetNoTransparent and ShowSignLabel/HideSignLabel.
        /// </summary>
        bool TransparentState { get; }

        bool SignLabelState { get; }

        GameObject GameObject { get; }

        Transform Transform { get; }

        ISceneObject SceneObject { get; }

        Action<bool> VisibleChanged { get; set; }

        Action<bool> SelectedChanged { get; set; }

        void DisplayHighLight();

        void DisplayNormal();

        void Show();

        void Hide();

        void ShowAll();

        void SetTransparent();

        void SetNoTransparent();

        void ShowSignLabel();

        void HideSignLabel();

        void OnReset();
    }
}
