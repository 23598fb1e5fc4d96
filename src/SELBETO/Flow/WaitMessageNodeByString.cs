/*
 * Message wait node that succeeds only when the message data, as text, equals CheckValue, or when
 * there is no data and CheckValue is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Flow
{
    [NodeClass("WaitMessageNodeByString", NodeClassAttribute.NodeType.Leaf)]

    /// <summary>
    /// 等待消息节点，在同一个GameObject上的消息节点进行通信
    /// </summary>
    public class WaitMessageNodeByString : WaitMessageNode, IMessageNode
    {
        public string CheckValue;


        public override void Check(object _data = null)
        {
            if (isOnEnter == false)
            {
                Debug.Log("还不到触发的时候！！！" + gameObject.name);
                return;
            }
            // A node that is already COMPLETE ignores further messages. Example: the int 5 as data
            // matches CheckValue "5", since only the ToString text is compared.
            if (nodeState != NodeState.COMPLETE)
            {
                //附带数据检查
                if (_data != null)
                {
                    if (CheckValue == _data.ToString())
                    {
                        isSuccess = true;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(CheckValue))
                    {
                        isSuccess = true;
                    }

                }
            }
        }
    }
}
