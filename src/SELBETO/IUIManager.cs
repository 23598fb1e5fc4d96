/*
 * Initialize takes the UI path; ShowUIView opens a view of type T, with an optional completion
 * callback.
 */
using System;
using SELBETO.UI;

namespace SELBETO
{
    /// <summary>
    /// 页面管理服务接口（UIManager 实现，MVVMTestRoot 从应用上下文取得）
    /// </summary>
    public interface IUIManager
    {
        void Initialize(string _uiPath);

        void ShowUIView<T>(Action _onCompleted = null) where T : UIViewBase, new();
    }
}
