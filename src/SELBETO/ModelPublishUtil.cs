/*
 * Derives a ProjectConfig key and IV from a content string. Eight bytes are sampled at even steps
 * through the string's Encoding.Default bytes, each is bit-inverted, and each 8-byte set is passed
 * to EncryUtil.GetMD5Hash.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SELBETO
{
    public class ModelPublishUtil
    {
        public static ProjectConfig GetProjectConfig(string _content)
        {
            ProjectConfig result = new ProjectConfig();
            var asciiTable = Encoding.Default.GetBytes(_content);
            var keyByte = new byte[8];
            var ivByte = new byte[8];
            // With 15 bytes, keyOffset is 2 and ivOffset is 1, so the key samples indices 0, 2 …
            // 14 and the IV indices 0–7; neither step runs past the last index.
            int keyOffset = (asciiTable.Length - 1) / 7;
            int ivOffset = (asciiTable.Length - 1) / 8;
            int start = 0;
            for (int i = 0; i < keyByte.Length; i++)
            {
                // An empty string has no byte at index 0, so this first read throws.
                keyByte[i] = ((byte)~(asciiTable[start]));
                start += keyOffset;
            }
            start = 0;
            for (int j = 0; j < ivByte.Length; j++)
            {
                ivByte[j] = ((byte)~(asciiTable[start]));
                start += ivOffset;
            }
            result.Key = EncryUtil.GetMD5Hash(keyByte);
            result.IV = EncryUtil.GetMD5Hash(ivByte);
            return result;
        }
    }
}
