/*
 * Leaf node that tweens an object's local rotation with DOTween, either toward another object's
 * local Euler angles or toward the fixed TargetAngle. Awake looks up both objects by name through
 * the node manager, and OnEnter starts the tween. With IsWait, the tween's OnComplete callback
 * sets nodeState to COMPLETE, and OnRun returns RUNNING until then. Without IsWait, OnRun reports
 * COMPLETE on its first call while the tween keeps playing.
 */
using DG.Tweening;
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 执行局部旋转动画
    /// </summary>
    public class DoLocalRotation : ActionNode
    {
        /// <summary>
        /// 旋转对象名称
        /// </summary>
        [NodeParameter("RotateObjectName")]public string RotateObjectName;

        /// <summary>
        /// 执行旋转目标对象名称，localEuler获取
        /// </summary>
        [NodeParameter("TargetObjectName")]public string TargetObjectName;
        
        /// <summary>
        /// 旋转对象
        /// </summary>
        [HideInInspector]public GameObject RotateObject;
       
        /// <summary>
        /// 旋转角度
        /// </summary>
        [NodeParameter("TargetAngle")]public Vector3 TargetAngle;
        
        /// <summary>
        /// 旋转时长
        /// </summary>
        [NodeParameter("Duration")]public float Duration = .5f;
        
        /// <summary>
        /// 执行旋转目标对象
        /// </summary>
        [HideInInspector]public GameObject TargetObject;
        
        /// <summary>
        /// 动画缓动效果
        /// </summary>
        [NodeParameter("EaseType")]public Ease EaseType = Ease.InOutQuad;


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

            // A found target object takes priority over TargetAngle. Its angles are read once
            // here, so later changes to the target do not redirect the tween.
            if (TargetObject != null)
            {
                if (IsWait)
                {
                    RotateObject.transform.DOLocalRotate(TargetObject.transform.localEulerAngles, Duration)
                        .SetEase(EaseType).OnComplete(()=>
                        {
                            nodeState = NodeState.COMPLETE;
                        });
                }
                else
                {
                    // EaseType is applied only on the IsWait paths, so this tween uses DOTween's
                    // default ease.
                    RotateObject.transform.DOLocalRotate(TargetObject.transform.localEulerAngles, Duration);
                }
            }
            else
            {
                if (IsWait)
                {
                    RotateObject.transform.DOLocalRotate(TargetAngle, Duration).SetEase(EaseType).OnComplete(()=>
                    {
                        nodeState = NodeState.COMPLETE;
                    });
                }
                else
                {
                    RotateObject.transform.DOLocalRotate(TargetAngle, Duration);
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
            // DOKill(false) stops the tween where it is without jumping to its end value, so
            // OnComplete does not run; nodeState is set directly instead.
            RotateObject.transform.DOKill(false);
            nodeState = NodeState.COMPLETE;
        }
    }
}
