using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 组合节点类
    /// </summary>
    public class CompositeNode : MonoBaseNode
    {
        /// <summary>
        /// 子节点列表
        /// </summary>
        protected List<IBaseNode> ChildNodeList = new List<IBaseNode>();

        /// <summary>
        /// 获取所有子节点
        /// </summary>
        /// <returns></returns>
        public List<IBaseNode> GetChildNodeList()
        {
            // Returns only direct children, skipping the node's own object and deeper descendants.
            // Every MonoBehaviour on a direct child that is an IBaseNode is added, and one that is
            // not an IBaseNode is skipped.
            var tempNodeList = new List<IBaseNode>();
            // Inactive children are left out, because includeInactive defaults to false.
            var tempList = gameObject.GetComponentsInChildren<MonoBehaviour>();
            var currentNode = gameObject.GetComponent<MonoBehaviour>();

            for (int i = 0; i < tempList.Length; i++)
            {
                if (tempList[i].gameObject == currentNode.gameObject ||
                    tempList[i].transform.parent.gameObject != gameObject)
                    continue;
                var node = tempList[i] as IBaseNode;
                if (node != null)
                    tempNodeList.Add(node);
            }

            return tempNodeList;
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="_node"></param>
        public void AddChild(IBaseNode _node)
        {
            (_node as MonoBehaviour).transform.SetParent(transform);
        }

        /// <summary>
        /// 添加子节点列表
        /// </summary>
        /// <param name="_nodes"></param>
        public void AddChild(List<IBaseNode> _nodes)
        {
            foreach (var item in _nodes)
            {
                AddChild(item);
            }
        }

        /// <summary>
        /// The child list is captured once here. Children added later with AddChild are ticked only
        /// after SetNodeList runs again.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            SetNodeList();
        }

        public override void OnReset()
        {
            if (ChildNodeList == null && ChildNodeList.Count <= 0)
            {
                return;
            }

            // Children are reset before this node clears its own flags.
            foreach (var item in ChildNodeList)
            {
                item.OnReset();
            }

            base.OnReset();
        }

        /// <summary>
        /// Stops every child first, then the base marks this node COMPLETE.
        /// </summary>
        public override void OnStop()
        {
            foreach (var item in ChildNodeList)
            {
                item.OnStop();
            }

            base.OnStop();
        }

        public override NodeState Tick()
        {
            return base.Tick();
        }

        /// <summary>
        /// Rebuilds the cached list from the current hierarchy, so call it after AddChild.
        /// </summary>
        public void SetNodeList()
        {
            ChildNodeList = GetChildNodeList();
        }
    }
}
