/*
 * Checks launch parameters before a module may be used. Init splits the text after ".exe" into
 * five fields and AES-decrypts the module and account fields with the password from the "logon"
 * resource. GetFileContent reads a fixed byte range from a file and uses it with the key to
 * decrypt a timestamp field. IsLoadModel accepts only a recent timestamp and a matching MD5 check
 * field. The steps must run in this order, because each fills fields the next one reads, and any
 * failed decryption sets Error.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// Asset holding the password, key and byte range; LogonModel loads it from Resources as
    /// "logon".
    /// </summary>
    [CreateAssetMenu(menuName = "创建模型验证加密key信息")]
    public class LogonInfo : ScriptableObject
    {
        public string password;//密码
        public string key;     //加密key
        public int startPostion;//出去 .exe的启动参数路径之后的文件大小位置，
        public int length;      //加密的字符长度
    }

    public class LogonModel : ILongonModel
    {
        /// <summary>
        /// Expected field count after splitting on spaces: "app.exe A B C D" gives ["", "A", "B",
        /// "C", "D"], so fields 1 to 4 carry data, and doubled spaces add empty entries that fail
        /// the check.
        /// </summary>
        private const int paramLength = 5;
        private string param1 = null;
        private string license = null;

        private bool error = false;
        private string userName = null;
        private string param2 = null;
        private string param3 = null;
        private string fileParam = null;
        private string[] paramArray = null;

        /// <summary>
        /// 获取使用的模块名称
        /// </summary>
        /// <returns></returns>
        public string GetModel
        {
            get
            {
                if (param1 == null)
                {
                    return null;
                }
                else
                {
                    // Returns the text after the first '=' in the decrypted module field, so
                    // "module=X" gives "X".
                    return param1.Trim().Split(new char[] { '=' })[1];
                }
            }
        }

        /// <summary>
        /// Cached after the first read. GetFileContent and IsLoadModel read the license field
        /// directly, so they depend on Init having run with a non-empty parameter first.
        /// </summary>
        public string License
        {
            get
            {
                if (license == null)
                {
                    license = Resources.Load<LogonInfo>("logon").key;
                }
                return license;
            }
        }

        /// <summary>
        /// Unlike License, this property, StartPosition and Length load the resource again on every
        /// access.
        /// </summary>
        public string ParamPwd
        {
            get
            {
                return Resources.Load<LogonInfo>("logon").password;
            }
        }

        public int StartPosition
        {
            get { return Resources.Load<LogonInfo>("logon").startPostion; }
        }

        public int Length
        {
            get { return Resources.Load<LogonInfo>("logon").length; }
        }

        public bool Error
        {
            get { return error; }
        }

        public string GetUserName
        {
            get
            {
                return userName;
            }
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="param"></param>
        public void Init(string param)
        {
            // With an empty parameter nothing is parsed, every field stays null and IsLoadModel
            // returns false.
            if (param == null || param == string.Empty)
            {
                return;
            }
            ParamDecrypt(param, License);
        }

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="content">需要加密的字符</param>
        /// <param name="pw">密码</param>
        /// <returns></returns>
        public string MD5Encrypt(string content, string pw)
        {
            // Returns the lowercase hex MD5 of content, computed by GetMD5.
            return GetMD5(content);
        }

        /// <summary>
        /// 参数解密
        /// </summary>
        /// <param name="content">将要解密的密文</param>
        /// <param name="key">密钥</param>
        public void ParamDecrypt(string content, string key)
        {
            // The module and account fields can be decrypted now; the timestamp field has to wait
            // for the file bytes GetFileContent reads.
            Debug.LogFormat("参数：{0}", content);
            //content 格式：exeName.exe = 模块名 密文模块参数1 模块文件头校验码 时间获取的密文 账号的密文
            if (!content.Contains(".exe")) {
                return;
            }
            // Everything before the first ".exe" is discarded; text that ends right after ".exe"
            // yields a single field and sets error.
            string[] publicContent = content.Split(new string[] { ".exe" }, StringSplitOptions.None);
            Debug.LogFormat("启动参数:{0}",publicContent[1]);
            paramArray = publicContent[1].Split(new char[] { ' ' });//去除空格
            if (paramArray.Length != paramLength)
            {
                error = true;
                return;
            }
            for (int i = 0; i < paramArray.Length; i++) {
                Debug.LogFormat("{0}参数： {1}", i, paramArray[i]);
            }
            param1 = DecryptAES(paramArray[1], ParamPwd);//模块参数
            userName = DecryptAES(paramArray[4], ParamPwd);//账号
        }

        /// <summary>
        /// 获取加密营文件的文件头
        /// </summary>
        /// <param name="path">加密营文件的文件路径</param>
        /// <returns></returns>
        public string GetFileContent(string path)
        {
            Debug.Log(path);
            Debug.Log(StartPosition);
            Debug.Log(Length);
            Debug.Log("=============");
            // The file text read here becomes part of both the AES key for the timestamp and the
            // MD5 input.
            string content = GetFileData(path, StartPosition, Length);
            Debug.LogFormat("fileParam: {0}", content);
            fileParam = content;
            if (paramArray != null && paramArray.Length == paramLength)
            {
                // The key is the file text followed by the license string; its UTF-8 bytes must be
                // 16, 24 or 32 long, otherwise setting Key throws inside DecryptAES, which returns
                // null and sets error.
                param2 = DecryptAES(paramArray[2], fileParam + license);//加密时使用的密钥
                param3 = paramArray[3];//模块时间校验码
                Debug.LogFormat("参数1：{0}，\n\r 参数2：{1},\n\r参数3：{2}", param1, param2, param3);
            }
            else
            {
                Debug.LogErrorFormat("传递的内容null");
            }
            return content;
        }

        /// <summary>
        /// 检测是否有权限使用模块
        /// </summary>
        /// <returns></returns>
        public bool IsLoadModel()
        {
            // An empty or missing check field rejects at once without looking at the timestamp.
            bool isModel = false;
            if (!(param3 == "" || param3 == null))
            {
                if (param2 == null)
                {
                    Debug.LogError("param2 错误！不能为空！");
                }
                else
                {
                    // param2 must hold Unix seconds that int.Parse accepts; a true result here
                    // means the stamp is still within one minute.
                    if (DataTimeExtensions.IsTimeOut(int.Parse(param2), maxMinutes: 1))
                    {
                        // The hash covers module text, timestamp text and file text in that order,
                        // and the comparison ignores letter case.
                        string md5 = MD5Encrypt((param1 + param2 + fileParam), fileParam + license);
                        Debug.Log("md5===:" + md5);
                        if (md5.ToLower() == param3.ToLower())
                        {
                            isModel = true;
                        }
                    }
                    else {
                        Debug.LogFormat("时间过期 {0}天-{1}小时- {2}分钟", DataTimeExtensions.timeSpan.Days, DataTimeExtensions.timeSpan.Hours, DataTimeExtensions.timeSpan.Minutes); 
                    }
                }
            }

            return isModel;
        }

        /// <summary>
        /// 根据指定截取方式去获取某个文件中的特定内容字符串（内容只包含Utf-8 可注释的字符串。）
        /// </summary>
        /// <param name="fileName">文件所在路径</param>
        /// <param name="startPosition">要截取的起始位置</param>
        /// <param name="length">需要读取的字节长度</param>
        /// <returns></returns>
        public string GetFileData(string fileName, long startPosition, int length)
        {
            // A missing file gives an empty string. If the file ends before startPosition plus
            // length, the unread tail of the buffer stays zero and decodes as NUL characters.
            byte[] buffer;
            string outString = "";

            if (File.Exists(fileName))
            {
                using (FileStream reader = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    buffer = new byte[length];
                    reader.Seek(startPosition, SeekOrigin.Begin);
                    reader.Read(buffer, 0, length);

                    reader.Close();
                    reader.Dispose();
                }
                outString = System.Text.Encoding.UTF8.GetString(buffer);
            }
            return outString;
        }

        #region AES
        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="cipherText">Base64编码的密文</param>
        /// <param name="strKey">密钥</param>
        /// <returns></returns>
        public string DecryptAES(string cipherText, string strKey)
        {
            // Expects Base64 input; bad Base64, a wrong key size or bad padding all end in the
            // catch, which returns null.
            try
            {
                Debug.Log("Base64编码的密文:" + cipherText);
                byte[] encryptedData = Convert.FromBase64String(cipherText);
                // ECB mode uses no IV, so the key and PKCS7 padding alone decide the result.
                RijndaelManaged rijndaelCipher = new RijndaelManaged();
                rijndaelCipher.Key = Encoding.UTF8.GetBytes(strKey);
                rijndaelCipher.BlockSize = 128;
                rijndaelCipher.Mode = CipherMode.ECB;
                rijndaelCipher.Padding = PaddingMode.PKCS7;
                byte[] plainText = rijndaelCipher.CreateDecryptor().TransformFinalBlock(encryptedData, 0, encryptedData.Length);
                string origin = Encoding.UTF8.GetString(plainText);
                rijndaelCipher.Clear();
                return origin;
            }catch(Exception e) {
                Debug.LogError("DecryptAES错误"+ e.Message);
                error = true;
                return null;
            }
        }
        #endregion
        #region MD5
        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="myString"></param>
        /// <returns></returns>
        public string GetMD5(string myString)
        {
            // Each of the 16 hash bytes becomes two lowercase hex digits through "x2" (0x0A gives
            // "0a"), giving a 32-character string.
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] fromData = System.Text.Encoding.UTF8.GetBytes(myString);
            byte[] targetData = md5.ComputeHash(fromData);
            string byte2String = null;

            for (int i = 0; i < targetData.Length; i++)
            {
                byte2String += targetData[i].ToString("x2");
            }

            return byte2String;
        }
        #endregion
    }
}
