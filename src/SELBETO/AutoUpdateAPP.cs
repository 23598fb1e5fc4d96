/*
 * Same version check and update prompt as AutoUpdate, but each version file, named "vision"
 * without an extension, is stored encrypted. Its bytes are decrypted with the password of the
 * EncrypInfo asset loaded from Resources under "key", turned into text with Encoding.Default, and
 * decrypted a second time as a string before being parsed as JSON into AppVirsion. Matching
 * versions or an unreachable server call back with the local AssetPath. A difference shows the
 * update prompt, and a missing or unparsable local file ends the coroutine without calling back.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
namespace SELBETO
{
    public class AutoUpdateAPP
    {
        public AppVirsion appVirsion;
        public IEnumerator CheckVirsion(Action<string> _aciton)
        {
            // Resolved against the process working directory.
            string localPath = Path.Combine(Environment.CurrentDirectory, "vision");
            UnityEngine.Debug.Log("本地端版本文件：" + localPath);
            WWW _localwww = new WWW(localPath);
            using (_localwww)
            {
                yield return _localwww;
                if (_localwww.error == null)
                {
                    // The EncrypInfo asset must exist in Resources under "key" for either file to
                    // be read.
                    EncrypInfo encrypInfo = Resources.Load<EncrypInfo>("key");

                    // The byte layer is removed first, then the string layer, so the file has to
                    // have been written in the reverse order. Both steps use the same password.
                    byte[] bearr = EncryptUtil.DecryptByte(_localwww.bytes, encrypInfo.Password);
                    string appData = Encoding.Default.GetString(bearr);
                    appData = EncryptUtil.Decrypt(appData, encrypInfo.Password);
                    UnityEngine.Debug.Log(appData);
                    appVirsion = JsonUtility.FromJson<AppVirsion>(appData);
                    if (appVirsion == null)
                    {
                        UnityEngine.Debug.Log("版本文件为空！");
                        yield break;
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("版本文件不存在！");
                    yield break;
                }
            }

            // The server location comes from the decrypted local file, so a local file that fails
            // to decrypt also stops the server check.
            string serverPath = Path.Combine(appVirsion.ServerPath, "vision");
            UnityEngine.Debug.Log("服务器端版本文件：" + serverPath);

            _localwww = new WWW(serverPath);
            using (_localwww)
            {
                yield return _localwww;
                if (_localwww.error == null)
                {
                    EncrypInfo encrypInfo =  Resources.Load<EncrypInfo>("key");

                    // The server file goes through the same two decryption layers as the local
                    // one.
                    byte[] bearr = EncryptUtil.DecryptByte(_localwww.bytes, encrypInfo.Password);
                    string appData = Encoding.Default.GetString(bearr);
                    appData = EncryptUtil.Decrypt(appData, encrypInfo.Password);
                    UnityEngine.Debug.Log(appData);

                    var serverAppVirsion = JsonUtility.FromJson<AppVirsion>(appData);
                    if (serverAppVirsion == null)
                    {
                        UnityEngine.Debug.Log("服务端版本文件为空！");
                        yield break;
                    }

                    UnityEngine.Debug.Log("serverAppVirsion.Virsion" + serverAppVirsion.Virsion);
                    UnityEngine.Debug.Log("appVirsion.Virsion" + appVirsion.Virsion);
                    // Exact, case-sensitive text comparison; any mismatch shows the update prompt.
                    if (string.Equals(serverAppVirsion.Virsion, appVirsion.Virsion))
                    {
                        UnityEngine.Debug.Log("版本号一致，进入程序");
                        _aciton?.Invoke(appVirsion.AssetPath);
                    }
                    else
                    {
                        // Confirming starts AutoUpdater.exe with the server package path and
                        // quits. Declining continues with the server's AssetPath, not the local
                        // one.
                        MessageData<object, Action, Action> msgData = new MessageData<object, Action, Action>("软件有新的版本，是否更新？",
                        () =>
                        {
                            string appPath = Path.Combine(Environment.CurrentDirectory, "AutoUpdater.exe");
                            UnityEngine.Debug.Log("本地更新程序：" + appPath);
                            string pathUpdatePackage = Path.Combine(serverAppVirsion.ServerPath, serverAppVirsion.UpdateFile);
                            UnityEngine.Debug.Log("服务器端更新包：" + pathUpdatePackage);
                            Process.Start(appPath, pathUpdatePackage);
                            Application.Quit();
                        },
                        () =>
                        {
                            _aciton?.Invoke(serverAppVirsion.AssetPath);
                        });
                        UIManager.Instance.ShowUIView<MessageBoxWinow>(msgData);
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("服务端版本文件不存在！");
                    // Falls back to the local asset path when the server file cannot be fetched.
                    _aciton?.Invoke(appVirsion.AssetPath);
                    yield break;
                }
            }

        }
    }
}
