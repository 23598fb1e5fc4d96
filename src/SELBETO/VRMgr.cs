/*
 * VR-side reaction to AR tracking. While a marker is tracked, the camera controller is disabled
 * and the camera's parent is zeroed to its local origin. When tracking is lost, control returns
 * and the saved camera data from AnatomyViewModel is reapplied. VRStop forces the lost path.
 */
using SELBETO.Anatomy;
using SELBETO.UI;
using UnityEngine;

namespace SELBETO
{
    public class VRMgr : IVRSetup
    {

        private AnatomyViewModel anatomyViewModel;
        private Transform parentTran;
        private ARViewModel arViewModel;

        public VRMgr()
        {
            // The anatomy view model is reused if already registered, otherwise created.
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            if (anatomyViewModel == null)
            {
                anatomyViewModel = ViewModelBinder.Add<AnatomyViewModel>();
            }

            arViewModel = ViewModelBinder.Add<ARViewModel>();
            arViewModel.Bind<bool>("ARTrackered", ARTrackerCallBack);
        }
        public void VRStart()
        {
            Debug.LogFormat("VR 开始");
        }
        public void VRStop()
        {
            Debug.LogFormat("VR 结束");
            ARTrackerCallBack(false, false);
        }


        public void ARTrackerCallBack(bool oldValue, bool _value)
        {
            Debug.LogFormat("=================AR 识别情况：{0}", _value);
            SimpleContext.Get<ICameraController>().Allowed = !_value;

            // The main camera's parent is cached on first use; a later change of main camera is
            // not picked up.
            if (parentTran == null)
            {
                parentTran = Camera.main.transform.parent;
            }


            if (_value)
            {
                parentTran.localPosition = Vector3.zero;
                parentTran.localRotation = Quaternion.identity;
            }
            else
            {
                if (anatomyViewModel.CurrentCameraBasicData.Value != null)
                {
                    SimpleContext.Get<ICameraController>().SetCameraData(anatomyViewModel.CurrentCameraBasicData.Value);
                }
            }



        }

        public void Quit()
        {


        }
    }
}
