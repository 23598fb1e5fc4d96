/*
 * Incoming message handlers: show a model from a path, or switch to AR.
 */
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 接收消息抽象接口
    /// </summary>
    public interface IReceiveMsg
    {

        void ShowModel(string modelPath);

        void ShowAR();

    }
}
