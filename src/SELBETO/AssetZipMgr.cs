/*
 * Manages packing a model folder into a zip and unpacking a chosen zip through the static ZipUtils
 * helper. GetZipList fills the entry lists, InitBaseFileList loads the required names, and
 * CompressMulti checks those names before it compresses. Progress and completion come back through
 * ZipUtils events and callbacks wired in the constructor. They update the percent fields, the
 * current entry name, LoadZipTempPath and CompressMultiSuccess, which callers poll. Folder choices
 * are remembered in PlayerPrefs under "UnzipPath", "ZipPath" and "ZipSavePath".
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using UnityEngine;

namespace SELBETO
{
    public class AssetZipMgr : IZIP
    {
        /// <summary>
        /// Whole percentages from 0 to 100, held in floats and written only by the progress
        /// handlers below.
        /// </summary>
        private float saveProcess;
        private float decompProcess;
        /// <summary>
        /// Name of the entry being saved or extracted; each new compress or extract run resets it
        /// to null.
        /// </summary>
        private string zipFileName;
        /// <summary>
        /// Set by LoadZip when ZipUtils reports a finished extraction.
        /// </summary>
        private string loadZipTempPath;
        private string zipPath;
        private bool zipSuccess;
        /// <summary>
        /// Full path of the zip picked in SelectUnzipFile, which Decompression extracts; it stays
        /// null until SelectUnzipFile runs.
        /// </summary>
        private string strUnZipPath;
        public float GetSaveProcess => saveProcess;
        public float GetDecompProcess => decompProcess;

        public string GetCurZipFileName => zipFileName;

        public string LoadZipTempPath
        {
            get { return loadZipTempPath; }
            set { loadZipTempPath = value; }
        }

        public string ZipPath
        {
            get { return zipPath; }
            set { zipPath = value; }
        }

        public bool CompressMultiSuccess
        {
            get
            {
                return zipSuccess;
            }
            set { zipSuccess = value; }
        }

        /// <summary>
        /// Entries found under the main model folder; they are the ones checked against
        /// baseFileList.
        /// </summary>
        List<ZipFileInfo> fileNameList = new List<ZipFileInfo>();
        /// <summary>
        /// Entries found under the child folders passed to GetZipList; they are compressed
        /// alongside but never checked.
        /// </summary>
        List<ZipFileInfo> fileNameChildList = new List<ZipFileInfo>();
        List<string> testlist = new List<string>();

        /// <summary>
        /// Required name to found flag, loaded by InitBaseFileList and set to true by
        /// CheckBaseFileExist.
        /// </summary>
        Dictionary<string, bool> baseFileList = new Dictionary<string, bool>();
        /// <summary>
        /// The handlers are attached to static ZipUtils members, so whichever instance assigned the
        /// success callbacks last receives them.
        /// </summary>
        public AssetZipMgr()
        {
            Clear();
            Debug.Log("===start()====");
            ZipUtils.SaveProgress += this.zipProgress;
            ZipUtils.ExtractProgress += this.ExtractProgress;
            ZipUtils.DecompressionSuccessAction = this.LoadZip;
            ZipUtils.CompressMultiSuccessAction = this.ZipSuccess;
        }

        ~AssetZipMgr()
        {
            Clear();
            Debug.Log("===clear()====");
            ZipUtils.SaveProgress -= this.zipProgress;
            ZipUtils.ExtractProgress -= this.ExtractProgress;
        }

        public void Init()
        {
            InitBaseFileList();
        }
        /// <summary>
        /// Shows a zip picker that starts in the folder remembered from last time, or in
        /// StreamingAssets on first use. If the picker is cancelled, the start folder is returned
        /// and kept as strUnZipPath.
        /// </summary>
        public string SelectUnzipFile()
        {
            strUnZipPath = PlayerPrefs.GetString("UnzipPath");
            if (strUnZipPath == null || strUnZipPath =="")
            {
                strUnZipPath = Application.streamingAssetsPath;
            }
            string strZipPath = ZipUtils.Open(strUnZipPath, "文件(*.zip)\0*.zip");
            if (!string.IsNullOrEmpty(strZipPath))
            {
                // Example: "C:\m\a.zip" becomes "C:/m/a.zip", which is kept for extraction, and
                // "C:/m" is saved as the next start folder.
                strZipPath = strZipPath.Replace("\\", "/");
                strUnZipPath = strZipPath;
                strZipPath = strZipPath.Substring(0, strZipPath.LastIndexOf("/"));
                Debug.Log("====strZipPath :" + strUnZipPath);
                PlayerPrefs.SetString("UnzipPath", strZipPath);
            }

            return strUnZipPath;
        }
        /// <summary>
        /// Picks a manifest .dat file and returns the folder that contains it. Example:
        /// "C:/m/x/list.dat" returns "C:/m/x", and the parent of that folder is remembered as the
        /// next start point.
        /// </summary>
        public string SelectZipFolder()
        {
            string path = PlayerPrefs.GetString("ZipPath");
            if (string.IsNullOrEmpty(path))
            {
                path = Application.streamingAssetsPath;
            }
            string strPath = ZipUtils.Open(path, "Manifest文件(*.dat)\0*.dat");
            if (!string.IsNullOrEmpty(strPath))
            {
                strPath = strPath.Replace("\\","/");
                strPath = strPath.Substring(0, strPath.LastIndexOf("/"));
                
                Debug.Log("====:"+strPath);
                // Writes the preference only when the remembered start folder has changed.
                if (path != Path.GetDirectoryName(strPath))
                {
                    PlayerPrefs.SetString("ZipPath", Path.GetDirectoryName(strPath));
                }
            }

            return strPath;

        }


        /// <summary>
        /// Extracts into the app's temporary cache folder. The extracted location arrives later
        /// through LoadZip, not as a return value.
        /// </summary>
        public void Decompression()
        {
            zipFileName = null;
            if (strUnZipPath != null)
            {
                string loadPath = Application.temporaryCachePath;
                Debug.Log("====Decompression :" + strUnZipPath);
                ZipUtils.Decompression(strUnZipPath, loadPath, true);
            }

        }

        /// <summary>
        /// Call this after Init and GetZipList. Otherwise no required names are known, or no
        /// entries exist to match them against.
        /// </summary>
        public void CompressMulti()
        {
            CheckBaseFileExist();
            // A null result means every required name was found. Any other value lists the missing
            // names, which are shown in a window, and compression is skipped.
            string notExitFile = NullFileName();
            if (notExitFile != null)
            {
                ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", new MessageData<object,object>("ConfigFileNameWindow",notExitFile));
                Debug.LogError("文件不完整，不存在文件名 ："+ notExitFile);
                return;
            }
            zipFileName = null;

            // When a save folder is stored, the current file name of ZipPath is moved into it.
            // Otherwise ZipPath is used as it stands.
            string pathZipSavePath = PlayerPrefs.GetString("ZipSavePath");
            Debug.Log("压缩保存的路径："+ pathZipSavePath);
            if (string.IsNullOrEmpty(pathZipSavePath))
            {
                Debug.Log("==默认路径："+Path.GetDirectoryName(ZipPath));
            }
            else
            {
                ZipPath = Path.Combine(pathZipSavePath, Path.GetFileName(zipPath));
            }
            Debug.Log("开始压缩文件："+ Path.GetDirectoryName(ZipPath));
            // Runs asynchronously; ZipSuccess sets CompressMultiSuccess when it finishes.
            ZipUtils.CompressMulti(fileNameList, fileNameChildList, ZipPath, true);
        }

        /// <summary>
        /// Scans one level only. Each file directly under rootPath becomes an entry. Each direct
        /// subfolder becomes a single folder entry if it has no "child" subfolder and holds at
        /// least one file of its own. Subfolders that do have a "child" folder are left out.
        /// </summary>
        void GetFileInfos(string rootPath,string parentFoldName , List<ZipFileInfo> _fileNameList)
        {
            DirectoryInfo pathDir = new DirectoryInfo(rootPath);
            FileInfo[] FilePath = pathDir.GetFiles();
            for (int i = 0; i < FilePath.Length; i++)
            {
                Debug.Log("read file path:" + FilePath[i].FullName);
                ZipFileInfo fileInfo = new ZipFileInfo(FilePath[i].FullName, rootPath, parentFoldName);
                _fileNameList.Add(fileInfo);
            }

            DirectoryInfo[] dir = pathDir.GetDirectories();
            for (int i = 0; i < dir.Length; i++)
            {
                if (!Directory.Exists(dir[i].FullName+"/child"))
                {
                    FileInfo[] pathChildDir = dir[i].GetFiles();
                    if (pathChildDir != null && pathChildDir.Length != 0)
                    {
                        ZipFileInfo fileInfo = new ZipFileInfo(dir[i].FullName, rootPath, parentFoldName);
                        _fileNameList.Add(fileInfo);
                    }
                }
            }
        }

        public List<ZipFileInfo> GetZipFileList()
        {
            return fileNameList;
        }

        /// <summary>
        /// Multiplies by 100 before the integer division so that small ratios keep their value.
        /// Example: 512 of 2048 bytes gives 51200 / 2048 = 25. A total of zero is skipped, which
        /// avoids dividing by it.
        /// </summary>
        private void zipProgress(object sender, Ionic.Zip.SaveProgressEventArgs e)
        {
            long total = e.TotalBytesToTransfer;
            long currentCount = e.BytesTransferred*100;
            if (total!=0)
            {
                saveProcess = (int)(currentCount / total);
                zipFileName = e.CurrentEntry.FileName;
            }
            
        }

        private void ExtractProgress(object sender, Ionic.Zip.ExtractProgressEventArgs e)
        {
            long total = e.TotalBytesToTransfer;
            long currentCount = e.BytesTransferred * 100;
            if (total != 0)
            {
                decompProcess =(int) (currentCount / total);
                zipFileName = e.CurrentEntry.FileName;
                Debug.Log(zipFileName+ " : "+ decompProcess);
            }
        }

        /// <summary>
        /// Completion callback from ZipUtils.Decompression; the path is exposed through
        /// LoadZipTempPath.
        /// </summary>
        void LoadZip(string path)
        {
            loadZipTempPath = path;
        }

        void ZipSuccess (string zipPath)
        {
            zipSuccess = true;
        }

        /// <summary>
        /// Adds to the lists without emptying them first, so call Clear between runs to avoid
        /// duplicate entries. Each childPath item supplies the root folder and label for one scan
        /// into the child list. Only the main list is returned.
        /// </summary>
        public List<ZipFileInfo> GetZipList(string path, List<ZipFileInfo> childPath=null)
        {
            Debug.Log(childPath != null ? childPath.Count : 0);
            Debug.Log("主路径:"+path);
            Debug.Log("模型文件夹名称:" + Path.GetFileName(path));
            GetFileInfos(path, Path.GetFileName(path), fileNameList);
            if (childPath != null)
            {
                for (int i = 0; i < childPath.Count; i++)
                {
                    GetFileInfos(childPath[i].parentPath, childPath[i].parentFoldName, fileNameChildList);
                }
                
            }
            
            return fileNameList;
        }

        ///添加配置文件
        void InitBaseFileList()
        {
            // If the config file is missing, an empty one is created and the existing required
            // names are left unchanged.
            string path = Application.streamingAssetsPath + "/modelConfigItem.dat";
            if (!File.Exists(path))
            {
                FileUtil.CreateFile(path);
                return;
            }
            string content = FileUtil.ReadFileNoCompress(path);
            Debug.Log("配置项："+content);
            if (content != null)
            {
                baseFileList.Clear();
                // Each non-blank line becomes a lowercase, trimmed key, so a trailing "\r" from
                // CRLF lines is dropped. Repeated lines collapse into one key, and every key
                // starts as not found.
                var values = content.Split('\n');
                for (int i = 0; i < values.Length; i++)
                {
                    if (!string.IsNullOrWhiteSpace(values[i]))
                        baseFileList[values[i].ToLower().Trim()] = false;
                }
            }
        }

        /// <summary>
        /// Builds one line per missing name, each ending with the "-文件" suffix. Example: missing
        /// "a" and "b" give "a-文件\nb-文件\n".
        /// </summary>
        string NullFileName()
        {
            string nullFile = null;
            foreach (var item in baseFileList)
            {
                if (item.Value == false)
                {
                    nullFile+= (item.Key + "-文件\n");
                }
            }
            return nullFile;
        }

        /// <summary>
        /// For each entry, the keys are tried in order and the scan stops at the first one that
        /// decides. A key counts as found when the lowercased, slash-normalised entry path contains
        /// it. Flags only ever change to true here, so they reset only when InitBaseFileList
        /// reloads.
        /// </summary>
        void CheckBaseFileExist()
        {
            for (int i = 0; i < fileNameList.Count; i++)
            {
                foreach (var item in baseFileList)
                {
                    string path = fileNameList[i].name.ToLower();
                    path = path.Replace("\\","/");
                    string keyName = item.Key;
                    if (path.Contains(keyName))
                    {
                        baseFileList[item.Key] = true;
                        // Each write to the dictionary is followed straight away by a break, so
                        // the enumeration does not continue over the changed dictionary.
                        break;
                    }
                    // A key with slashes is tried as a path relative to the entry. Example: for
                    // key "cfg/a/b.txt" and entry "d:/m/cfg", the first segment "cfg" is contained
                    // in the entry, so "d:/m/cfg/a/b.txt" must exist on disk.
                    var keyValues = keyName.Split('/');
                    if (keyValues.Length>1)
                    {
                        if (path.Contains(keyValues[0]))
                        {
                            string relativePath = keyValues[1];
                            for (int j  = 2; j < keyValues.Length; j++)
                            {
                                relativePath += "/" + keyValues[j];
                            }
                            // Whether or not the file exists, this entry stops checking further
                            // keys.
                            if (File.Exists(Path.Combine(path, relativePath)))
                            {
                                baseFileList[item.Key] = true;
                                break;
                            }
                            else
                            {
                                Debug.Log("==不存在文件："+ Path.Combine(path, relativePath));
                                break;
                            }
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Empties the entry lists only; the required-name flags are kept.
        /// </summary>
        public void Clear()
        {
            fileNameList.Clear();
            fileNameChildList.Clear();
        }
    }




    /// <summary>
    /// name is the full path of a file or folder entry, parentPath is the folder that was scanned,
    /// and parentFoldName is the label passed in for that scan.
    /// </summary>
    public class ZipFileInfo
    {
        public string name;
        public string parentPath;
        public string parentFoldName;
        public ZipFileInfo(string _name,string _parentPath,string _parentFoldName)
        {
            name = _name;
            parentPath = _parentPath;
            parentFoldName = _parentFoldName;
        }
    }
}
