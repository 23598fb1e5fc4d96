/*
 * Derives from CameraFPS and adds no members of its own.
 */
using Loxodon.Framework.Asynchronous;
using UnityEngine;

namespace SELBETO.CameraControl
{
    public class CameraFLY : CameraFPS
    {

    }
}
