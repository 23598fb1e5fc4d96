/*
 * Leaf node that reparents Child under Parent in a single tick. It places Child at the parent's
 * world position plus Offset and sets its local rotation to Angle. ChildName and ParentName are
 * not resolved by this class, so Child and Parent must already be set when the node runs.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 绑定对象（已过时，使用时替换）
    /// </summary>
    [NodeClass("BindObject",NodeClassAttribute.NodeType.Leaf)]
    [System.Obsolete]
    public class BindObject : ActionNode
    {
        /// <summary>
        /// 子对象名字
        /// </summary>
        [NodeParameter("ChildName"),HideInInspector]
        public string ChildName;

        /// <summary>
        /// 子对象
        /// </summary>
        public GameObject Child;

        /// <summary>
        /// 父对象名字
        /// </summary>
        [NodeParameter("ParentName"),HideInInspector]
        public string ParentName;

        /// <summary>
        /// 父对象
        /// </summary>
        public GameObject Parent;

        /// <summary>
        /// 偏移量
        /// </summary>
        [NodeParameter("Offset")]
        public Vector3 Offset;

        /// <summary>
        /// 角度
        /// </summary>
        [NodeParameter("Angle")]
        public Vector3 Angle;

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override NodeState OnRun()
        {
            Child.transform.SetParent(Parent.transform);
            // Offset is added in world space, so the parent's rotation and scale do not change it.
            // For example, a parent at (1,0,0) with Offset (0,2,0) puts the child at (1,2,0).
            Child.transform.position = Parent.transform.position + Offset;
            Child.transform.localEulerAngles = Angle;
            
            return NodeState.COMPLETE;
        }
    }
}
