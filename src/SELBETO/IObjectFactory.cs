/*
 * Creates objects by type, with parameters, or from a target object, and fetches them by name or
 * type. ReleaseObject hands one back, and Clear empties the factory.
 */
using System;

namespace SELBETO
{
    /// <summary>
    /// 对象工厂抽象接口
    /// </summary>
    public interface IObjectFactory:IDisposable
    {

        object CreateObject(Type _type, params object[] _params);


        object CreateObject(Type _type);

        object CreateObject(object _target);

        object GetObject(string _name);

        object GetObject(Type _type);

        /// <summary>
        /// 释放回收对象
        /// </summary>
        /// <param name="_obj"></param>
        void ReleaseObject (object _obj);


        void Clear();


    }
}
