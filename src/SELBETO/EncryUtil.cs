using System.Security.Cryptography;
using System.Text;

namespace SELBETO
{
    /// <summary>
    /// 加密工具：DES 解密资源包、MD5 摘要
    /// </summary>
    public static class EncryUtil
    {
        /// <summary>
        /// DES in CBC mode with PKCS7 padding. Key and IV are the first 8 bytes of the UTF-8 text
        /// (shorter text is padded with zeros).
        /// </summary>
        public static byte[] DESDecrypt(byte[] _data, string _key, string _iv)
        {
            using (DES _des = DES.Create())
            {
                _des.Mode = CipherMode.CBC;
                _des.Padding = PaddingMode.PKCS7;
                _des.Key = First8(_key);
                _des.IV = First8(_iv);
                using (ICryptoTransform _decryptor = _des.CreateDecryptor())
                {
                    return _decryptor.TransformFinalBlock(_data, 0, _data.Length);
                }
            }
        }

        /// <summary>
        /// MD5 of the bytes as 32 lowercase hex digits.
        /// </summary>
        public static string GetMD5Hash(byte[] _data)
        {
            using (MD5 _md5 = MD5.Create())
            {
                byte[] _hash = _md5.ComputeHash(_data);
                StringBuilder _sb = new StringBuilder(_hash.Length * 2);
                foreach (byte _b in _hash)
                {
                    _sb.Append(_b.ToString("x2"));
                }
                return _sb.ToString();
            }
        }

        private static byte[] First8(string _text)
        {
            byte[] _bytes = Encoding.UTF8.GetBytes(_text ?? string.Empty);
            byte[] _result = new byte[8];
            System.Array.Copy(_bytes, _result, System.Math.Min(8, _bytes.Length));
            return _result;
        }
    }
}
