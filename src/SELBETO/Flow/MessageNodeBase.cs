/*
 * Holds the message code and its index fields shared by the send and wait message nodes; since all
 * are public, NodeUtil.CreateNodes can fill each one, matching stored values by the C# field name.
 */
using UnityEngine;
using Loxodon.Framework.Localizations;

namespace SELBETO.Flow
{
    public class MessageNodeBase : Condition
    {
        [NodeParameter("EnumNodeMessageCode")]
        public string NodeMessageCode;
        [HideInInspector]
        [NodeParameter("NodeMessageCodeIndex")]
        public int NodeMessageCodeIndex;
        [HideInInspector]
        public string NodeMessageClass;
        [HideInInspector]
        [NodeParameter("NodeMessageClassIndex")]
        public int NodeMessageClassIndex;

    }
}
