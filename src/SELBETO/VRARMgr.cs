/*
 * Switches the app between AR and VR and applies AR tracking results to the current anatomy model.
 * It creates both setups, initialises AR once, and routes ARViewModel updates into callbacks on
 * the first child of the model's Root. Those callbacks move, rotate and scale the child, or hide
 * and reset it when tracking changes. sacleValue holds the latest tracked scale, and
 * lastModelScale holds the scale to restore when tracking is lost.
 */
using SELBETO.Anatomy;
using SELBETO.UI;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// VR AR 管理器
    /// </summary>
    public class VRARMgr : IVRARSetup
    {
        private ARViewModel arViewModel;

        private IARSetup arSetup;
        private IVRSetup vrSetup;

        private RUNMODEL arModel;

        public RUNMODEL GetState()
        {
            return arModel;
        }


        private float sacleValue = 1;

        /// <summary>
        /// 旋转或者移动造成的
        /// 模型尺寸可能会变大或变小--
        /// </summary>
        private float lastModelScale = 1;

        public VRARMgr()
        {
            arSetup = new ARMgr();
            arSetup.ARinit();

            vrSetup = new VRMgr();

            arViewModel = ViewModelBinder.Add<ARViewModel>();
            arViewModel.ARTrackPosition = ARTrackerPositionCallBack;
            arViewModel.ARTrackQuaternion = ARTrackerQuaternionCallBack;
            arViewModel.ARTrackScale = ARTrackerScaleCallBack;
            arViewModel.Bind<bool>("ARTrackered", ARTrackerCallBack);
            arViewModel.ARTrackerDelayUpdate = ARTrackerDelayUpdateCallBack;
        }


        public void SetVRAR(RUNMODEL _run)
        {
            // Repeating the current mode is a no-op, so the stop/start pairs only run on a real
            // change.
            if (arModel == _run)
            {
                return;
            }
            arModel = _run;


            if (_run == RUNMODEL.AR)
            {
                vrSetup.VRStop();
                arSetup.ARStart();
            }
            else if (_run == RUNMODEL.VR)
            {
                arSetup.ARStop();
                vrSetup.VRStart();

                //********  VR 的初始化状态必须与AR的默认状态一致

                ARTrackerCallBack(false, false);
                ARTrackerDelayUpdateCallBack();
                //************************************************
            }
        }


        private void ARTrackerPositionCallBack(Vector3 _value)
        {
            if (AnatomyManager.Instance.CurrentModelControl != null && AnatomyManager.Instance.CurrentModelControl.Root != null && AnatomyManager.Instance.CurrentModelControl.Root.transform.childCount > 0)
            {
                AnatomyManager.Instance.CurrentModelControl.Root.transform.GetChild(0).position = _value;
            }
        }
        /// <summary>
        /// _value is applied as world Euler angles, not a quaternion.
        /// </summary>
        private void ARTrackerQuaternionCallBack(Vector3 _value)
        {
            if (AnatomyManager.Instance.CurrentModelControl != null && AnatomyManager.Instance.CurrentModelControl.Root != null && AnatomyManager.Instance.CurrentModelControl.Root.transform.childCount > 0)
            {
                AnatomyManager.Instance.CurrentModelControl.Root.transform.GetChild(0).eulerAngles = _value;
            }
        }
        private void ARTrackerScaleCallBack(float _value)
        {
            // The scale is stored even when no model is loaded, so it can be reapplied once
            // tracking is found.
            sacleValue = _value;
            if (AnatomyManager.Instance.CurrentModelControl != null && AnatomyManager.Instance.CurrentModelControl.Root != null && AnatomyManager.Instance.CurrentModelControl.Root.transform.childCount > 0)
            {
                AnatomyManager.Instance.CurrentModelControl.Root.transform.GetChild(0).localScale = Vector3.one * _value;
            }
        }

        private void ARTrackerCallBack(bool oldValue, bool _value)
        {
            // Tracking lost: the root is hidden, and its first child returns to local origin,
            // identity rotation and the scale saved when tracking was found.
            if (_value == false)
            {
                if (AnatomyManager.Instance.CurrentModelControl != null && AnatomyManager.Instance.CurrentModelControl.Root != null)
                {
                    AnatomyManager.Instance.CurrentModelControl.Root.SetActive(_value);
                    if (AnatomyManager.Instance.CurrentModelControl.Root.transform.childCount > 0)
                    {
                        AnatomyManager.Instance.CurrentModelControl.Root.transform.GetChild(0).localPosition = Vector3.zero;
                        AnatomyManager.Instance.CurrentModelControl.Root.transform.GetChild(0).localRotation = Quaternion.identity;
                        AnatomyManager.Instance.CurrentModelControl.Root.transform.GetChild(0).localScale = Vector3.one * lastModelScale;
                    }
                }
            }
            else
            {
                // Tracking found: the root is deactivated here too (SetActive(!true)); in this
                // class only ARTrackerDelayUpdateCallBack activates it again. Example: a child at
                // scale 0.8 saves lastModelScale 0.8, then takes the tracked scale, say 1.5; on
                // loss it returns to 0.8.
                if (AnatomyManager.Instance.CurrentModelControl != null && AnatomyManager.Instance.CurrentModelControl.Root != null)
                {
                    AnatomyManager.Instance.CurrentModelControl.Root.SetActive(!_value);
                }

                if (AnatomyManager.Instance.CurrentModelControl != null && AnatomyManager.Instance.CurrentModelControl.Root != null && AnatomyManager.Instance.CurrentModelControl.Root.transform.childCount > 0)
                {
                    // Only the x component is saved, and the scale is restored uniformly on all
                    // axes.
                    lastModelScale = AnatomyManager.Instance.CurrentModelControl.Root.transform.GetChild(0).localScale.x;
                }
                ARTrackerScaleCallBack(sacleValue);
            }
        }
        /// <summary>
        /// 延时设定
        /// </summary>
        /// <param name="_value"></param>
        private void ARTrackerDelayUpdateCallBack(float _value = 0)
        {
            if (AnatomyManager.Instance.CurrentModelControl != null && AnatomyManager.Instance.CurrentModelControl.Root != null)
            {
                AnatomyManager.Instance.CurrentModelControl.Root.SetActive(true);
            }
        }
        public void Quit()
        {
            arSetup.Quit();
            vrSetup.Quit();
            // Mode is reset to NULL so a following SetVRAR call for either mode is not skipped.
            arModel = RUNMODEL.NULL;
        }
    }
}
