/*
 * Single node event code string, tagged with CodeParameter; its value equals its name.
 */
using UnityEngine;

namespace SELBETO
{
    [CodeClass("NodeEventCode", typeof(NodeEventCode))]
    public class NodeEventCode
    {
        [CodeParameter(NODE_SEND_MSSAGE, NODE_SEND_MSSAGE)]
        public const string NODE_SEND_MSSAGE = "NODE_SEND_MSSAGE";
        public NodeEventCode()
        {
        }
    }
}
