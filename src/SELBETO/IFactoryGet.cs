/*
 * Retrieval side of the factory: by name, by a pair of types, or generically. TClass defaults to
 * Transient lifetime.
 */
using System;
namespace SELBETO
{
	/// <summary>
	/// 工厂获取对象接口
	/// </summary>
	public interface IFactoryGet
	{

		object GetObject(string _name ,Type _type2);

		object GetObject(Type _type1,Type _type2);

		T GetObject<T> (string _name = null) where T:class;

		TClass GetObject<TInterface,TClass> (FactoryType _factoryType = FactoryType.Transient) where TClass:class,TInterface,new();

	}
}
