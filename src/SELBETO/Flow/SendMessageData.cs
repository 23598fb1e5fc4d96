/*
 * Serializable pair of a type tag and a text value, used as a message payload. GetDataType maps
 * the tag to a System.Type, and GetDataValue parses Value into a boxed string, int, float or bool.
 */
using System;
using UnityEngine;

namespace SELBETO.Flow
{
    [System.Serializable]
    public class SendMessageData
    {
        public enum MessageDataType
        {
            String,
            Int,
            Float,
            Bool
        }
        [SerializeField]
        public MessageDataType Type = MessageDataType.String;

        [SerializeField]
        public string Value;
        /// <summary>
        /// Returns the Type object itself, boxed as object; the switch covers all four tags, so
        /// null comes back only for a value outside the enum.
        /// </summary>
        public object GetDataType()
        {
            Type t = null;
            switch (Type)
            {
                case MessageDataType.String:
                    t = typeof(String);
                    break;
                case MessageDataType.Int:
                    t = typeof(Int32);
                    break;
                case MessageDataType.Float:
                    t = typeof(Single);
                    break;
                case MessageDataType.Bool:
                    t = typeof(bool);
                    break;
            }
            return t;
        }
        public object GetDataValue()
        {
            object t = null;
            // An empty or null Value yields an empty string whatever the tag, so callers can
            // detect "no data" through ToString.
            if (string.IsNullOrEmpty(Value))
            {
                return "";
            }
            // Example: Type Int with Value "42" returns the boxed int 42, and Type Bool with Value
            // "False" returns false.
            switch (Type)
            {
                case MessageDataType.String:
                    t = Value;
                    break;
                case MessageDataType.Int:
                    // These Parse calls throw FormatException on text that does not fit.
                    // Single.Parse uses the invariant culture. bool.Parse accepts "true" or "false"
                    // in any letter case.
                    t = Int32.Parse(Value);
                    break;
                case MessageDataType.Float:
                    t = Single.Parse(Value, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case MessageDataType.Bool:
                    t = bool.Parse(Value);
                    break;
            }
            return t;
        }
    }
}
