/*
 * Field attribute that pairs a display name with an integer value, as MessageCode.NONE is tagged
 * with "NONE" and 0. It only stores the two values.
 */
using System;

namespace SELBETO.Flow
{
    /// <summary>
    /// 代码参数特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CodeParameterAttribute : Attribute
    {
        public readonly string displayName;
        public readonly int value;
        
        public CodeParameterAttribute(string name,int value)
        {
            displayName = name;
            this.value = value;
        }
    }
}
