using System;

namespace SELBETO.Flow
{
    /// <summary>
    /// 节点类特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NodeClassAttribute : Attribute
    {
        /// <summary>
        /// 节点类型
        /// </summary>
        public enum NodeType
        {
            /// <summary>
            /// 组合节点 Child大于0
            /// </summary>
            Composite,

            /// <summary>
            /// 装饰节点 Child等于1
            /// </summary>
            Decorator,

            /// <summary>
            /// 叶子节点
            /// </summary>
            Leaf,
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        public readonly string displayName;

        /// <summary>
        /// 节点类型
        /// </summary>
        public readonly NodeType nodeType;

        /// <summary>
        /// displayName labels the node class, and nodeType gives its role in the tree. For example,
        /// ParallelNode is tagged Composite and Log is tagged Leaf.
        /// </summary>
        public NodeClassAttribute(string name, NodeType type)
        {
            displayName = name;
            nodeType = type;
        }
    }
}
