/*
 * Hands objects back to the factory, identified by name, by type, by generic type, or by the
 * object alone.
 */
using System;
namespace SELBETO
{

	/// <summary>
	/// 释放接口
	/// </summary>
	public interface IFactoryRelease
	{

		void ReleaseObject (string _name, object _Target);
		void ReleaseObject (Type _type, object _Target);
		void ReleaseObject<T> ( object _Target);
		void ReleaseObject (object _Target);

	}
}
