/*
 * Keeps two registries: message IDs mapped to lists of IMessageNode listeners, and node trees
 * keyed by ID. Dispatch calls each listener of an ID in registration order and passes the payload
 * to Excute. Trees added with AddNodeTree sit in nodeTreeList, but only StartRunNode copies them
 * into runNodeTreeList, which LateUpdate ticks once per frame. Trees added later are not ticked
 * until StartRunNode runs again. RemoveNodeTree and RemoveAllNodeTree dispose trees, while Clear
 * only empties the collections.
 */
using System.Collections.Generic;
using UnityEngine;
using SELBETO.Flow;
using Loxodon.Framework.Views;

namespace SELBETO
{
    public class NodeManager : MonoSingleton<NodeManager>
    {
        Dictionary<string, List<IMessageNode>> dict = new Dictionary<string, List<IMessageNode>>();
        Dictionary<string, IBaseNode> dicNodeTree = new Dictionary<string, IBaseNode>();
        //全部的节点树
        List<IBaseNode> nodeTreeList = new List<IBaseNode>();
        //发送消息的节点树
        List<IBaseNode> runNodeTreeList = new List<IBaseNode>();

        /// <summary>
        /// Ticks run in LateUpdate, after every Update call of the frame.
        /// </summary>
        void LateUpdate()
        {
            if (runNodeTreeList == null || runNodeTreeList.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < runNodeTreeList.Count; i++)
            {
                runNodeTreeList[i].Tick();
            }
        }

        public void StartRunNode()
        {
            // Clearing first keeps a second call from adding each tree twice.
            runNodeTreeList.Clear();
            for (int i = 0; i < nodeTreeList.Count; i++)
            {
                runNodeTreeList.Add(nodeTreeList[i]);
            }
        }

        public void Clear()
        {
            runNodeTreeList.Clear();
            nodeTreeList.Clear();
            dict.Clear();
            dicNodeTree.Clear();
        }

        /// <summary>
        /// The same node may be registered twice under one ID, and it is then executed twice per
        /// Dispatch.
        /// </summary>
        public void RegistListener(string _msgID, IMessageNode _iMsgNode)
        {
            List<IMessageNode> iNodeList = null;
            if (!dict.ContainsKey(_msgID))
            {
                iNodeList = new List<IMessageNode>();
                iNodeList.Add(_iMsgNode);
                dict.Add(_msgID, iNodeList);
            }
            else
            {
                iNodeList = dict[_msgID];
                iNodeList.Add(_iMsgNode);
            }
        }

        public void RemoveListener(string _msgID)
        {
            if (!dict.ContainsKey(_msgID))
            {
                return;
            }

            dict.Remove(_msgID);
        }

        /// <summary>
        /// When the node is the ID's only listener, the whole entry goes. Otherwise only the first
        /// matching occurrence is removed, and a node not in the list changes nothing.
        /// </summary>
        public void RemoveListener(string _msgID, IMessageNode _iMsgNode)
        {
            if (!dict.ContainsKey(_msgID))
            {
                return;
            }

            List<IMessageNode> iNodeList = dict[_msgID];
            if (iNodeList.Count == 1 && iNodeList.Contains(_iMsgNode))
            {
                dict.Remove(_msgID);
            }
            else
            {
                iNodeList.Remove(_iMsgNode);
            }
        }

        /// <summary>
        /// An unregistered ID is only logged, so a message sent before any listener registers is
        /// dropped.
        /// </summary>
        public void Dispatch(string _msgID, object _data = null)
        {
            if (!dict.ContainsKey(_msgID))
            {
                Debug.Log("该消息ID没有注册：" + _msgID);
                return;
            }

            List<IMessageNode> iNodeList = dict[_msgID];
            for (int i = 0; i < iNodeList.Count; i++)
            {
                iNodeList[i].Excute(_data);
            }
        }

        public T GetClassObject<T>(string _id) where T : class
        {
            // GetObject returns the registered GameObject, so the cast is non-null only when T is
            // GameObject or one of its base types.
            object classObject = SceneObjctManager.Instance.GetObject(_id);
            if (classObject == null)
                return default(T);

            return (classObject as T);
        }

        public T GetSceneObject<T>(string _id) where T : UnityEngine.Object
        {
            // Same lookup as GetClassObject: a component type for T yields null, because the
            // stored object is a GameObject.
            object objectPath = SceneObjctManager.Instance.GetObject(_id);
            if (objectPath == null)
                return default(T);

            Debug.Log(objectPath as T);
            return (objectPath as T);
        }

        /// <summary>
        /// Builds a tree from the NodeInfoList resource named _id. Like the other overload, the
        /// tree goes into dicNodeTree and nodeTreeList, so StartRunNode ticks it. An empty node
        /// list throws at nodeList[0].
        /// </summary>
        public void AddNodeTree(string _id)
        {
            List<IBaseNode> nodeList = null;
            if (dicNodeTree.ContainsKey(_id))
            {
                Debug.Log("已包含该节点树：" + _id);
                return;
            }

            nodeList = NodeUtil.CreateNodes(Resources.Load<NodeInfoList>(_id));
            // Every composite node runs SetNodeList before the tree is stored, and the first node
            // in the list is kept as the root.
            for (int i = 0; i < nodeList.Count; i++)
            {
                CompositeNode composite = nodeList[i] as CompositeNode;
                if (composite != null)
                {
                    composite.SetNodeList();
                }
            }

            IBaseNode treeNode = nodeList[0];
            dicNodeTree.Add(_id, treeNode);
            nodeTreeList.Add(treeNode);
        }

        public void AddNodeTree(string _id, IBaseNode _baseNode)
        {
            if (dicNodeTree.ContainsKey(_id))
            {
                Debug.Log("已包含该节点树：" + _id);
                return;
            }

            dicNodeTree.Add(_id, _baseNode);
            nodeTreeList.Add(_baseNode);
        }

        public void RemoveNodeTree(string _id)
        {
            if (dicNodeTree.ContainsKey(_id))
            {
                // The tree leaves both lists and is disposed, then its key is dropped. An unknown
                // ID does nothing.
                nodeTreeList.Remove(dicNodeTree[_id]);
                runNodeTreeList.Remove(dicNodeTree[_id]);
                dicNodeTree[_id].Dispose();
                dicNodeTree.Remove(_id);
            }
        }

        /// <summary>
        /// Disposes every known tree before clearing. Message listeners in dict stay registered.
        /// </summary>
        public void RemoveAllNodeTree()
        {
            for (int i = 0; i < nodeTreeList.Count; i++)
            {
                nodeTreeList[i].Dispose();
            }
            nodeTreeList.Clear();
            runNodeTreeList.Clear();
            dicNodeTree.Clear();
        }

        public IBaseNode GetNode(string _id)
        {
            if (dicNodeTree.ContainsKey(_id))
            {
                return dicNodeTree[_id];
            }

            return null;
        }

        /// <summary>
        /// Forwards to ManagerCenter.Dispatch with the area code unchanged.
        /// </summary>
        public void SendMessage(int areaCode, string _eventCode, object _data = null)
        {
            ManagerCenter.Dispatch(areaCode, _eventCode, _data);
        }
    }
}
