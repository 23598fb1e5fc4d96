/*
 * Finite state machine keyed by state name: AddState stores each state in a dictionary for lookup
 * and a list for disposal. EnterState runs the old state's OnExit, then the new state's OnEnter.
 * UpdateState forwards each tick to the current state's Update. Dispose disposes the added states
 * and empties both collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    public class FSM : IDisposable
    {
        /// <summary>
        /// 记录所有状态
        /// </summary>
        Dictionary<string, IFSMState> dicState = new Dictionary<string, IFSMState>();
        /// <summary>
        /// 所有状态的列表
        /// </summary>
        List<IFSMState> allState = new List<IFSMState>();

        /// <summary>
        /// Public and writable, so assigning it directly changes which state UpdateState drives
        /// without calling OnExit or OnEnter.
        /// </summary>
        public string CurrentState;

        /// <summary>
        /// 添加一个状态
        /// </summary>
        /// <param name="_state"></param>
        public void AddState(IFSMState _state)
        {
            if (_state == null) { return; }
            // Names must be unique: a second state with the same Name throws before either
            // collection changes, and a null Name makes ContainsKey throw.
            if (dicState.ContainsKey(_state.Name)) { throw new Exception("状态重复：" + _state.Name); }

            dicState.Add(_state.Name, _state);
            allState.Add(_state);
        }
        
        public void Dispose()
        {
            // Disposes the states in the order they were added; the current state gets no OnExit,
            // and CurrentState keeps its old value afterwards.
            for (int i = 0; i < allState.Count; i++)
            {
                allState[i].Dispose();
                allState[i] = null;
            }
            allState.Clear();
            dicState.Clear();
        }

        /// <summary>
        /// 进入一个状态
        /// </summary>
        public void EnterState<T>() where T : IFSMState
        {
            // Uses the full type name, for example "SELBETO.IdleState". This matches
            // FSMStateBase's default name, so a state given a custom name can't be entered this
            // way.
            Type type = typeof(T);
            EnterState(type.ToString());
        }

        /// <summary>
        /// 进入一个状态
        /// </summary>
        /// <param name="_state"></param>
        public void EnterState(string _state)
        {
            //不同状态才能设置
            if (!string.Equals(CurrentState, _state))
            {
                //退出当前状态
                if (!string.IsNullOrEmpty(CurrentState))
                {
                    IFSMState oldState = null;
                    dicState.TryGetValue(CurrentState, out oldState);
                    if (oldState != null)
                    {
                        Debug.Log("退出状态" + CurrentState);
                        oldState.OnExit();
                    }
                }
                //进入新状态
                IFSMState newState = null;
                // An unknown name is still stored below, so entering "Missing" from "Idle" runs
                // Idle's OnExit, then leaves no state running, and UpdateState does nothing until
                // a known state is entered.
                dicState.TryGetValue(_state, out newState);
                if (newState != null)
                {
                    newState.OnEnter();
                }

                CurrentState = _state;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void UpdateState()
        {
            if (string.IsNullOrEmpty(CurrentState)) { return; }

            IFSMState state = null;
            dicState.TryGetValue(CurrentState, out state);
            if (state != null)
            {
                state.Update();
            }
        }
    }
}
