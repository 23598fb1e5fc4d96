/*
 * Two attributes attach display metadata for reading through reflection. CodeClassAttribute puts a
 * display name and a Type on a class, and CodeParameterAttribute puts a display name and a value
 * on a field.
 */
using System;

namespace SELBETO
{
    /// <summary>
    /// 代码特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CodeClassAttribute : System.Attribute
    {
        /// <summary>
        /// 显示名称
        /// </summary>
        public string displayName;

        /// <summary>
        /// 类型
        /// </summary>
        public Type Type;

        public CodeClassAttribute(string name, Type _type)
        {
            this.displayName = name;
            this.Type = _type;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class CodeParameterAttribute : System.Attribute
    {
        /// <summary>
        /// 参数的名称
        /// </summary>
        public readonly string DisplayName;

        /// <summary>
        /// 参数的值
        /// </summary>
        public readonly object DisplayValue;

        /// <summary>
        /// _value must be a constant, typeof or array expression, as for any attribute argument,
        /// because it is stored in metadata.
        /// </summary>
        public CodeParameterAttribute(string _name, object _value)
        {
            this.DisplayName = _name;
            this.DisplayValue = _value;
        }
    }
}
