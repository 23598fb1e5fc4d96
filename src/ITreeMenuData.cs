using System;
using System.Collections.Generic;
/// <summary>
/// 树形结构菜单数据
/// </summary>
public interface ITreeMenuData {



    #region 接口数据
    /// <summary>
    /// 全局编号
    /// </summary>
     int Index { get; set; }

    /// <summary>
    /// 层级
    /// </summary>
     int Level { get; set; }

    /// <summary>
    /// 折叠状态
    /// </summary>
     bool IsFold { get; set; }

    /// <summary>
    /// 控制器对象引用
    /// </summary>
     TreeMenuController TreeMenuController { get; set; }


    /// <summary>
    /// 子对象列表
    /// </summary>
     List<ITreeMenuData> ChildrenMenuList { get; set; }
    #endregion
}
