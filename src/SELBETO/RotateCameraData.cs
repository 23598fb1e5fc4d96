/*
 * Camera start values (distance, angle, position) and a ScriptableObject of orbit, zoom and move
 * settings that can be created as an asset from the Assets create menu.
 */
using UnityEngine;

namespace SELBETO
{
    [System.Serializable]
    public class CameraBasicData
    {
        public float InitDis = 10;
        public Vector3 InitAngle = Vector3.zero;
        public Vector3 Position = Vector3.zero;

        public void SetAngle(float _x, float _y, float _z)
        {
            // Assigning a component in place works because InitAngle is a field; as a property it
            // would return a Vector3 copy that cannot be modified, and this would not compile.
            this.InitAngle.x = _x;
            this.InitAngle.y = _y;
            this.InitAngle.z = _z;
        }

        public void SetPosition(float _x, float _y, float _z)
        {
            this.Position.x = _x;
            this.Position.y = _y;
            this.Position.z = _z;
        }
    }

    [CreateAssetMenu(menuName = "沙盘相机参数")]
    [System.Serializable]
    public class RotateCameraData : ScriptableObject
    {
        [SerializeField]
        public CameraBasicData BasicData;

        public bool AllowRotateSmooth = true;
        public float RotateSmoothSpeed = 15;
        public float RotateSpeed = 1;

        public float YMinLimit = -90;
        public float YMaxLimit = 90;

        /// <summary>
        /// The default InitDis of 10 falls between these default bounds.
        /// </summary>
        public float MinDis = 0.1f;
        public float MaxDis = 20f;

        public bool AllowZoomSmooth = true;
        public float ZoomSmoothSpeed = 15;
        public float ZoomSpeed = 5;

        public bool AllowMove = true;
        public float MoveSpeed = 1;
    }
}
