using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// Message code names as constants. CodeParameter pairs each one with a display name and an
    /// integer.
    /// </summary>
    public class MessageCode
    {
        /// <summary>
        /// 没有消息
        /// </summary>
        [CodeParameter("NONE", 0)]
        public const string NONE = "NONE";
    }
    /// <summary>
    /// 动作节点类
    /// </summary>
    /// <remarks>
    /// 每个动作都独立的类
    /// </remarks>
    public class ActionNode : MonoBaseNode
    {
        /// <summary>
        /// 是否等待，如果等待则动作完成后节点返回完成，否则返回执行
        /// </summary>
        [NodeParameter("EnumNodeMessageCode")]
        public bool IsWait = false;
        
        /// <summary>
        /// Empty by default, and subclasses may override it.
        /// </summary>
        public virtual void SetAttribute()
        {
            
        }
    }
}
