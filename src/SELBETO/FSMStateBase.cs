using System;

namespace SELBETO
{
    /// <summary>
    /// Base state with empty hooks; subclasses override only the ones they need.
    /// </summary>
    public class FSMStateBase : IFSMState, IDisposable
    {
        #region 字段
        /// <summary>
        /// 当前状态的名称。
        /// </summary>
        public string Name { get; set; }
        #endregion

        #region Constructor
        public FSMStateBase()
        {
            // The default name is the full type name, for example "SELBETO.IdleState". That is
            // the key FSM.EnterState<T>() looks up.
            Name = GetType().ToString();
        }

        /// <summary>
        /// A state named here must be entered with EnterState(string), unless the name equals its
        /// full type name.
        /// </summary>
        public FSMStateBase(string _stateName)
        {
            Name = _stateName;
        }
        #endregion
        
        #region methods
        /// <summary>
        /// 状态开始
        /// </summary>
        public virtual void OnEnter()
        {
        }

        /// <summary>
        /// 状态结束
        /// </summary>
        public virtual void OnExit()
        {
        }


        /// <summary>
        /// 状态逻辑
        /// </summary>
        public virtual void Update()
        {
        }

        public virtual void Dispose()
        {
        }
        #endregion
    }

}
