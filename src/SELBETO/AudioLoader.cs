/*
 * Loads audio clips in named groups. A manifest text file lists clip paths, one per line, and
 * Parse files each path under the directory part before its last '/'. A group is requested by ID
 * and turned into a key: mRootPath plus the ID, with "//" collapsed. Each path listed under that
 * key is fetched through WWW from mFilePath plus the path, then cached in DicAudioClips under an
 * ID built by GetAudioID. LoadAsynFest has to finish before LoadAsynAudios, since a group missing
 * from the parsed manifest loads nothing yet is still recorded as loaded. Unloading removes a
 * group's clips from the cache and then asks Unity to free unused assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 音频资源加载器
    /// </summary>
    public class AudioLoader : IAudioLoader
    {
        /// <summary>
        /// Prefix put before the manifest path and before every clip path to build the request URL,
        /// for example a local folder or a server address.
        /// </summary>
        public string mFilePath;

        /// <summary>
        /// Prefix added to group IDs to form manifest keys, and cut out of clip paths to form clip
        /// IDs, so it has to match how the manifest lines begin.
        /// </summary>
        private string mRootPath;

        /// <summary>
        /// 根目录
        /// </summary>
        public string RootPath
        {
            get { return mRootPath; }
            set { mRootPath = value; }
        }

        /// <summary>
        /// Maps a manifest directory to the trimmed full paths listed under it, in manifest order.
        /// </summary>
        private Dictionary<string, List<string>> dicAudioPathList = new Dictionary<string, List<string>>();

        /// <summary>
        /// 已经加载的队列
        /// </summary>
        private List<string> alreadyLoadList = new List<string>();

        /// <summary>
        /// Clip cache keyed by GetAudioID results; GetAudioClip reads from it, and one clip ID can
        /// be cached only once across all groups.
        /// </summary>
        public Dictionary<string, AudioClip> DicAudioClips { get; set; }

        public AudioLoader(string _filePath, string _rootPath)
        {
            mFilePath = _filePath;
            mRootPath = _rootPath;
            this.DicAudioClips = new Dictionary<string, AudioClip>();
        }

        /// <summary>
        /// 加载音频资源列表
        /// </summary>
        /// <returns>The asyn fest.</returns>
        /// <param name="_path">Path.</param>
        public IEnumerator LoadAsynFest(string _path)
        {
            _path = NoramlizePath(mFilePath + _path);
            // 加载Fest配置文件
            using (WWW www = new WWW(_path))
            {
                yield return www;
                if (www.error == null)
                {
                    // Trimming the ends drops a trailing newline, which would otherwise leave an
                    // empty last line that Parse cannot split at a '/'.
                    string text = www.text.TrimStart().TrimEnd();

                    string[] strList = text.Split('\n');
                    this.Parse(strList);
                }
                else
                {
                    // On a failed request nothing is parsed and the exception ends the coroutine.
                    throw new Exception(string.Format("音频资源列表加载错误！地址：{0},错误信息：{1}",
                               _path, www.error));
                }
            }
        }

        /// <summary>
        /// 加载多个音频
        /// </summary>
        public IEnumerator LoadAsynAudios(params string[] _pathIDs)
        {
            for (int i = 0; i < _pathIDs.Length; i++)
            {
                // Yielding the nested iterator makes each group finish, or throw, before the next
                // one starts.
                yield return this.IELoadAsynAudios(_pathIDs[i]);
            }
        }

        /// <summary>
        /// 卸载所有的音频
        /// </summary>
        public void ClearAll()
        {
            // The parsed manifest is cleared too, so LoadAsynFest must run again before any group
            // can be loaded.
            this.dicAudioPathList.Clear();
            this.DicAudioClips.Clear();
            this.alreadyLoadList.Clear();
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 卸载多个音频
        /// </summary>
        public void UnloadAudios(params string[] _pathID)
        {
            for (int i = 0; i < _pathID.Length; i++)
            {
                this.InternalUnloadAudios(_pathID[i]);
            }
        }

        /// <summary>
        /// 卸载对应文件夹中的内容
        /// </summary>
        /// <param name="_pathID">_pathID.</param>
        private void InternalUnloadAudios(string _pathID)
        {
            // Builds the same key as IELoadAsynAudios, so callers pass the raw group ID, not one
            // that already includes the root.
            _pathID = mRootPath + _pathID;
            // Example: root "Audio/" and ID "/Bgm" give "Audio//Bgm", which becomes "Audio/Bgm".
            _pathID = _pathID.Replace("//", "/").Trim();

            if (this.alreadyLoadList.Contains(_pathID) == false)
            {
                return;
            }

            // Clearing the mark lets a later load request fetch the group again.
            this.alreadyLoadList.Remove(_pathID);

            if (this.dicAudioPathList.ContainsKey(_pathID))
            {
                List<string> pathList = this.dicAudioPathList[_pathID];
                foreach (string path in pathList)
                {
                    // Clip IDs are recomputed from the manifest paths, so they match the IDs used
                    // when the clips were cached.
                    string audioID = GetAudioID(path);
                    if (this.DicAudioClips.ContainsKey(audioID))
                    {
                        this.DicAudioClips.Remove(audioID);
                    }
                }
            }
            // Removing dictionary entries only drops these references; this call lets Unity
            // release the clips once nothing else holds them.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 加载单个音频资源
        /// </summary>
        /// <returns>The audio asyn.</returns>
        /// <param name="_pathID">Path ID.</param>
        private IEnumerator IELoadAsynAudios(string _pathID)
        {
            // Kept without the root because InternalUnloadAudios adds the root itself.
            string _groupID = _pathID;
            _pathID = mRootPath + _pathID;
            _pathID = _pathID.Replace("//", "/").Trim();
            Debug.Log("1.  预加载音频：" + _pathID);

            if (this.alreadyLoadList.Contains(_pathID))
            {
                Debug.Log(" 2.  已存在音频：" + _pathID);
                yield break;
            }
            else
            {
                // The group is marked before any download, so a second request for it during
                // loading returns at once.
                alreadyLoadList.Add(_pathID);
            }

            // A group absent from the manifest stays marked as loaded with no clips fetched.
            if (this.dicAudioPathList.ContainsKey(_pathID))
            {
                Debug.Log("3.  加载音频资源：" + _pathID);
                List<string> _paths = this.dicAudioPathList[_pathID];

                for (int i = 0; i < _paths.Count; i++)
                {
                    string _p = _paths[i];
                    using (WWW _www = new WWW(NoramlizePath(mFilePath + _p)))
                    {
                        yield return _www;
                        if (_www.error == null)
                        {
                            // Each clip is fetched on its own, in manifest order. The first
                            // failure unloads the group and throws, so a later call loads it again.
                            AudioClip _pref = _www.GetAudioClip();

                            if (_pref == null)
                            {
                                InternalUnloadAudios(_groupID);
                                throw new Exception("音频为空:{0}" + NoramlizePath(_p));
                            }

                            string audioID = GetAudioID(_p);
                            try
                            {
                                Debug.Log("添加到缓存的音频：" + audioID);
                                // Add throws on an ID that is already cached. For example, with
                                // root "Audio/", both "Audio/Bgm/a.wav" and "Audio/Bgm/a.ogg" give
                                // "Bgm/a". The catch rethrows the message without unloading the
                                // group.
                                DicAudioClips.Add(audioID, _pref);
                                // Skips the error path below, which runs only when the request
                                // reported an error.
                                continue;
                            }
                            catch (Exception e)
                            {
                                throw new Exception(e.ToString());
                            }
                        }

                        InternalUnloadAudios(_groupID);
                        throw new Exception("音频加载错误:" + _www.error.ToString() + "," + NoramlizePath(mFilePath + _p));
                    }
                }
            }
        }

        /// <summary>
        /// 解析列表
        /// </summary>
        /// <param name="list">List.</param>
        private void Parse(string[] list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                // Each line needs a '/'; with none, LastIndexOf returns -1 and Substring throws.
                int _lastIndex = list[i].LastIndexOf(@"/");

                // Example: "Audio/Bgm/a.wav" is filed under "Audio/Bgm", the key that group ID
                // "Bgm" resolves to with root "Audio/".
                string _dirPath = list[i].Substring(0, _lastIndex);
                List<string> _paths;
                if (!this.dicAudioPathList.ContainsKey(_dirPath))
                {
                    _paths = new List<string>();
                    this.dicAudioPathList.Add(_dirPath, _paths);
                }
                else
                {
                    _paths = this.dicAudioPathList[_dirPath];
                }
                _paths.Add(list[i].Trim());
            }
        }

        /// <summary>
        /// Example with root "Audio/": "Audio/Bgm/a.wav" gives "Bgm/a". An empty root only strips
        /// the extension, and a path lacking a '.' or lacking the root is returned trimmed but
        /// otherwise unchanged.
        /// </summary>
        private string GetAudioID(string _path)
        {
            //去掉路径中的空格
            if (_path.Contains(".") && _path.Contains(mRootPath))
            {
                int _startIndex = _path.LastIndexOf(@".");
                string _id = _path.Substring(0, _startIndex);
                return (mRootPath.Length == 0 ? _id : _id.Replace(mRootPath, "")).Trim();
            }

            return _path.Trim();
        }

        /// <summary>
        /// 标准化路径
        /// </summary>
        private string NoramlizePath(string _path)
        {
            // Anything not already carrying one of these schemes is treated as a local file path.
            if (_path.Contains("http://") == false && _path.Contains("https://") == false && _path.Contains("file:///") == false)
            {
                _path = "file:///" + _path;
            }
            return _path.Trim();
        }

        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="_clipID"></param>
        /// <returns></returns>
        public AudioClip GetAudioClip(string _clipID)
        {
            // Expects an ID as GetAudioID builds it, not a file path, and returns null for a clip
            // that is not loaded.
            string _path = _clipID;
            if (this.DicAudioClips.ContainsKey(_path))
            {
                return this.DicAudioClips[_path];
            }
            return null;
        }
    }
}
