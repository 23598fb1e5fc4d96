/*
 * Leaf node that moves nothing itself. It sends a message through ManagerCenter.Dispatch on
 * channel 4, keyed by objectControlBaseName joined with the tweenState name. The message carries
 * the target controller name, the ease as an int, the duration and, with IsWait, a completion
 * callback. OnRun only returns nodeState, so with IsWait the node finishes only when that callback
 * runs or OnStop is called.
 */
using DG.Tweening;
using UnityEngine;

namespace SELBETO.Flow
{
    [NodeClass("DoTransform", NodeClassAttribute.NodeType.Leaf)]
    public class DoTransform : ActionNode
    {
        [SerializeField]
        public enum TweenState
        {
            _DOTWEEN_START,
            _DOTWEEN,
            _DOTWEEN_STOP
        }

        [SerializeField]
        public TweenState tweenState = TweenState._DOTWEEN;
        
        /// <summary>
        /// 目标物体控制器名字
        /// </summary>
        [SerializeField]
        public string gameControllerTargetName;
        
        /// <summary>
        /// 缓动效果
        /// </summary>
        [NodeParameter("EaseType")]
        public Ease EaseType = Ease.InOutQuad;

        [NodeParameter("Duration")]
        public float Duration = 0.5f;
        
        /// <summary>
        /// 此对象的物体控制器名字
        /// </summary>
        [SerializeField]
        public string objectControlBaseName;

        public override void OnEnter()
        {
            base.OnEnter();
            
            // With either name empty, nothing is dispatched and nodeState stays READY as Tick set
            // it, so the node does not complete on its own.
            if (string.IsNullOrEmpty(objectControlBaseName) || string.IsNullOrEmpty(gameControllerTargetName))
            {
                Debug.LogWarning("objectContril有误，请检查！");
                return;
            }

            if (IsWait)
            {
                System.Action action = default;
                action += () =>
                {
                    nodeState = NodeState.COMPLETE;
                };
                
                // The key is built from the enum's name. For example, base name "Cube" with
                // _DOTWEEN gives "Cube_DOTWEEN".
                ManagerCenter.Dispatch(4,
                    objectControlBaseName + tweenState.ToString(),
                    new MessageData<string,int,float,System.Action>(gameControllerTargetName, (int) EaseType, Duration, action));
            }
            else
            {
                nodeState = NodeState.COMPLETE;
                ManagerCenter.Dispatch(4,
                    objectControlBaseName + tweenState.ToString(),
                    new MessageData<string,int,float>(gameControllerTargetName, (int) EaseType, Duration));
            }
        }


        public override NodeState OnRun()
        {
            return nodeState;
        }

        public override void OnStop()
        {
            base.OnStop();

            isOnRun = true;
            isOnEnter = true;
            isOnExit = true;
            // The stop message always uses the _DOTWEEN_STOP suffix, whatever tweenState holds,
            // and it carries no data.
            ManagerCenter.Dispatch(4, objectControlBaseName + "_DOTWEEN_STOP", null);
        }
    }
}
