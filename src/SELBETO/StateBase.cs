/*
 * Abstract base that makes each state implement the IState lifecycle hooks and Dispose, with no
 * shared behaviour.
 */
using UnityEngine;

namespace SELBETO
{
    public abstract class StateBase : IState, System.IDisposable
    {
        public abstract void OnInit();
        public abstract void OnEnter();
        public abstract void OnUpdate();
        public abstract void OnExit();
        public abstract void OnReset();
        public abstract void Dispose();
    }
}
