/*
 * Marks a method with a node method ID string, stored read-only; the attribute has no other data
 * or behavior.
 */
using System;

namespace SELBETO.Flow
{
    /// <summary>
    /// 节点方法特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class NodeMethodAttribute:Attribute
    {
        /// <summary>
        /// 节点方法ID
        /// </summary>
        public readonly string id;

        public NodeMethodAttribute(string behaviorId)
        {
            id = behaviorId;
        }
    }
}
