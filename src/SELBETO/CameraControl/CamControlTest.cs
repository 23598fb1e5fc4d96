/*
 * Activates the camera registered as ROTATE_CAMERA when the scene starts.
 */
using UnityEngine;

namespace SELBETO.CameraControl
{
    public class CamControlTest : MonoBehaviour
    {

        void Start()
        {
            CameraManage.Instance.ActiveCamera("ROTATE_CAMERA");
        }



    }
}
