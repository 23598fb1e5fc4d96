/*
 * Decorator that runs its wrapped node and returns that node's state unchanged.
 */
using UnityEngine;
using Loxodon.Framework.Localizations;

namespace SELBETO.Flow
{
    public class WatiNodeCompleted : Decorator
    {
        public override NodeState OnRun()
        {
            return Node.OnRun();
        }
    }
}
