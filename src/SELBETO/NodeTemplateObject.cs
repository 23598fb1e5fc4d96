/*
 * Serializable description of a node tree. Each NodeInfo record carries an ID, a name, a type, the
 * IDs of its children and a list of parameter entries whose type and value are stored as text.
 * NodeInfoList keeps the records as a ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;
using Loxodon.Framework.Bundles;
using System;

namespace SELBETO
{
    /// <summary>
    /// 节点参数信息
    /// </summary>
    [Serializable]
    public class NodeParameterInfo
    {
        public string FieldName;//节点字段名称  OnEnterMessage OnExitMessage
        public string FieldType;//参数类型 string/int/float/bool
        public string FieldValue;//节点数值 HEART_BEAT/Change_UI,Open/Close,FirstScences:room_1:aa.json
    }
    [Serializable]
    public class NodeInfo
    {
        public string ID;//节点序号
        public string NodeName;//节点名称
        [SerializeField]
        public string NodeType;//节点类型
        [SerializeField]
        public List<NodeParameterInfo> FieldList;//节点参数
        public List<string> ChildrenNodeID;//节点的子节点列表
        /// <summary>
        /// ChildrenNodeID always starts empty, so children are linked afterwards by adding their ID
        /// strings.
        /// </summary>
        public NodeInfo(string _id, string _nodeName, string _nodeType, List<NodeParameterInfo> _field)
        {
            ID = _id;
            NodeName = _nodeName;
            NodeType = _nodeType;
            FieldList = _field;
            ChildrenNodeID = new List<string>();
        }
    }

    public class NodeInfoList : ScriptableObject
    {
        [SerializeField]
        public List<NodeInfo> NodeList = new List<NodeInfo>();
    }
}
