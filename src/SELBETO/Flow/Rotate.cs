/*
 * Action node that uses DOTween to rotate a scene object to the Euler angles in Angle over
 * Duration seconds. The target is found by name in Awake. With IsWait set, the node stays RUNNING
 * until the tween's OnComplete callback fires; otherwise it completes on the first OnRun while the
 * tween keeps playing.
 */
using UnityEngine;
using Loxodon.Framework.Localizations;
using DG.Tweening;

namespace SELBETO.Flow
{
    [NodeClass("Rotate", NodeClassAttribute.NodeType.Leaf)]
    public class Rotate : ActionNode
    {
        [NodeParameter("TargetName")]
        public string TargetName;
        [HideInInspector]
        public GameObject TargetObject;
        [NodeParameter("Angle")]
        public Vector3 Angle;
        [NodeParameter("Duration")]
        public float Duration = 0.5f;
        protected override void Awake()
        {
            base.Awake();
            TargetObject = GetSceneObject(TargetName);
            if (TargetObject == null)
            {
                Debug.LogError(ID + "TargetObject为空！请检查");
                return;
            }

        }

        public override void OnEnter()
        {
            base.OnEnter();
            if (IsWait)
            {
                nodeState = NodeState.RUNNING;
                // DORotate treats Angle as an absolute world rotation, so with Duration 0.5 and
                // Angle (0, 90, 0) the object ends at (0, 90, 0) half a second later, whatever its
                // starting rotation.
                TargetObject.transform.DORotate(Angle, Duration)
                .OnComplete(() =>
                {
                    nodeState = NodeState.COMPLETE;
                });
            }
            else
            {
                TargetObject.transform.DORotate(Angle, Duration);
            }

        }

        public override NodeState OnRun()
        {
            if (IsWait == false)
            {
                nodeState = NodeState.COMPLETE;
            }
            return nodeState;
        }
    }
}
