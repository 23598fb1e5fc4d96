/*
 * Tags a field with a display name and stores nothing else. Node fields throughout this namespace
 * carry it.
 */
using System;

namespace SELBETO.Flow
{
    /// <summary>
    /// 节点参数特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NodeParameterAttribute : Attribute
    {
        public readonly string displayName;

        public NodeParameterAttribute(string name)
        {
            displayName = name;
        }
    }
}
