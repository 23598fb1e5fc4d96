// Stand-in for Loxodon.Log (logging of the Loxodon framework): working replacement printing through UnityEngine.Debug.
using System;
using UnityEngine;

namespace Loxodon.Log
{
    /// <summary>A named logger.</summary>
    public interface ILog
    {
        void Error(object message);
    }

    /// <summary>Hands out loggers named after a type.</summary>
    public static class LogManager
    {
        public static ILog GetLogger(Type type)
        {
            return new DebugLog(type == null ? "" : type.Name);
        }

        /// <summary>Prints "[Name] message" with Debug.LogError.</summary>
        private class DebugLog : ILog
        {
            private readonly string name;

            internal DebugLog(string name) { this.name = name; }

            public void Error(object message) { UnityEngine.Debug.LogError(Format(message)); }

            private string Format(object message) { return "[" + name + "] " + message; }
        }
    }
}
