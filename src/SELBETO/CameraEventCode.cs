/*
 * String constants that serve as camera event codes; each value matches its own field name, and
 * the class carries a CodeClass attribute naming itself.
 */
using UnityEngine;

namespace SELBETO
{
    [CodeClass("CameraEventCode", typeof(CameraEventCode))]
    public class CameraEventCode
    {
        /// <summary>
        /// Only this constant and CAM_SET_TO_TARGET carry CodeParameter, each passing the constant
        /// as both arguments; the constants below carry no attribute.
        /// </summary>
        [CodeParameter(CAM_MOVT_TO_TARGET, CAM_MOVT_TO_TARGET)]
        public const string CAM_MOVT_TO_TARGET = "CAM_MOVT_TO_TARGET";
        [CodeParameter(CAM_SET_TO_TARGET, CAM_SET_TO_TARGET)]
        public const string CAM_SET_TO_TARGET = "CAM_SET_TO_TARGET";
        public const string CAM_ACTIVE_CAMERA = "CAM_ACTIVE_CAMERA";
        public const string CAM_RAY_ON_UI = "CAM_RAY_ON_UI";
        public const string CAM_LOCK = "CAM_LOCK";
        public const string CAM_UNLOCK = "CAM_UNLOCK";
        public const string CAM_INIT = "CAM_INIT";
        public const string CAM_EXCUTE = "CAM_EXCUTE";
        public const string CAM_CLEAR = "CAM_CLEAR";
        public const string CAM_LIGHT = "CAM_LIGHT";
        
        public CameraEventCode() { }
    }
}
