/*
 * Field attribute that carries only a display name, fixed in the constructor and read-only
 * afterwards.
 */
using System;

namespace SELBETO
{
    /// <summary>
    /// 参数特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ParameterAttribute : System.Attribute
    {
        /// <summary>
        /// 参数的名称
        /// </summary>
        public readonly string displayName;

        public ParameterAttribute(string name)
        {
            this.displayName = name;
        }
    }
}
