/*
 * Debug GUI that encodes every file in a chosen folder and writes the results to a sibling folder
 * named after it with "_encry" appended. A button picks the mode, Open asks for a file and yields
 * its folder, and WriteAsset loads each file, changes its bytes in memory according to the mode,
 * and saves them under the same file name. Start must have run before any button is used, because
 * the key bytes are prepared there.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace SELBETO
{
    public class ModelAssetEncry : MonoBehaviour
    {
        enum ASSETTYPE
        {
            video,
            audio,
            pic,
        }
        /// <summary>
        /// Mode used by the next WriteAsset pass, set by the GUI button that starts it.
        /// </summary>
        ASSETTYPE aSSETTYPE = ASSETTYPE.audio;
        /// <summary>
        /// Folder whose files are being processed; the output folder is derived from it.
        /// </summary>
        string encryPath;
        string key = "YOUR_ASSET_KEY";
        byte[] keyByte;
        void Start()
        {
            keyByte = System.Text.Encoding.UTF8.GetBytes(key);
        }

        /// <summary>
        /// Only files directly in the folder are taken, not those in subfolders.
        /// </summary>
        private void StartSetAsset()
        {
            string path = Open();
            encryPath = path;
            DirectoryInfo dir = new DirectoryInfo(path);
            FileInfo[] infos = dir.GetFiles();
            StartCoroutine(WriteAsset(infos));
        }
        /// <summary>
        /// Files are processed one at a time, with a 0.2 s pause after each one written. A file
        /// that fails to load is logged and skipped.
        /// </summary>
        IEnumerator WriteAsset(FileInfo[] infos)
        {
            Debug.Log(infos.Length);
            for (int i = 0; i < infos.Length; i++)
            {
                string path = infos[i].FullName;
                WWW www = new WWW(path);
                yield return www;
                if (www.error == null)
                {
                    Debug.Log(path);
                    byte[] assetData = www.bytes;
                    WriteAsset(assetData, infos[i].Name);
                    yield return new WaitForSeconds(0.2f);
                }
                else
                {
                    Debug.Log("错误:" + path);
                }

            }

        }
        /// <summary>
        /// Each selected byte is XORed with every key byte in turn. The net effect is one XOR with
        /// the combined key bytes, so running the same pass again restores the input.
        /// </summary>
        void WriteAsset(byte[] assetBytes, string fileName)
        {
            // Audio mode changes every byte of the file.
            if (aSSETTYPE == ASSETTYPE.audio)
            {
                for (int i = 0; i < assetBytes.Length; i++)
                {
                    for (int j = 0; j < keyByte.Length; j++)
                    {
                        assetBytes[i] = (byte)(assetBytes[i] ^ keyByte[j]);
                    }
                }
            }
            else if (aSSETTYPE == ASSETTYPE.video)
            {
                // Video mode changes only the first min(length, 256) bytes. Example: a 1000-byte
                // file has 256 bytes changed, and a 100-byte file has all 100.
                int length = assetBytes.Length < 256 ? assetBytes.Length : 256;
                Debug.LogFormat("名称：{0}，长度:{1}", fileName, length);
                for (int i = 0; i < length; i++)
                {
                    for (int j = 0; j < keyByte.Length; j++)
                    {
                        assetBytes[i] = (byte)(assetBytes[i] ^ keyByte[j]);
                    }
                }
            }
            else
            {
                // Picture mode first turns the data into Base64 text, which grows the output by
                // about a third. Example: 300 bytes become 400 bytes of text, of which the first
                // 256 are changed.
                assetBytes = System.Text.Encoding.UTF8.GetBytes(System.Convert.ToBase64String(assetBytes));
                int length = assetBytes.Length < 256 ? assetBytes.Length : 256;
                Debug.LogFormat("名称：{0}，长度:{1}", fileName, length);
                for (int i = 0; i < length; i++)
                {
                    for (int j = 0; j < keyByte.Length; j++)
                    {
                        assetBytes[i] = (byte)(assetBytes[i] ^ keyByte[j]);
                    }
                }
            }

            // Example: a source folder ".../assets/video" gives the output folder
            // ".../assets/video_encry", which is created on first use.
            string fullName = Path.GetDirectoryName(encryPath);
            string diretoryName = Path.GetFileName(encryPath);
            string encryDir = Path.Combine(fullName, diretoryName + "_encry");
            if (!Directory.Exists(encryDir))
            {
                Directory.CreateDirectory(encryDir);
            }
            Debug.Log("存储路径:" + encryDir);
            Debug.Log("加密文件名:" + fileName);
            File.WriteAllBytes(Path.Combine(encryDir, fileName), assetBytes);

        }

        /// <summary>
        /// Opens a file picker in the remembered folder and returns the folder that holds the
        /// chosen file. The parent of that folder is remembered under "ModelAssetVideoPath".
        /// </summary>
        string Open()
        {
            string path = PlayerPrefs.GetString("ModelAssetVideoPath");
            if (string.IsNullOrEmpty(path))
            {
                path = Application.streamingAssetsPath;
            }
            string strPath = ZipUtils.Open(path, "资源文件(*.*)\0 *.*");
            if (!string.IsNullOrEmpty(strPath))
            {
                strPath = strPath.Replace("\\", "/");
                strPath = strPath.Substring(0, strPath.LastIndexOf("/"));

                Debug.Log("====:" + strPath);
                if (path != Path.GetDirectoryName(strPath))
                {
                    PlayerPrefs.SetString("ModelAssetVideoPath", Path.GetDirectoryName(strPath));
                }
            }

            return strPath;
        }

        /// <summary>
        /// Each button sets the mode before starting, so the mode applies to the whole folder
        /// picked right after.
        /// </summary>
        private void OnGUI()
        {
            if (GUI.Button(new Rect(100, 100, 100, 60), "视频"))
            {
                aSSETTYPE = ASSETTYPE.video;
                StartSetAsset();
            }
            if (GUI.Button(new Rect(100, 170, 100, 60), "音频"))
            {
                aSSETTYPE = ASSETTYPE.audio;
                StartSetAsset();
            }
            if (GUI.Button(new Rect(100, 240, 100, 60), "图片"))
            {
                aSSETTYPE = ASSETTYPE.pic;
                StartSetAsset();
            }
        }
    }
}
