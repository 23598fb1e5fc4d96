/*
 * Text file access through a RootPath, a synchronous read and write, and a coroutine read that
 * passes the content to a callback.
 */
namespace SELBETO
{
    /// <summary>
    /// 文件操作接口
    /// </summary>
    public interface IFileOperation
    {
        /// <summary>
        /// 资源路径
        /// </summary>
        string RootPath { get; set; }

		string  ReadFile(string _path);
		void WriteFile(string _path, string _cnt);

		System.Collections.IEnumerator ReadFileAsyn (string _path, System.Action<string> _result);

    }
}
