// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy and AndroidJavaRunnable (Unity engine): plain Android host; each call prints one line and answers null/default.
using System;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    /// <summary>
    /// Every call prints "[Android] ClassName.method(args)" to standard output. A call or field read that
    /// asks for an AndroidJavaObject answers a new object named after the field or method, so that chained
    /// calls print too; other results are default. "runOnUiThread" runs the given runnable at once.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Print(methodName, args);
            if (methodName == "runOnUiThread" && args != null && args.Length == 1 && args[0] is AndroidJavaRunnable run) run();
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Print(methodName, args);
            return Answer<ReturnType>(methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Print("GetStatic", new object[] { fieldName });
            return Answer<FieldType>(fieldName);
        }

        public void Dispose() { }

        private static T Answer<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            return default(T);
        }

        private void Print(string method, object[] args)
        {
            string[] parts = new string[args != null ? args.Length : 0];
            for (int i = 0; i < parts.Length; i++) parts[i] = Format(args[i]);
            Console.WriteLine("[Android] " + className + "." + method + "(" + string.Join(", ", parts) + ")");
        }

        private static string Format(object arg)
        {
            if (arg == null) return "null";
            if (arg is AndroidJavaObject o) return o.className;
            if (arg is Delegate d) return d.GetType().Name;
            if (arg is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return arg.ToString();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>A C# object that the Android side would call through a Java interface.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}
