/*
 * Registration side of the factory. It maps a type pair, a named class, a class alone, or an
 * interface to a class. Each takes a lifetime, Transient by default, and optional extra
 * parameters.
 */
using System;
namespace SELBETO
{

	/// <summary>
	///工厂注册接口
	/// </summary>
	public interface IFactoryRegister
	{


		void Register(Type _type1 ,Type _type2, FactoryType _factoryType = FactoryType.Transient, params object[] _params);

		void Register<TClass>(string _name, FactoryType _factoryType = FactoryType.Transient,params object[] _params) where TClass:class;

		void Register<TClass>(FactoryType _factoryType = FactoryType.Transient,params object[] _params) where TClass:class;

		void Register<TInterface,TClass>(FactoryType _factoryType = FactoryType.Transient,params object[] _params) where TClass:class,TInterface;
	}
}
