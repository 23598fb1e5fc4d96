/*
 * Marker attribute with no data; lacking AttributeUsage, it may be placed on any target.
 */
using System;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 标签
    /// </summary>
    public class Inject : System.Attribute
    {
        public Inject()
        {
        }
    }
}
