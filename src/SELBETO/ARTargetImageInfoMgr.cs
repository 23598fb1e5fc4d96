/*
 * Saves an AR recognition card's settings and its target image to a model folder. SaveARConfigInfo
 * builds an ARCardInfo from the names and the model transform's local scale, position and Euler
 * angles, then writes it as JSON. It also records the image path that SaveTexture later writes to,
 * so it must be called first.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace SELBETO {
    public class ARTargetImageInfoMgr {
        private string imgPath;

        public ARTargetImageInfoMgr() {
        }

        public void SaveARConfigInfo(string modlePath,string imageName,string modleName,string modelCN,Transform model) {
            ARCardInfo arCardInfo = new ARCardInfo();

            // Keeps only the text before the first dot, so "card.v2.jpg" becomes "card".
            arCardInfo.imageName = imageName.Split('.')[0];
            arCardInfo.imagePath = modleName + "/" + imageName;
            arCardInfo.modelPath = modlePath;
            arCardInfo.modelName = modelCN;
            arCardInfo.imageType = 0;

            //创建一个ARTransfrom
            ARTransfrom artf = new ARTransfrom();
            // Only the x component of the scale is stored, so a non-uniform scale is reduced to a
            // single number.
            artf.scale = model.localScale.x;

            ARVector3 localPosition = new ARVector3();
            localPosition.x = model.localPosition.x;
            localPosition.y = model.localPosition.y;
            localPosition.z = model.localPosition.z;

            ARVector3 localEulerAngles = new ARVector3();
            localEulerAngles.x = model.localEulerAngles.x;
            localEulerAngles.y = model.localEulerAngles.y;
            localEulerAngles.z = model.localEulerAngles.z;

            artf.localPosition = localPosition;
            artf.localEulerAngles = localEulerAngles;

            arCardInfo.transform = artf;

            string str = JsonUtility.ToJson(arCardInfo);

            // The JSON is written as UTF-8 without a byte-order mark, and any earlier ARConfig.dat
            // is overwritten.
            File.WriteAllText(modlePath + "/ARConfig.dat",str,new UTF8Encoding(false));

            imgPath = modlePath + "/" + imageName;
        }

        /// <summary>
        /// Writes JPG bytes to the path recorded by SaveARConfigInfo and logs an error instead of
        /// replacing an image that already exists.
        /// </summary>
        public void SaveTexture(Texture2D texture) {
            if (!File.Exists(imgPath)) {
                byte[] bytes = texture.EncodeToJPG();
                File.WriteAllBytes(imgPath,bytes);
            } else {
                Debug.LogErrorFormat("识别图已存在! 路径 ：{0}",imgPath);
            }
        }
    }
}
