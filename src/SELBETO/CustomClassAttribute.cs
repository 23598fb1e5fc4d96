/*
 * A class attribute carrying a name and a Type, with three subclasses for scene, UI and state
 * classes that add nothing but their own type. A reflection lookup for CustomClassAttribute also
 * matches the three subclasses, while a lookup for a subclass matches only that kind.
 */
using System;
namespace SELBETO
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomClassAttribute : System.Attribute
    {
        public string ClassName;

        public Type ClassType;

        public CustomClassAttribute(string name, Type type)
        {
            ClassName = name;
            ClassType = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CustomSceneClassAttribute : CustomClassAttribute
    {
        public CustomSceneClassAttribute(String name, Type type) : base(name, type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CustomUIClassAttribute : CustomClassAttribute
    {
        public CustomUIClassAttribute(string name, Type type) : base(name, type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CustomStateClassAttribute : CustomClassAttribute
    {
        public CustomStateClassAttribute(string name, System.Type type) : base(name, type)
        {
        }
    }
}
