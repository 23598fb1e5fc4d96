/*
 * Packs a main model folder and its child models into one zip through DotNetZip, unpacks a zip
 * into a folder, and picks a file through a dialog. Entry paths are built from each ZipFileInfo:
 * parentPath is the model folder, name is the item on disk, and parentFoldName is the model's
 * folder name in the archive. Paths are kept with forward slashes. Progress from the library is
 * forwarded to the static SaveProgress and ExtractProgress events. Success is reported through
 * static Action fields, so one set of listeners serves every call. All work runs on the caller's
 * thread, and a success callback fires before the method returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ionic.Zip;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 压缩工具：把模型文件夹（及其子模型）压成一个 zip，解压 zip，选择文件
    /// </summary>
    public static class ZipUtils
    {
        /// <summary>
        /// Subscribers get the library's own event args. They are only hooked into a ZipFile while
        /// its Save or extraction runs.
        /// </summary>
        public static event EventHandler<SaveProgressEventArgs> SaveProgress;
        public static event EventHandler<ExtractProgressEventArgs> ExtractProgress;

        /// <summary>
        /// Gets the folder of the unpacked model after Decompression.
        /// </summary>
        public static Action<string> DecompressionSuccessAction;
        /// <summary>
        /// Gets the zip path after CompressMulti has written it.
        /// </summary>
        public static Action<string> CompressMultiSuccessAction;

        /// <summary>
        /// Name of the folder under the main model that holds each child model.
        /// </summary>
        private const string CHILD_FOLDER = "child";

        /// <summary>
        /// Writes the main model's files and folders under "<main>/" and each child model's under
        /// "<main>/child/<child>/", each entry at its path relative to its model folder. An existing
        /// zip is replaced only when _overWrite is set.
        /// </summary>
        public static void CompressMulti(List<ZipFileInfo> _fileList, List<ZipFileInfo> _childList, string _zipPath, bool _overWrite)
        {
            // An empty path only logs and returns; CompressMultiSuccessAction is not called.
            if (string.IsNullOrEmpty(_zipPath))
            {
                Debug.LogError("压缩路径为空！");
                return;
            }
            if (File.Exists(_zipPath))
            {
                if (!_overWrite)
                {
                    Debug.LogError("压缩文件已存在：" + _zipPath);
                    return;
                }
                // With _overWrite the old zip is deleted up front, before any entry is added.
                File.Delete(_zipPath);
            }
            // A bare file name gives an empty directory, so no folder is created and the zip is
            // written relative to the current directory.
            string _dir = Path.GetDirectoryName(_zipPath);
            if (!string.IsNullOrEmpty(_dir) && !Directory.Exists(_dir))
            {
                Directory.CreateDirectory(_dir);
            }

            // The main folder name comes from the first entry of _fileList only. Without a main
            // list, child models go to the zip root under their own names.
            string _mainName = _fileList != null && _fileList.Count > 0 ? _fileList[0].parentFoldName : null;
            using (ZipFile _zip = new ZipFile())
            {
                _zip.AlternateEncoding = Encoding.UTF8;
                // UTF-8 is used only for entry names that need it, so names with Chinese
                // characters survive while ASCII names are written as usual.
                _zip.AlternateEncodingUsage = ZipOption.AsNecessary;
                if (_fileList != null)
                {
                    foreach (ZipFileInfo _info in _fileList)
                    {
                        AddEntry(_zip, _info, _info.parentFoldName);
                    }
                }
                if (_childList != null)
                {
                    foreach (ZipFileInfo _info in _childList)
                    {
                        // Example: main "Car" and child "Wheel" give the root "Car/child/Wheel".
                        string _root = string.IsNullOrEmpty(_mainName)
                            ? _info.parentFoldName
                            : _mainName + "/" + CHILD_FOLDER + "/" + _info.parentFoldName;
                        AddEntry(_zip, _info, _root);
                    }
                }
                _zip.SaveProgress += OnSaveProgress;
                // If Save throws, the exception reaches the caller, the using block still disposes
                // the zip, and the success callback is skipped.
                _zip.Save(_zipPath);
                _zip.SaveProgress -= OnSaveProgress;
            }
            Debug.Log("压缩完成：" + _zipPath);
            if (CompressMultiSuccessAction != null)
            {
                CompressMultiSuccessAction(_zipPath);
            }
        }

        /// <summary>
        /// Unpacks _zipPath into _outDir (existing files are replaced only with _overWrite) and hands
        /// the unpacked model folder (the zip's single top folder, else _outDir) to
        /// DecompressionSuccessAction. Entries that would land outside _outDir are skipped.
        /// </summary>
        public static void Decompression(string _zipPath, string _outDir, bool _overWrite)
        {
            if (string.IsNullOrEmpty(_zipPath) || !File.Exists(_zipPath))
            {
                Debug.LogError("压缩文件不存在：" + _zipPath);
                return;
            }
            if (!Directory.Exists(_outDir))
            {
                Directory.CreateDirectory(_outDir);
            }
            string _topFolder = null;
            bool _singleTop = true;
            // With DoNotOverwrite an entry whose file already exists is skipped and the old file
            // is kept.
            ExtractExistingFileAction _action = _overWrite ? ExtractExistingFileAction.OverwriteSilently : ExtractExistingFileAction.DoNotOverwrite;
            using (ZipFile _zip = ZipFile.Read(_zipPath))
            {
                _zip.ExtractProgress += OnExtractProgress;
                foreach (ZipEntry _entry in _zip)
                {
                    // Backslashes are normalised so that the folder check and the top-folder check
                    // treat both separators alike.
                    string _name = _entry.FileName.Replace('\\', '/');
                    // An entry such as "../x.txt" resolves outside _outDir and is skipped. It does
                    // not take part in the top-folder check below.
                    if (!IsInsideFolder(_outDir, _name))
                    {
                        Debug.LogWarning("跳过目录外的文件：" + _name);
                        continue;
                    }
                    // A name with no slash, or one that starts with "/", has no top folder. A root
                    // file like "readme.txt" therefore clears _singleTop.
                    int _slash = _name.IndexOf('/');
                    string _top = _slash > 0 ? _name.Substring(0, _slash) : null;
                    // Example: "Car/" and "Car/a.fbx" keep _singleTop true. A further
                    // "Other/b.png" sets it false.
                    if (_top == null || (_topFolder != null && _topFolder != _top))
                    {
                        _singleTop = false;
                    }
                    if (_topFolder == null)
                    {
                        _topFolder = _top;
                    }
                    // Extraction uses the entry's stored FileName, not the normalised _name.
                    _entry.Extract(_outDir, _action);
                }
                _zip.ExtractProgress -= OnExtractProgress;
            }
            // An empty zip leaves _topFolder null, so the result is _outDir itself.
            string _result = _singleTop && _topFolder != null ? Path.Combine(_outDir, _topFolder) : _outDir;
            _result = _result.Replace("\\", "/");
            Debug.Log("解压完成：" + _result);
            if (DecompressionSuccessAction != null)
            {
                DecompressionSuccessAction(_result);
            }
        }

        /// <summary>
        /// Asks for a file through the system dialog. A relative answer is taken under _path.
        /// Null when nothing was chosen.
        /// </summary>
        public static string Open(string _path, string _filter)
        {
            // An empty answer, such as a cancelled dialog, is returned as null.
            string _choice = DialogUtil.Open(_filter);
            if (string.IsNullOrEmpty(_choice))
            {
                return null;
            }
            // With an empty _path a relative answer stays relative.
            if (!Path.IsPathRooted(_choice) && !string.IsNullOrEmpty(_path))
            {
                _choice = Path.Combine(_path, _choice);
            }
            return _choice.Replace("\\", "/");
        }

        private static void AddEntry(ZipFile _zip, ZipFileInfo _info, string _root)
        {
            // Example: parentPath "D:/m/Car" and name "D:/m/Car/Mesh/a.fbx" give "Mesh/a.fbx".
            string _relative = GetRelativePath(_info.parentPath, _info.name);
            string _entryDir = _root;
            // Directories are checked before files. AddDirectory puts the folder's contents,
            // recursively, under the given archive path.
            if (Directory.Exists(_info.name))
            {
                // A folder keeps its name under the model folder, e.g. "<main>/Textures/".
                _zip.AddDirectory(_info.name, CombineEntry(_entryDir, _relative));
            }
            else if (File.Exists(_info.name))
            {
                // Only the directory part is passed because AddFile appends the file name itself.
                // "Mesh/a.fbx" under "Car" becomes the entry "Car/Mesh/a.fbx".
                string _parent = Path.GetDirectoryName(_relative);
                _zip.AddFile(_info.name, CombineEntry(_entryDir, string.IsNullOrEmpty(_parent) ? string.Empty : _parent.Replace("\\", "/")));
            }
            else
            {
                // A missing item is only warned about; the zip is still saved without it.
                Debug.LogWarning("文件不存在：" + _info.name);
            }
        }

        private static string GetRelativePath(string _root, string _path)
        {
            if (string.IsNullOrEmpty(_root))
            {
                // With no model folder the item lands directly under the root.
                return Path.GetFileName(_path);
            }
            string _relative = Path.GetRelativePath(Path.GetFullPath(_root), Path.GetFullPath(_path));
            // An item outside the model folder is flattened to its name. For example, root
            // "D:/m/Car" and path "D:/x.png" give "../../x.png", which becomes "x.png".
            return _relative.StartsWith("..") ? Path.GetFileName(_path) : _relative.Replace("\\", "/");
        }

        private static string CombineEntry(string _root, string _relative)
        {
            // Path.GetRelativePath returns "." when both paths are the same folder. For example,
            // ("Car", ".") gives "Car" and (null, "") gives "".
            if (string.IsNullOrEmpty(_relative) || _relative == ".")
            {
                return _root ?? string.Empty;
            }
            return string.IsNullOrEmpty(_root) ? _relative : _root + "/" + _relative;
        }

        private static bool IsInsideFolder(string _folder, string _entryName)
        {
            string _root = Path.GetFullPath(_folder);
            if (!_root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops "D:/out2/a" from passing as inside "D:/out".
                _root += Path.DirectorySeparatorChar;
            }
            // The leading "/" is trimmed so that Combine does not treat the entry as rooted and
            // drop _root.
            string _target = Path.GetFullPath(Path.Combine(_root, _entryName.TrimStart('/')));
            // The comparison ignores case, which matches paths on case-insensitive file systems.
            return _target.StartsWith(_root, StringComparison.OrdinalIgnoreCase);
        }

        private static void OnSaveProgress(object _sender, SaveProgressEventArgs _e)
        {
            // The library event is only forwarded when someone has subscribed to SaveProgress.
            if (SaveProgress != null)
            {
                SaveProgress(_sender, _e);
            }
        }

        private static void OnExtractProgress(object _sender, ExtractProgressEventArgs _e)
        {
            if (ExtractProgress != null)
            {
                ExtractProgress(_sender, _e);
            }
        }
    }
}
