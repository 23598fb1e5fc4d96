/*
 * Entry point of a node tree: in Awake it registers RunNode with NodeManager under TreeID, and
 * resetting it also resets RunNode.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    public class RootNode : MonoBaseNode
    {
        /// <summary>
        /// 节点树ID
        /// </summary>
        public string TreeID;
        /// <summary>
        /// 运行节点
        /// </summary>
        public MonoBaseNode RunNode;

        protected override void Awake()
        {
            //添加节点树根节点
            MonoSingleton<NodeManager>.Instance.AddNodeTree(TreeID, RunNode);
        }

        public override void OnReset()
        {
            base.OnReset();
            RunNode.OnReset();
        }
    }
}
