/*
 * A MonoBehaviour with no members; CameraFLY builds on it.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace SELBETO.CameraControl
{
    public class CameraFPS : MonoBehaviour
    {
     
    }
}
