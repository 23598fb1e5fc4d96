using UnityEngine;
using UnityEngine.Serialization;

namespace SELBETO.Flow
{
    [NodeClass("PlayAnimator", NodeClassAttribute.NodeType.Leaf)]
    public class PlayAnimator : ActionNode
    {
        /// <summary>
        /// Animator名称
        /// </summary>
        [NodeParameter("AnimObjectName")]
        public string AnimObjectName;

        /// <summary>
        /// Animator
        /// </summary>
        [HideInInspector]
        public GameObject AnimObject;
        
        /// <summary>
        /// Animator
        /// </summary>
        [HideInInspector]
        public Animator Animator;
        
        /// <summary>
        /// 动画机中的状态名称
        /// </summary>
        [NodeParameter("AnimStateName")]
        public string AnimStateName;
        
        /// <summary>
        /// 由某个状态转到执行动作的动画触发变量名
        /// </summary>
        [NodeParameter("AnimTriggerName")]
        public string AnimTriggerName;
        
        /// <summary>
        /// 动画机信息
        /// </summary>
        private AnimatorStateInfo animatorInfo;
        
        /// <summary>
        /// If either lookup fails, only an error is logged and Animator stays null.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            AnimObject = NodeUtil.FindObject(AnimObjectName);
            if (AnimObject == null)
            {
                Debug.LogError("AnimObject of PlayAnimation Action is null!!!");
                return;
            }

            Animator = AnimObject.GetComponent<Animator>();
            if (Animator== null)
            {
                Debug.LogError("Animator of PlayAnimation Action is null!!!");
                return;
            }
        }

        /// <summary>
        /// Only the trigger is set, so which state plays depends on the controller's transitions.
        /// </summary>
        public override void OnEnter()
        {
            Animator.SetTrigger(AnimTriggerName);
        }

        public override NodeState OnRun()
        {
            if (IsWait)
            {
                // Layer 0 only. Completes once the trigger is consumed, no transition is running,
                // the current state is AnimStateName and
                // normalizedTime reaches 1, that is one full pass. For example, 0.5 means halfway,
                // and a looping state passes 1 after its first loop.
                animatorInfo = Animator.GetCurrentAnimatorStateInfo(0);
                if (!Animator.GetBool(AnimTriggerName) && !Animator.IsInTransition(0) &&
                    animatorInfo.normalizedTime >= 1 && animatorInfo.IsName(AnimStateName))
                {
                    nodeState = NodeState.COMPLETE;
                }
            }
            else
            {
                nodeState = NodeState.COMPLETE;
            }

            return nodeState;
        }

        /// <summary>
        /// 重置状态
        /// </summary>
        public override void OnReset()
        {
            base.OnReset();
        }

        /// <summary>
        /// The base already marks the node COMPLETE and sets its flags. The trigger and the playing
        /// state are left untouched.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
           
            nodeState = NodeState.COMPLETE;
        }
    }
}
