using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace SELBETO
{
    /// <summary>
    /// INI configuration file reader.
    /// </summary>
    public class ConfigReader
    {
        public ConfigReader() { }
        public ConfigReader(byte[] bytes) { mBuffer = bytes; }
        public ConfigReader(TextAsset asset) { mBuffer = asset.bytes; }

        /// <summary>
        /// Convert the specified buffer, start and count values to a UTF-8 string.
        /// </summary>
        static string ReadLine(byte[] buffer, int start, int count) { return Encoding.UTF8.GetString(buffer, start, count); }

        byte[] mBuffer = null;
        int mOffset = 0;

        /// <summary>
        /// Is there any data left to be read?
        /// </summary>
        public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

        /// <summary>
        /// Read a single line from the file.
        /// </summary>
        public string ReadLine()
        {
            // Skips every byte below 32, which swallows blank lines, the LF after a CR and leading
            // tabs. For example, "a=b\r\n\tc" reads as "a=b" and then "c".
            int max = mBuffer.Length;
            while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;
            int end = mOffset;

            if (end < max)
            {
                for (; end < max; ++end)
                {
                    int ch = (int)(mBuffer[end]);

                    // If we encounter a newline or carriage return, time to split
                    if (ch == 10 || ch == 13)
                    {
                        break;
                    }
                }

                string line = ReadLine(mBuffer, mOffset, end - mOffset);
                // Steps past the single CR or LF that ended the line.
                mOffset = end + 1;
                return line;
            }
            else mOffset = max;
            // Null only at the end of the data.
            return null;
        }

        /// <summary>
        /// Read the INI file and decompose it into a multi-dictionary (a dictionary of dictionaries), with group + tag being the key.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> ReadDictionary()
        {
            Dictionary<string, Dictionary<string, string>> dict = new Dictionary<string, Dictionary<string, string>>();

            char[] separator = new char[] { '=' };
            // Keys before the first [section] go into "Config".
            string section = "Config";

            // Lines starting with * are skipped. The check is on the raw line, so an indented *
            // line is not.
            while (canRead)
            {
                string line = ReadLine();
                if (line == null) break;

                // Ignore comments
                if (line.StartsWith("*")) continue;

                // Group
                if (line.StartsWith("["))
                {
                    int min = line.IndexOf("]");
                    // "[Audio]" gives section "Audio". A line without "]" makes Substring throw.
                    section = line.Substring(1, min - 1);

                    if (!dict.ContainsKey(section))
                    {
                        dict.Add(section, new Dictionary<string, string>());
                    }
                }
                else
                {
                    // Splits at the first = only: "url=a=b" gives key "url" and value "a=b". Lines
                    // without = are ignored.
                    string[] split = line.Split(separator, 2, StringSplitOptions.None);

                    if (split.Length == 2)
                    {
                        string key = split[0].Trim();
                        string val = split[1].Trim();
                        if (!dict.ContainsKey(section))
                        {
                            dict.Add(section, new Dictionary<string, string>());
                        }
                        // A key repeated within one section throws, as Dictionary.Add does.
                        dict[section].Add(key, val);
                    }
                }
            }
            return dict;
        }
    }
}
