/*
 * Action node that, on each OnRun, puts a named child under a named parent, places it at the
 * parent's world position plus Offset and sets its local Euler angles to Angle. Both objects are
 * looked up once in Awake.
 */
using Loxodon.Framework.Localizations;
using UnityEngine;

namespace SELBETO.Flow
{
    [NodeClass("SetParent", NodeClassAttribute.NodeType.Leaf)]
    public class SetParent : ActionNode
    {
        [NodeParameter("ChildName")]
        public string ChildName;
        [HideInInspector]
        public GameObject Child;
        [NodeParameter("ParentName")]
        public string ParentName;
        [HideInInspector]
        public GameObject Parent;
        [NodeParameter("Offset")]
        public Vector3 Offset = Vector3.zero;
        [NodeParameter("Angle")]
        public Vector3 Angle;
        protected override void Awake()
        {
            base.Awake();
            Child = GetSceneObject(ChildName);
            Parent = GetSceneObject(ParentName);
        }
        public override void OnEnter()
        {
            base.OnEnter();
        }
        public override NodeState OnRun()
        {
            Child.transform.SetParent(Parent.transform);
            // Offset is in world space and ignores the parent's rotation: a parent at (1, 0, 0)
            // with Offset (0, 1, 0) puts the child at (1, 1, 0).
            Child.transform.position = Parent.transform.position + Offset;
            Child.transform.localEulerAngles = Angle;
            return NodeState.COMPLETE;
        }

    }
}
