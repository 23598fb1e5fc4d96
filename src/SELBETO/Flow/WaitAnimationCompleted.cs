/*
 * Action node that waits for an Animation on a named scene object to stop playing; it does not
 * start the animation itself. The object and its Animation component are looked up once in Awake,
 * and OnStop sets the state to COMPLETE.
 */
using DG.Tweening;
using UnityEngine;

namespace SELBETO.Flow
{
    public class WaitAnimationCompleted : ActionNode
    {
        [NodeParameter("AnimObjectName")]
        public string AnimObjectName;
        GameObject AnimObject;
        [HideInInspector]
        public Animation Anim;
        protected override void Awake()
        {
            base.Awake();
            AnimObject = GetSceneObject(AnimObjectName);
            if (AnimObject == null)
            {
                Debug.LogError(ID + "AnimObject为空！");
                return;
            }
            Anim = AnimObject.GetComponent<Animation>();
            if (Anim == null)
            {
                Debug.LogError(ID + "Anim！");
                return;
            }
        }
        public override NodeState OnRun()
        {
            if (IsWait)
            {
                // With IsWait set, the node is RUNNING while any clip on the Animation plays and
                // completes on the first call after it stops; with IsWait off it completes at
                // once.
                if (Anim.isPlaying)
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
        public override void OnStop()
        {
            base.OnStop();
            nodeState = NodeState.COMPLETE;
        }
    }
}
