using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 数据文件解密：AES（ECB，PKCS7），密钥取自密码的 UTF-8 字节，与 LogonModel 的做法相同
    /// </summary>
    public static class EncryptUtil
    {
        /// <summary>
        /// Decrypts Base64 text into UTF-8 text. Null when the data or the password is wrong.
        /// </summary>
        public static string Decrypt(string _data, string _pwd)
        {
            try
            {
                byte[] _bytes = Transform(Convert.FromBase64String(_data.Trim()), _pwd);
                return Encoding.UTF8.GetString(_bytes);
            }
            catch (Exception e)
            {
                Debug.LogError("解密错误：" + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Decrypts raw bytes. Null when the data or the password is wrong.
        /// </summary>
        public static byte[] DecryptByte(byte[] _data, string _pwd)
        {
            try
            {
                return Transform(_data, _pwd);
            }
            catch (Exception e)
            {
                Debug.LogError("解密错误：" + e.Message);
                return null;
            }
        }

        private static byte[] Transform(byte[] _data, string _pwd)
        {
            using (Aes _aes = Aes.Create())
            {
                _aes.Mode = CipherMode.ECB;
                _aes.Padding = PaddingMode.PKCS7;
                _aes.Key = GetKey(_pwd);
                using (ICryptoTransform _decryptor = _aes.CreateDecryptor())
                {
                    return _decryptor.TransformFinalBlock(_data, 0, _data.Length);
                }
            }
        }

        /// <summary>
        /// A 16, 24 or 32 byte password is the key as it is; other lengths are padded with zeros to
        /// the next of those sizes, or cut at 32.
        /// </summary>
        private static byte[] GetKey(string _pwd)
        {
            byte[] _bytes = Encoding.UTF8.GetBytes(_pwd ?? string.Empty);
            int _size = _bytes.Length <= 16 ? 16 : _bytes.Length <= 24 ? 24 : 32;
            byte[] _key = new byte[_size];
            Array.Copy(_bytes, _key, Math.Min(_size, _bytes.Length));
            return _key;
        }
    }
}
