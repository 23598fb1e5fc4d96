using System;

namespace SELBETO
{
    /// <summary>
    /// 单例物体在场景中的路径，例如 "[控制器]/UIControlManager"
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MonoSingletonPath : Attribute
    {
        /// <summary>
        /// Names separated by '/'. The first name is a root object, the last one is the object
        /// that carries the singleton component.
        /// </summary>
        public string PathInHierarchy { get; private set; }

        public MonoSingletonPath(string _path)
        {
            PathInHierarchy = _path;
        }
    }
}
