/*
 * Complete messenger: add, broadcast and remove, plus PrintEvents, Clear and Dispose.
 */
using System;

namespace SELBETO
{
	/// <summary>
	/// 消息通知模块抽象接口
	/// </summary>
	public interface IMessenger:IDisposable,IMessageAdd,IMessageBroadCast,IMessageRemove
	{

		void PrintEvents ();

		void Clear ();

	}
}
