/*
 * Named state with enter and exit hooks, a per-frame Update, and Dispose.
 */
using System;

namespace SELBETO
{

	/// <summary>
	/// 状态抽象接口
	/// 非MonoBehavior脚本挂到AnatomyMonoManager上
	/// </summary>
	public interface IFSMState:IDisposable
	{
		string Name{ get; set; }
		void OnEnter ();

		void OnExit ();

		void Update ();
	}
}
