/*
 * Each read passes straight to FileUtil with the same arguments, so these methods return whatever
 * FileUtil returns for that path.
 */
namespace SELBETO
{
    /// <summary>
    /// 文件读取工具（FileUtil 的读取部分）
    /// </summary>
    public static class FileUtilExtensions
    {
        public static string ReadFile(string _path)
        {
            return FileUtil.ReadFile(_path);
        }

        public static string ReadFile(string _rootPath, string _relativePath)
        {
            return FileUtil.ReadFile(_rootPath, _relativePath);
        }

        /// <summary>
        /// LoxodonResManager reads each folder's manifest.dat through the FileUtil call behind this
        /// one.
        /// </summary>
        public static string ReadFileNoCompress(string _path)
        {
            return FileUtil.ReadFileNoCompress(_path);
        }
    }
}
