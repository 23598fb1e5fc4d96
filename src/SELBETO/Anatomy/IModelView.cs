/*
 * Declares a disposable model part with an ID and a transform that can be shown, hidden and
 * highlighted.
 */
using System;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 模型视图接口：一个可显示、隐藏、高亮的模型部件
    /// </summary>
    public interface IModelView : IDisposable
    {
        string ID { get; }

        Transform Trans { get; }

        void Show();

        void Hide();

        void SetHighlight();

        void SetNoHighlight();
    }
}
