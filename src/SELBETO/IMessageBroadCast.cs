/*
 * Sends an event by type, with or without a channel, carrying zero to three arguments. These match
 * the handler types registered through IMessageAdd.
 */
namespace SELBETO
{
	/// <summary>
	/// 消息通知广播接口
	/// </summary>
	public interface IMessageBroadCast
	{

		void Broadcast (string eventType);
		void Broadcast<T> (string eventType, T arg1);

		void Broadcast<T, U> (string eventType, T arg1, U arg2);

		void Broadcast<T, U, V> (string eventType, T arg1, U arg2, V arg3);


        void Broadcast(string chanel, string eventType);
        void Broadcast<T>(string chanel, string eventType, T arg1);

        void Broadcast<T, U>(string chanel, string eventType, T arg1, U arg2);

        void Broadcast<T, U, V>(string chanel, string eventType, T arg1, U arg2, V arg3);
    }
}
