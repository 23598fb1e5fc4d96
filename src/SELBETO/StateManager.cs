/*
 * Holds states by ID, treats Laststate as the active one and forwards Update to its OnUpdate.
 * EnterState reuses a stored state or creates one by reflection through CustomStateClassAttribute.
 * It then calls OnExit on the old state before OnEnter on the new one. Clear exits the active
 * state and drops the table without disposing anything.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 状态管理器
    /// </summary>
    public class StateManager : ControlBase<StateModuleManager>
    {
        /// <summary>
        /// 当前状态
        /// </summary>
        public IState Laststate;
        /// <summary>
        /// 状态列表
        /// </summary>
        protected Dictionary<string, IState> dicState = new Dictionary<string, IState>();

        protected virtual void Update()
        {
            if (Laststate != null)
            {
                Laststate.OnUpdate();
            }
        }

        public virtual void Clear()
        {
            if (Laststate != null)
            {
                Laststate.OnExit();
                Laststate = null;
            }
            dicState.Clear();
        }

        /// <summary>
        /// A repeated ID is ignored, and the first state is kept.
        /// </summary>
        public void AddState(string _stateID, IState _state)
        {
            if (!dicState.ContainsKey(_stateID))
            {
                dicState.Add(_stateID, _state);
            }
        }

        /// <summary>
        /// 进入状态
        /// </summary>
        public virtual void EnterState(string _stateID)
        {
            IState _state = null;
            if (dicState.ContainsKey(_stateID))
            {
                _state = dicState[_stateID];
                // Entering the active state again does nothing, so entering A, B, B runs only
                // A.OnEnter, A.OnExit and B.OnEnter.
                if (Laststate == _state)
                {
                    return;
                }
            }
            else
            {
                // A missing type, or one that does not implement IState, yields null here. It is
                // logged and leaves the active state untouched.
                _state = CreateState(_stateID);
                if (_state == null)
                {
                    Debug.LogError("类型不存在：" + _stateID);
                    return;
                }
                AddState(_stateID, _state);
            }

            if (Laststate != null)
            {
                Laststate.OnExit();
            }
            _state.OnEnter();
            Laststate = _state;
            Debug.Log("Laststate:" + Laststate);
        }

        protected virtual IState CreateState(string _stateID)
        {
            System.Type type = null;
            type = ReflectUtil.GetCustomClass<CustomStateClassAttribute>(_stateID);
            if (type == null)
            {
                Debug.LogErrorFormat("{0}{1}", "类型获取为空！请检查是否添加属性：", _stateID);
                return null;
            }
            // Activator needs a public parameterless constructor on the found type.
            return System.Activator.CreateInstance(type) as IState;
        }

        public override void OnInit()
        {
        }

        protected override StateModuleManager GetInstance()
        {
            return StateModuleManager.Instance;
        }

        public override void Excute(string areaCode, object Message)
        {
        }
    }
}
