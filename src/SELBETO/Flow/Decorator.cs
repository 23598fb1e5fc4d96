/*
 * Node that holds its decoration target both as an ID-or-name string and as a serialized node
 * reference, with no run logic of its own.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    public class Decorator : MonoBaseNode
    {
        /// <summary>
        /// 修饰节点ID（可以是节点ID或节点名）
        /// </summary>
        [NodeParameter("DecoratorNodeID")]
        public string DecoratorNodeID;
        
        [SerializeField]
        public MonoBaseNode Node;
    }
}
