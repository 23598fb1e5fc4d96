/*
 * Excute runs with the message's data, which defaults to null.
 */
namespace SELBETO
{
    /// <summary>
    /// 等待消息的节点：收到消息时执行
    /// </summary>
    public interface IMessageNode
    {
        void Excute(object _data = null);
    }
}
