/*
 * Base for nodes that wait on an outside signal: OnEnter clears isSuccess, Check is called from
 * outside, and OnRun reports RUNNING until isSuccess turns true. OnStop sets isSuccess, so a
 * stopped condition reports COMPLETE on its next run.
 */
using UnityEngine;
using Loxodon.Framework.Localizations;

namespace SELBETO.Flow
{
    public class Condition : MonoBaseNode
    {
        /// <summary>
        /// 条件是否达成
        /// </summary>
        protected bool isSuccess;

        public virtual void Check(object _data = null)
        {
            // The base only rejects calls made before OnEnter; setting isSuccess is left to the
            // overriding methods.
            if (isOnEnter == false)
            {
                Debug.Log("还不到触发的时候！！！" + gameObject.name);
                return;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            isSuccess = false;
        }

        public override NodeState OnRun()
        {
            nodeState = isSuccess ? NodeState.COMPLETE : NodeState.RUNNING;
            return nodeState;
        }

        public override void OnReset()
        {
            base.OnReset();
            isSuccess = false;
        }

        public override void OnStop()
        {
            isSuccess = true;
            base.OnStop();
        }
    }
}
