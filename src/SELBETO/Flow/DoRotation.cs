/*
 * Leaf node that tweens an object's rotation with DOTween toward either another object's local
 * Euler angles or the fixed TargetAngle. Both objects are resolved by name in Awake, OnEnter
 * starts the tween, and OnRun reports the result. With IsWait, nodeState becomes COMPLETE only
 * from the tween's OnComplete callback. Without it, OnRun completes on its first call while the
 * tween keeps running.
 */
using DG.Tweening;
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 设置动画
    /// </summary>
    public class DoRotation : ActionNode
    {
        /// <summary>
        /// RotateObjectName
        /// </summary>
        [NodeParameter("RotateObjectName")]
        public string RotateObjectName;

        /// <summary>
        /// TargetObjectName
        /// </summary>
        [NodeParameter("TargetObjectName")]
        public string TargetObjectName;

        /// <summary>
        /// RotateObject
        /// </summary>
        [HideInInspector]public GameObject RotateObject;

        /// <summary>
        /// TargetAngle
        /// </summary>
        [NodeParameter("TargetAngle")]
        public Vector3 TargetAngle;

        /// <summary>
        /// TargetObject
        /// </summary>
        [HideInInspector]public GameObject TargetObject;

        /// <summary>
        /// 缓动效果
        /// </summary>
        [NodeParameter("EaseType")]public Ease EaseType = Ease.InOutQuad;
        
        /// <summary>
        /// 动画执行时间
        /// </summary>
        [NodeParameter("Duration")]
        public float Duration = .5f;

        protected override void Awake()
        {
            base.Awake();
            RotateObject = GetSceneObject(RotateObjectName);
            TargetObject = GetSceneObject(TargetObjectName);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            
            nodeState = NodeState.RUNNING;

            // A found target object takes priority over TargetAngle. Its angles are captured once,
            // when the tween starts.
            if (TargetObject!=null)
            {
                if (IsWait)
                {
                    RotateObject.transform.DORotate(TargetObject.transform.localEulerAngles, Duration)
                        .SetEase(EaseType).OnComplete(() =>
                        {
                            nodeState = NodeState.COMPLETE;
                        });
                }
                else
                {
                    // EaseType is applied only on the IsWait paths, so this tween uses DOTween's
                    // default ease.
                    RotateObject.transform.DORotate(TargetObject.transform.localEulerAngles, Duration);
                    
                }
            }
            else
            {
                if (IsWait)
                {
                    RotateObject.transform.DORotate(TargetAngle, Duration).SetEase(EaseType).OnComplete(() =>
                    {
                        nodeState = NodeState.COMPLETE;
                    });
                }
                else
                {
                    RotateObject.transform.DORotate(TargetAngle, Duration);
                    
                }
            }


        }

        public override NodeState OnRun()
        {
            if (!IsWait)
            {
                nodeState = NodeState.COMPLETE;
            }

            return nodeState;
        }

        public override void OnStop()
        {
            // Kills the tween without completing it, so its callback never fires and nodeState is
            // set here. base.OnStop is not called, so the enter, run and exit flags keep their
            // current values.
            RotateObject.transform.DOKill(false);
            nodeState = NodeState.COMPLETE;
        }
    }
}
