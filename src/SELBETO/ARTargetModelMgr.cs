/*
 * Parents the current anatomy model under the scene object named ARImageTarget and fits it to that
 * target. AutoSet derives a uniform scale, a fixed rotation and a z offset from the model's
 * renderers. It reports each value through its matching action before applying it with SetScale,
 * SetRotate and SetPostion. The model transform is fetched lazily and cached until Clear destroys
 * it.
 */
using SELBETO.Anatomy;
using UnityEngine;

namespace SELBETO {
    public class ARTargetModelMgr {
        /// <summary>
        /// Listeners get the values AutoSet computes before they are applied to the model.
        /// </summary>
        public System.Action<float> scaleAction;

        public System.Action<Vector3> positionAction;

        public System.Action<Vector3> rotationAction;

        private Transform ARImageTarget;

        private GameObject root;
        private Transform modelTrans;
        private Transform lastModelTrans;

        /// <summary>
        /// Resolves to the first child of the current model root on first use and keeps it until
        /// Clear. It throws if the root has no children.
        /// </summary>
        public Transform ModeTran
        {
            get
            {
                if (modelTrans == null)
                {
                    if (root == null)
                    {
                        root = AnatomyManager.Instance.CurrentModelControl.Root;
                    }

                    modelTrans = root.transform.GetChild(0);

                    lastModelTrans = modelTrans;
                }

                return modelTrans;
            }
        }

        public ARTargetModelMgr() {
            // The constructor requires an active object named ARImageTarget; otherwise Find
            // returns null and reading transform throws.
            ARImageTarget = GameObject.Find("ARImageTarget").transform;
        }

        public void AutoSet() {
            // Local rotation and position are zeroed after parenting, so the distances below are
            // measured from the model's resting pose under the target.
            ModeTran.SetParent(ARImageTarget);

            ModeTran.localEulerAngles = Vector3.zero;
            ModeTran.localPosition = Vector3.zero;

            //计算最远距离
            MeshRenderer[] meshRendererArray = ModeTran.GetComponentsInChildren<MeshRenderer>();
            SkinnedMeshRenderer[] meshSkinArray = ModeTran.GetComponentsInChildren<SkinnedMeshRenderer>();

            float maxDis = 1;
            Vector3 farthestPoint = Vector3.zero;

            for (int i = 0,length = meshRendererArray.Length; i < length; i++) {
                // The Vector3 position converts to Vector2, so this is the distance in the x-y
                // plane only.
                float distance = Vector2.Distance(Vector2.zero,meshRendererArray[i].transform.position);

                if (distance > maxDis) {
                    maxDis = distance;
                    farthestPoint = meshRendererArray[i].transform.position;
                }
            }

            for (int i = 0,length = meshSkinArray.Length; i < length; i++) {
                float distance = Vector2.Distance(Vector2.zero,meshSkinArray[i].transform.position);

                if (distance > maxDis) {
                    maxDis = distance;
                    farthestPoint = meshSkinArray[i].transform.position;
                }
            }

            // maxDis starts at 1, so the scale is never above 0.5. For example, a farthest
            // renderer at (3,4,z) gives distance 5, maxDis 10 and scale 0.1.
            maxDis *= 2;
            float scale = 1 / maxDis;

            if (scaleAction != null) {
                scaleAction(scale);
            }

            SetScale(scale);

            Vector3 angle = new Vector3(0f,180f,0f);

            if (rotationAction != null) {
                rotationAction(angle);
            }

            SetRotate(angle);

            //计算最远的Z轴距离
            float distanceZ = 0;
            float offsetY = 0;
            for (int i = 0,length = meshRendererArray.Length; i < length; i++) {
                float tempz = meshRendererArray[i].transform.position.z;
                float distance = Vector3.Distance(Vector3.zero,new Vector3(0,0,tempz));

                if (distance > distanceZ) {
                    distanceZ = distance;
                    offsetY = meshRendererArray[i].bounds.size.y;
                }
            }

            for (int i = 0,length = meshSkinArray.Length; i < length; i++) {
                float tempz = meshSkinArray[i].transform.position.z;
                float distance = Vector3.Distance(Vector3.zero,new Vector3(0,0,tempz));

                if (distance > distanceZ) {
                    distanceZ = distance;
                    offsetY = meshSkinArray[i].bounds.size.y;
                }
            }

            // The renderer farthest along z decides the offset, using its bounds height. For
            // example, distanceZ 2, offsetY 0.5 and scale 0.1 give z = -0.25.
            Vector3 pos = new Vector3(0,0,-(distanceZ + offsetY) * scale);

            if (positionAction != null) {
                positionAction(pos);
            }

            SetPostion(pos);
        }

        public void SetPostion(Vector3 _value) {
            ModeTran.localPosition = _value;
        }

        public void SetRotate(Vector3 _value) {
            ModeTran.localEulerAngles = _value;
        }

        public void SetScale(float _value) {
            ModeTran.localScale = Vector3.one * _value;
        }

        /// <summary>
        /// Destroys the cached model and clears root as well, so the next ModeTran access reads the
        /// root from AnatomyManager again.
        /// </summary>
        public void Clear() {
            if (modelTrans != null) {
                MonoBehaviour.Destroy(modelTrans.gameObject);
                modelTrans = null;
                root = null;
            }
        }
    }
}
