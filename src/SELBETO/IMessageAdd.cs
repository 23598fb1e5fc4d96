/*
 * Subscribes a handler to an event type, optionally within a named channel. The overloads take
 * handlers with zero to three typed arguments, matching the Broadcast overloads with the same
 * argument count.
 */
namespace SELBETO
{
	/// <summary>
	///消息通知添加接口
	/// </summary>
	public interface IMessageAdd
	{

		void AddListener (string eventType, Callback handler);
		void AddListener<T> (string eventType, Callback<T> handler);
        void AddListener<T,U> (string eventType, Callback<T,U> handler);
        void AddListener<T, U,V>(string eventType, Callback<T, U,V> handler);
        void AddListener(string chanel, string eventType, Callback handler);
        void AddListener<T>(string chanel, string eventType, Callback<T> handler);
        void AddListener<T, U>(string chanel, string eventType, Callback<T, U> handler);
        void AddListener<T, U, V>(string chanel, string eventType, Callback<T, U, V> handler);
    }

}
