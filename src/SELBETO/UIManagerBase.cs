/*
 * Contract for a page manager: it is initialised with a path that UIPath reads back, then shows,
 * hides or refreshes pages by view name, with optional completion callbacks.
 */
using System;

namespace SELBETO
{
    /// <summary>
    /// 页面管理器接口（UIManager 二维页面、VRUIManager 三维页面）
    /// </summary>
    public interface UIManagerBase
    {
        string UIPath { get; }

        void Initialize(string _uiPath);

        void Clear();

        void ShowUI(string _viewName, object _uiData, object _posData, Action _onCompleted);

        void HideUI(string _viewName, Action _onCompleted = null);

        void UpdateUI(string _viewName, object _uiData = null);
    }
}
