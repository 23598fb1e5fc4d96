using UnityEngine;

namespace SELBETO {
    public class GlobalBehaviour
    {
        /*
         * 加载本地模型的方式
         * */
        public static LOADPATHWAY loadPathType;

        /// <summary>
        /// 根据加载类型获取路径
        /// </summary>
        /// <returns></returns>
        public static string Path(string _path) {

            // URL-based loaders need the file scheme when reading from external storage.
            if (loadPathType == LOADPATHWAY.sdcard)
            {
                _path = "file:///" + _path;
            }
            return _path;
        }
    }
}
