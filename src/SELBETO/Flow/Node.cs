/*
 * Defines the node states and the MonoBehaviour base class for the flow nodes here. A parent
 * drives a node by calling Tick on each update: the first call runs OnEnter, every call runs
 * OnRun, and the first COMPLETE result runs OnExit, with flags making enter and exit one-shot.
 * OnReset clears those flags so the node can run again, while OnStop sets them and forces
 * COMPLETE. The GameObject's name is rewritten to show progress, and scene and class objects are
 * looked up through the NodeManager singleton.
 */
using System;
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 节点类型
    /// </summary>
    public enum NodeState
    {
        /// <summary>
        /// 准备执行
        /// </summary>
        READY = 4,

        /// <summary>
        /// 运行中
        /// </summary>
        RUNNING = 8,

        /// <summary>
        /// 执行完毕
        /// </summary>
        COMPLETE = 16,

        /// <summary>
        /// 失败
        /// </summary>
        FAILURE = 32,
    }

    /// <summary>
    /// 所有节点的基类
    /// </summary>
    [ExecuteInEditMode]
    public class MonoBaseNode : MonoBehaviour, IBaseNode,IDisposable
    {
        [HideInInspector, SerializeField] private string mID;

        /// <summary>
        /// 节点ID
        /// </summary>
        public string ID
        {
            get => mID;
            set => mID = value;
        }

        /// <summary>
        /// 节点名称
        /// </summary>
        protected string mNodeName;

        /// <summary>
        /// 节点初始化名称
        /// </summary>
        protected string mInitName;

        /// <summary>
        /// 节点名称
        /// </summary>
        public string NodeName
        {
            // The getter reads the live GameObject name, which Tick rewrites with status suffixes.
            // It gives the clean name only before the first Tick, which is when SetNodeName reads
            // it in Awake.
            get => gameObject.name;
            set => mNodeName = value;
        }

        /// <summary>
        /// 节点是否执行过OnEnter方法
        /// </summary>
        protected bool isOnEnter;

        /// <summary>
        /// 节点是否执行过OnExit方法
        /// </summary>
        protected bool isOnExit;

        /// <summary>
        /// 节点是否执行过OnRun方法
        /// </summary>
        protected bool isOnRun;

        /// <summary>
        /// 节点状态值
        /// </summary>
        public NodeState nodeState;

        /// <summary>
        /// 节点状态
        /// </summary>
        public NodeState NodeState => nodeState;
        
        /// <summary>
        /// 返回节点状态
        /// </summary>
        /// <returns></returns>
        public NodeState GetNodeState()
        {
            return nodeState;
        }

        protected virtual void Awake()
        {
            SetNodeName();
        }


        /// <summary>
        /// 设置节点名称
        /// </summary>
        protected void SetNodeName()
        {
            // Both fields keep the clean name from Awake: OnReset restores mInitName, and
            // mNodeName is the base that status suffixes are appended to.
            mInitName = NodeName;
            mNodeName = NodeName;
        }

        /// <summary>
        /// 开始执行节点操作
        /// </summary>
        /// <returns></returns>
        public virtual NodeState Tick()
        {
            if (!isOnEnter)
            {
                isOnEnter = true;
                // OnEnter runs in the same call as the first OnRun, so an action started in
                // OnEnter can already report COMPLETE on the first tick.
                nodeState = NodeState.READY;
                OnEnter();
                gameObject.name = mNodeName + "[等待....]";
            }

            if (!isOnRun)
            {
                isOnRun = true;
                gameObject.name = mNodeName + "[执行中....]";
            }

            // Whatever OnRun returns replaces nodeState. A subclass that sets nodeState from a
            // callback must return that field from OnRun for the change to take effect.
            nodeState = OnRun();

            // OnExit runs once, on the first COMPLETE; FAILURE never triggers it.
            if (nodeState == NodeState.COMPLETE && !isOnExit)
            {
                OnExit();
                isOnExit = true;
                gameObject.name = mNodeName + "[完毕]";
            }

            return nodeState;
        }

        public virtual void OnEnter()
        {
        }

        public virtual NodeState OnRun()
        {
            return NodeState.RUNNING;
        }

        public virtual void OnExit()
        {
        }

        public virtual void OnReset()
        {
            isOnRun = false;
            isOnEnter = false;
            isOnExit = false;
            nodeState = NodeState.READY;
            gameObject.name = mInitName;
        }

        public virtual void OnStop()
        {
            // With all flags set, a later Tick skips OnEnter and OnExit and only calls OnRun.
            isOnRun = true;
            isOnEnter = true;
            isOnExit = true;
            gameObject.name = mNodeName + "[完毕]";
            nodeState = NodeState.COMPLETE;
        }

        /// <summary>
        /// 获取场景对象
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public GameObject GetSceneObject(string _id)
        {
            return MonoSingleton<NodeManager>.Instance.GetSceneObject<GameObject>(_id);
        }

        /// <summary>
        /// 获取类对象
        /// </summary>
        /// <param name="_id"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetClassObject<T>(string _id) where T : class
        {
            return MonoSingleton<NodeManager>.Instance.GetClassObject<T>(_id);
        }

        public virtual void Dispose()
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
    }
}
