/*
 * Exposes a settable key-click handler that receives an object.
 */
using System;

namespace SELBETO
{
    public interface IRayCastKeyDown
    {
        Action<object> KeyClickEvent { get; set; }
    }
}
