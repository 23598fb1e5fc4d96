using System;
using System.Collections.Generic;
using easyar;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 图片跟踪器：保存已加载的识别图；宿主报告识别到某张图时调用其 OnFound，之后每帧以摄像头前的位姿（单位矩阵）调用其 OnTracking
    /// </summary>
    public class EasyImageTrackerBehaviour : MonoBehaviour
    {
        public enum CenterMode
        {
            Camera
        }

        /// <summary>
        /// Loaded targets in load order.
        /// </summary>
        private readonly List<EasyImageTargetController> targets = new List<EasyImageTargetController>();
        private bool tracking;
        private EasyImageTargetController found;

        public CenterMode CenterTarget { private get; set; }

        public Camera TargetCamera { private get; set; }

        private void Start()
        {
            StartTracker();
        }

        private void Update()
        {
            if (tracking && found != null)
            {
                found.OnTracking(Matrix4x4.identity);
            }
        }

        public void StartTracker()
        {
            tracking = true;
        }

        /// <summary>
        /// Stops tracking; every loaded target is told so.
        /// </summary>
        public void StopTracker()
        {
            if (!tracking)
            {
                return;
            }
            tracking = false;
            foreach (EasyImageTargetController _target in targets.ToArray())
            {
                if (_target != null)
                {
                    _target.OnStop();
                }
            }
        }

        /// <summary>
        /// Keeps the target for tracking and reports (target, true); (null, false) when the
        /// controller has no target yet.
        /// </summary>
        public void LoadImageTarget(EasyImageTargetController _controller, Action<Target, bool> _callback)
        {
            bool _ok = _controller != null && _controller.Target() != null;
            if (_ok && !targets.Contains(_controller))
            {
                targets.Add(_controller);
            }
            if (_callback != null)
            {
                _callback(_ok ? _controller.Target() : null, _ok);
            }
        }

        public void UnloadImageTarget(EasyImageTargetController _controller, Action<Target, bool> _callback)
        {
            bool _ok = targets.Remove(_controller);
            if (_callback != null)
            {
                _callback(_ok ? _controller.Target() : null, _ok);
            }
        }

        /// <summary>
        /// The host's report that the camera sees the image named targetName (sent to this object as
        /// a message). Calls OnFound of the loaded target with that name while tracking.
        /// </summary>
        public void ReportFound(string targetName)
        {
            if (!tracking)
            {
                Debug.Log("[EasyAR] 跟踪未开启：" + targetName);
                return;
            }
            foreach (EasyImageTargetController _target in targets)
            {
                if (_target != null && _target.TargetName == targetName)
                {
                    found = _target;
                    _target.OnFound();
                    return;
                }
            }
            Debug.LogWarning("[EasyAR] 未加载的识别图：" + targetName);
        }
    }
}
