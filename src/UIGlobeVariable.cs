/*
 * Static, shared settings that other views read: button action lists for the right toolbar, the
 * top bar and the self-built bar, plus a module name and help and video paths. Clear empties all
 * three lists in place and sets every string to empty.
 */
using System.Collections.Generic;
using SELBETO;

/// <summary>
/// 全局变量
/// </summary>
public class UIGlobeVariable
{
    /// <summary>
    /// Constructing an instance swaps in a new, empty RightButtonActions list. A RightToolBar that
    /// has already run InitView keeps its reference to the earlier list.
    /// </summary>
    public UIGlobeVariable()
    {
        RightButtonActions = new List<ButtonAction>();
    }

    #region 右边功能栏

    /// <summary>
    /// 模块右边功能栏的按钮列表
    /// </summary>
    public static List<ButtonAction> RightButtonActions = new List<ButtonAction>();

    #endregion


    #region 顶部功能栏

    /// <summary>
    /// 顶栏按钮列表
    /// </summary>
    public static List<ButtonActionBase> TopBarActions = new List<ButtonActionBase>();

    /// <summary>
    /// 视频路径
    /// </summary>
    public static string VideoPath;

    /// <summary>
    /// 顶栏模块名称
    /// </summary>
    public static string TopBarModuleName;

    #endregion


    #region 自建按钮栏

    /// <summary>
    /// 自建按钮按钮列表
    /// </summary>
    public static List<ButtonActionBase> SystemButtonActions = new List<ButtonActionBase>();

    /// <summary>
    /// 帮助图片地址
    /// </summary>
    public static string HelpImagePath;

    /// <summary>
    /// 帮助视频地址
    /// </summary>
    public static string HelpVideoPath;

    #endregion

    /// <summary>
    /// The lists are cleared in place rather than replaced, so any code that already holds them
    /// sees them become empty.
    /// </summary>
    public static void Clear()
    {
        HelpImagePath = string.Empty;
        HelpVideoPath = string.Empty;
        VideoPath = string.Empty;
        TopBarModuleName = string.Empty;
        RightButtonActions.Clear();
        TopBarActions.Clear();
        SystemButtonActions.Clear();
    }
}
