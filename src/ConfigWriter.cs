/*
 * Sets one setting in a text file: the first line starting with subKey, at or after a line
 * containing mainKey, becomes "subKey = text", and the whole file is written back.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class ConfigWriter
{
    public static void WriteDictionary(string path, string mainKey, string subKey,string text)
    {
        bool b = false;
        string[] str = File.ReadAllLines(path, Encoding.Default);
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i].Contains(mainKey))
            {
                Debug.Log("主键存在");
                b = true;
            }
            if (b&&str[i].StartsWith(subKey))
            {
                str[i] = subKey + " = " + text;
                break;
            }
        }
         // If nothing matched, the file is still rewritten, with lines joined by CRLF and no
         // trailing newline.
         string rStr = string.Join("\r\n", str);
         File.WriteAllText(path, rStr);
    }
}
