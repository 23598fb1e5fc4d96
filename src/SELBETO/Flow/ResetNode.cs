/*
 * Decorator that, on entry, resets its wrapped child and then itself, logging "Reset"; OnRun
 * returns the state left after that reset without running the child.
 */
using UnityEngine;
using Loxodon.Framework.Localizations;

namespace SELBETO.Flow
{
    public class ResetNode : Decorator
    {
        public override void OnEnter()
        {
            base.OnEnter();
            if (Node != null)
            {
                Node.OnReset();
            }
            OnReset();
        }

        public override NodeState OnRun()
        {
            return nodeState;
        }

        public override void OnReset()
        {
            Debug.Log("Reset");
            base.OnReset();
        }
    }
}
