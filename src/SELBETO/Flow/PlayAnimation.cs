/*
 * Leaf node that plays a named clip on a legacy Animation component found on a scene object. Awake
 * locates the object through NodeUtil.FindObject, and if the object or its Animation is missing it
 * logs an error and stops. OnEnter rewinds and starts the clip. With IsWait, OnRun stays RUNNING
 * while the component is playing.
 */
using DG.Tweening;
using UnityEngine;

namespace SELBETO.Flow
{
    [NodeClass("PlayAnimation", NodeClassAttribute.NodeType.Leaf)]
    public class PlayAnimation : ActionNode
    {
        /// <summary>
        /// AnimationName
        /// </summary>
        [NodeParameter("AnimObjectName")]
        public string AnimObjectName;

        /// <summary>
        /// TargetObject
        /// </summary>
        [HideInInspector]
        public GameObject AnimObject;
        
        /// <summary>
        /// TargetObject
        /// </summary>
        [HideInInspector]
        public UnityEngine.Animation Animation;
        
        /// <summary>
        /// AnimationName
        /// </summary>
        [NodeParameter("AnimName")]
        public string AnimName;
        
        /// <summary>
        /// 动画播放速度
        /// </summary>
        [NodeParameter("AnimSpeed")]
        public float AnimSpeed = 1;
        
        protected override void Awake()
        {
            base.Awake();
            AnimObject = NodeUtil.FindObject(AnimObjectName);
            if (AnimObject == null)
            {
                Debug.LogError("AnimObject of PlayAnimation Action is null!!!");
                return;
            }

            Animation = AnimObject.GetComponent<UnityEngine.Animation>();
            if (Animation== null)
            {
                Debug.LogError("Animation of PlayAnimation Action is null!!!");
                return;
            }
        }

        /// <summary>
        /// Requires Awake to have found the Animation and AnimName to name one of its clips.
        /// base.OnEnter is not called here.
        /// </summary>
        public override void OnEnter()
        {
            Animation[AnimName].speed = AnimSpeed;
            // Rewinding to normalizedTime 0 before Play restarts the clip from its beginning, even
            // if it had stopped part way through.
            Animation[AnimName].normalizedTime = 0;
            Animation.Play(AnimName);
        }


        public override NodeState OnRun()
        {
            if (IsWait)
            {
                // isPlaying covers any clip on the component, not only AnimName, so another clip
                // that is still playing keeps the node RUNNING.
                if (Animation.isPlaying)
                {
                    nodeState = NodeState.RUNNING;
                }
                else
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
            // With no Animation component, only the base reset runs. Otherwise AnimName is rewound
            // and playback is stopped before the next run.
            if (Animation != null)
            {
                Animation[AnimName].normalizedTime = 0;
                Animation.Stop();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            if (Animation != null)
            {
                Animation.Stop();
            }

            nodeState = NodeState.COMPLETE;
        }
    }
}
