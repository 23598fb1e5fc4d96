/*
 * Raycaster whose event camera can be set in the inspector; otherwise it caches the base
 * raycaster's camera on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyGraphicRaycaster : GraphicRaycaster
{
    public Camera TargetCamera;
    public override Camera eventCamera
    {
        get
        {
            if (TargetCamera == null)
            {
                TargetCamera = base.eventCamera;
            }
            return TargetCamera;
        }
    }
}
