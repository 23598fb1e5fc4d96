/*
 * Action node that, on entry, finds a target and a relative object by name and turns the target by
 * Angle on top of its current local Euler angles. If either object is missing, it logs an error
 * and leaves the rotation as it was. OnRun always reports COMPLETE.
 */
using UnityEngine;
using Loxodon.Framework.Localizations;
using DG.Tweening;
namespace SELBETO.Flow
{
    [NodeClass("SetAngle", NodeClassAttribute.NodeType.Leaf)]

    public class SetAngle : ActionNode
    {
        [NodeParameter("TargetObjectName")]
        public string TargetObjectName;
        [HideInInspector]
        public GameObject TargetObject;
        [NodeParameter("RelativeObjectName")]
        public string RelativeObjectName;
        [HideInInspector]
        public GameObject RelativeObject;

        [NodeParameter("Angle")]
        public Vector3 Angle;
        protected override void Awake()
        {
            base.Awake();

        }
        public override void OnEnter()
        {
            base.OnEnter();
            // Both lookups run on every entry rather than in Awake, so objects that appear after
            // the node starts are still found.
            TargetObject = GetSceneObject(TargetObjectName);
            RelativeObject = GetSceneObject(RelativeObjectName);
            if (TargetObject == null || RelativeObject == null)
            {
                Debug.LogError(ID + "TargetObject&&RelativeObject，请检查");
                return;
            }

            if (RelativeObject != null)
            {
                // Angle is added, not assigned: a local rotation of (0, 90, 0) plus Angle (0, 45,
                // 0) becomes (0, 135, 0), and each further entry adds another 45.
                TargetObject.transform.localEulerAngles = TargetObject.transform.localEulerAngles + Angle;

            }
            else
            {
                TargetObject.transform.localEulerAngles = Angle;

            }
        }
        public override NodeState OnRun()
        {
            return NodeState.COMPLETE;
        }

    }
}
