/*
 * Serializable data shapes for AR cards: each card pairs a target image with a model and a
 * placement transform, a ScriptableObject keeps a list of cards as an asset, and SceneModelInfo
 * pairs a model path with a scene number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{

    [Serializable]
    public class ARVector3
    {
        public float x;
        public float y;
        public float z;
    }

    [Serializable]
    public class ARTransfrom
    {
        public ARVector3 localPosition;
        public ARVector3 localEulerAngles;
        /// <summary>
        /// Defaults to 1, so data that omits scale leaves the model at its original size.
        /// </summary>
        public float scale = 1f;
    }

    [Serializable]
    public class ARCardInfo
    {
        public string imageName;
        public string imagePath;
        public string modelName;
        public string modelPath;
        public int imageType;
        public ARTransfrom transform;
    }

    public class ARCardInfoList : ScriptableObject
    {
        [SerializeField]
        public List<ARCardInfo> arCardInfoList = new List<ARCardInfo>();
    }
    [SerializeField]
    public class SceneModelInfo
    {
        public string modelPath;
        public int senceNum;
    }

}
