using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 路径工具：只读资源目录与可写目录，都以 "/" 结尾
    /// </summary>
    public static class PathUtil
    {
        /// <summary>
        /// Callers append relative paths directly, e.g. GetStreamingAssetsPath() + "EyeModel/a.json".
        /// </summary>
        public static string GetStreamingAssetsPath()
        {
            return WithSlash(Application.streamingAssetsPath);
        }

        /// <summary>
        /// The persistent data folder, e.g. GetWritePath() + "Images".
        /// </summary>
        public static string GetWritePath()
        {
            return WithSlash(Application.persistentDataPath);
        }

        private static string WithSlash(string _path)
        {
            _path = (_path ?? string.Empty).Replace("\\", "/");
            return _path.EndsWith("/") ? _path : _path + "/";
        }
    }
}
