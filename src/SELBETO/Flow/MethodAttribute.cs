/*
 * Method attribute that stores one behavior ID string, set at construction and read-only
 * afterwards.
 */
using System;

namespace SELBETO.Flow
{
    /// <summary>
    /// 行为方法特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MethodAttribute:Attribute
    {
        public readonly string id;

        public MethodAttribute(string behaviorId)
        {
            id = behaviorId;
        }
    }
}
