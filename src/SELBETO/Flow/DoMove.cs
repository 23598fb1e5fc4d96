/*
 * Leaf node that moves an object in world space with DOTween, toward another object's position or
 * toward the fixed TargetPosition. Awake resolves both transforms by name. OnEnter starts the
 * tween and writes the private state field, which OnRun copies into nodeState on each tick. With
 * IsWait, the field becomes COMPLETE in the tween callback; otherwise OnEnter sets it at once, and
 * the tween keeps running after the node has finished.
 */
using DG.Tweening;
using UnityEngine;

namespace SELBETO.Flow
{
    [NodeClass("DoMove", NodeClassAttribute.NodeType.Leaf)]
    public class DoMove : ActionNode
    {
        /// <summary>
        /// MoveObjectName
        /// </summary>
        [NodeParameter("MoveObjectName")]public string MoveObjectName;

        /// <summary>
        /// Move时长
        /// </summary>
        [NodeParameter("Duration")]
        public float Duration = .5f;
        
        /// <summary>
        /// TargetObjectName
        /// </summary>
        [NodeParameter("TargetObjectName")]public string TargetObjectName;

        /// <summary>
        /// MoveObject
        /// </summary>
        private Transform MoveObject;
        
        /// <summary>
        /// TargetObject
        /// </summary>
        private Transform targetPosition;

        /// <summary>
        /// TargetPosition
        /// </summary>
        [NodeParameter("TargetPosition")]public Vector3 TargetPosition;
        /// <summary>
        /// 动画缓动效果
        /// </summary>
        [NodeParameter("EaseType")]
        public Ease EaseType = Ease.InOutQuad;

        /// <summary>
        /// MoveObjectName must find an object; an unfound target leaves TargetPosition in use.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            MoveObject = GetSceneObject(MoveObjectName).transform;
            var targetObject = string.IsNullOrEmpty(TargetObjectName) ? null : GetSceneObject(TargetObjectName);
            targetPosition = targetObject != null ? targetObject.transform : null;
        }

        private void Start()
        {
            
        }

        /// <summary>
        /// Written by OnEnter, by the tween callback and by OnStop. OnRun copies it into nodeState on each
        /// tick.
        /// </summary>
        private NodeState state = NodeState.RUNNING;
        
        public override void OnEnter()
        {
            base.OnEnter();
            
            // Resetting state here lets a reset node run again. Without it, a state left at
            // COMPLETE from the previous run would end the node on its first tick.
            state = NodeState.RUNNING;
            if (targetPosition != null)
            {
                if (IsWait)
                {
                    // The destination is read once when the tween starts, so moving the target
                    // object afterwards does not change where the object ends up.
                    MoveObject.DOMove(targetPosition.position, Duration).SetEase(EaseType).OnComplete(() =>
                    {
                        state = NodeState.COMPLETE;
                    });
                }
                else
                {
                    MoveObject.DOMove(targetPosition.position, Duration).SetEase(EaseType);
                    state = NodeState.COMPLETE;
                }
            }
            else
            {
                if (IsWait)
                {
                    MoveObject.DOMove(TargetPosition, Duration).SetEase(EaseType).OnComplete(() =>
                    {
                        state = NodeState.COMPLETE;
                    });
                }
                else
                {
                    MoveObject.DOMove(TargetPosition, Duration).SetEase(EaseType);
                    state = NodeState.COMPLETE;
                }
            }
        }

        public override NodeState OnRun()
        {
            nodeState = state;
            return nodeState;
        }

        public override void OnStop()
        {
            // Stops the tween in place without running OnComplete. Both state and nodeState are
            // set so that the next OnRun also reports COMPLETE.
            MoveObject.DOKill(false);
            state = NodeState.COMPLETE;
            nodeState = NodeState.COMPLETE;
        }
    }
}
