/*
 * Holds the current model ID, which IELoadModel uses as a path prefix, and the name of the basic
 * info file.
 */
using UnityEngine;
namespace SELBETO
{
    public class ShowObjectData
    {
        /// <summary>
        /// 当前加载的模型编号
        /// </summary>
        public static string CurrentModelID;

        /// <summary>
        /// 模型基本信息配置文件
        /// </summary>
        public const string ModeBasicInfoPath = "ModeBasicInfo.json";
    }
}
