/*
 * Leaf node that tweens the local scale of a named scene object to TargetScale with DOTween. With
 * IsWait, the tween's callback completes the node; otherwise OnRun reports COMPLETE on its first
 * call.
 */
using UnityEngine;
using DG.Tweening;

namespace SELBETO.Flow
{
    public class DoScale : ActionNode
    {
        /// <summary>
        /// TargetObjectName
        /// </summary>
        [NodeParameter("TargetObjectName")]
        public string TargetObjectName;

        /// <summary>
        /// TargetObject
        /// </summary>
        [HideInInspector]public GameObject Target;

        /// <summary>
        /// TargetScale
        /// </summary>
        [NodeParameter("TargetScale")]
        public Vector3 TargetScale;
        /// <summary>
        /// Duration
        /// </summary>
        [NodeParameter("Duration")]
        public float Duration = .5f;

        /// <summary>
        /// 动画缓动效果
        /// </summary>
        [NodeParameter("EaseType")]
        public Ease EaseType = Ease.InOutQuad;


        protected override void Awake()
        {
            base.Awake();
            Target = GetSceneObject(TargetObjectName);
            
        }

        public override void OnEnter()
        {
            base.OnEnter();

            nodeState = NodeState.RUNNING;

            // When no object was found, no tween starts. With IsWait, the node then stays RUNNING
            // until OnStop; without it, OnRun still completes.
            if (Target!=null)
            {
                if (IsWait)
                {
                    Target.transform.DOScale(TargetScale, Duration).SetEase(EaseType).OnComplete(() =>
                    {
                        nodeState = NodeState.COMPLETE;
                    });
                }
                else
                {
                    Target.transform.DOScale(TargetScale, Duration);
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
            // A missing target is tolerated here. The tween is stopped in place, so its completion
            // callback does not fire.
            if (Target != null)
            {
                Target.transform.DOKill(false);
            }
            nodeState = NodeState.COMPLETE;
        }
    }
}
