using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 系统文件对话框：选择文件或文件夹，取消时返回 null
    /// </summary>
    public static class DialogUtil
    {
        /// <summary>
        /// Asks for a file. _filter is in the Windows form "描述(*.dat)\0*.dat"; its description is
        /// the dialog title.
        /// </summary>
        public static string Open(string _filter)
        {
            return Normalize(FileDialogHost.Take(GetTitle(_filter)));
        }

        /// <summary>
        /// Asks for a folder.
        /// </summary>
        public static string OpenDirDlg()
        {
            return Normalize(FileDialogHost.Take("选择文件夹"));
        }

        internal static string GetTitle(string _filter)
        {
            if (string.IsNullOrEmpty(_filter))
            {
                return "打开文件";
            }
            int _end = _filter.IndexOf('\0');
            return _end >= 0 ? _filter.Substring(0, _end) : _filter;
        }

        private static string Normalize(string _choice)
        {
            return string.IsNullOrEmpty(_choice) ? null : _choice.Trim();
        }
    }
}
