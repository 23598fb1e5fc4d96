/*
 * Holds the AR state shared by ARMgr and each EasyImageTargetController: bindable flags for model
 * loading and for tracking, plus callbacks that receive tracked position, angles, scale and
 * delayed update time.
 */
using System;
using Loxodon.Framework.Binding;
using UnityEngine;

namespace SELBETO
{
	public class ARViewModel : ViewModelBase
	{
        /// <summary>
        /// 是否在加载
        /// </summary>
        public BindableProperty<bool> IsARLoading = new BindableProperty<bool>();

        public BindableProperty<bool> ARTrackered = new BindableProperty<bool>();

    
        public System.Action<Vector3> ARTrackPosition;

        public System.Action<Vector3> ARTrackQuaternion;

        public System.Action<float> ARTrackScale;

        public System.Action<float> ARTrackerDelayUpdate;
	}
}
