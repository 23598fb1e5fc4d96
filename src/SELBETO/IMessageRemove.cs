/*
 * Unsubscribes a handler by event type, with or without a channel. Each overload mirrors an
 * AddListener overload with the same argument count, and takes the handler delegate that was
 * added.
 */
namespace SELBETO
{
	/// <summary>
	/// 消息通知移除接口
	/// </summary>
	public interface IMessageRemove
	{
		void RemoveListener (string eventType, Callback handler);
		void RemoveListener<T> (string eventType, Callback<T> handler);
		void RemoveListener<T,U> (string eventType, Callback<T,U> handler);
		void RemoveListener<T, U,V>(string eventType, Callback<T, U,V> handler);
        void RemoveListener(string chanel,string eventType, Callback handler);
        void RemoveListener<T>(string chanel, string eventType, Callback<T> handler);
        void RemoveListener<T, U>(string chanel, string eventType, Callback<T, U> handler);
        void RemoveListener<T, U, V>(string chanel, string eventType, Callback<T, U, V> handler);
    }

}
