/*
 * Defines a ScriptableObject asset, created from the editor's Create menu, that describes a
 * loadable model: its identifiers, names, bundle path, ModelAsset id/index pairs, and starting
 * distance, angle and position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Anatomy
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ModelAssets", menuName = "创建模型列表")]
    public class ModelAssetsInfo : ScriptableObject
    {
        public string ModelIdentifier;
        public string BundlePath;
        public string NameCN;
        public string NameEN;
        public string Resume;
        [SerializeField]
        public List<ModelAsset> ModelAssets;

        public bool IsInit = true;

        /// <summary>
        /// This field defaults to "ANATOMY" unless it is changed in the asset.
        /// </summary>
        public string ModelType = "ANATOMY";
        [SerializeField]
        public float InitDis = 10.0f;
        public Vector3 InitAngle = new Vector3(0, 0, 0);
        public Vector3 Position = Vector3.zero;
    }

    [System.Serializable]
    public class ModelAsset
    {

        public string Id;
        public string Index;

    }
}
