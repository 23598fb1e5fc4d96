using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 区域标识
    /// </summary>
    public enum AreaCode
    {
        /// <summary>
        /// No values are given, so each value is its position, from 0 to 5.
        /// </summary>
        UI, //UI
        CAMERA,//相机
        NODE,//场景节点
        SCENE,//场景配置
        SCENEOBJECT,//场景对象
        STATE //状态枚举
    }

}
