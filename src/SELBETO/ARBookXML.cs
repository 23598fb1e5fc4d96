/*
 * Reads a book's model XML from the ISendMsgMobile service and turns each AR-enabled model entry
 * into an ARCardInfo whose image and model paths sit under the book's common path. GetModelList
 * resets the shared static lists, parses the text and hands the root's children to ModelNodeList.
 * ModelNodeList descends recursively through catalog elements. Cards whose model folder holds
 * manifest.dat go into modelPalthList, which is returned; the others go into nonModelPathList.
 * ARMgr.ARStart reads ARCardInfoList, so its targets reflect the most recent GetModelList call.
 */
using System;
using System.Collections.Generic;
using Loxodon.Framework.Contexts;
using UnityEngine;
using System.Xml;

namespace SELBETO
{
    /// <summary>
    /// xml解析获取图书识别图与模型数据及路径
    /// </summary>
    public class ARBookXML
    {
        static List<ARCardInfo> arCardInfoList = new List<ARCardInfo>();
        public static List<ARCardInfo> ARCardInfoList { get { return arCardInfoList; } }
        public static List<string> modelPalthList = new List<string>();
        public static List<string> nonModelPathList = new List<string>();
        public static string bookPath = null;
        public static List<string> GetModelList()
        {
            // bookPath is set before parsing because ModelNodeList prefixes every image and model
            // path with it.
            bookPath = SimpleContext.Get<ISendMsgMobile>().GetCommonPath();
            // All three lists are static and shared, so they are emptied here; otherwise a second
            // call would append a new book's cards to the previous book's cards.
            arCardInfoList.Clear();
            modelPalthList.Clear();
            nonModelPathList.Clear();
            string strXML = GetXMLContent();
            Debug.Log(strXML);
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities that the XML
            // refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXML);
            // Only the root element named book is used; its children are the top-level catalog and
            // model elements.
            XmlNode xmlNode = xmlDoc.SelectSingleNode("book");
            XmlNodeList childNode = xmlNode.ChildNodes;
            ModelNodeList(childNode);
            return modelPalthList;
        }
        /// <summary>
        /// 获取模型 xml数据
        /// </summary>
        /// <returns></returns>
        static string GetXMLContent()
        {
            return SimpleContext.Get<ISendMsgMobile>().BookModelXML();
        }
        /// <summary>
        /// 获取模型 xml数据
        /// </summary>
        /// <param name="catalogNodeList"></param>
        static void ModelNodeList(XmlNodeList catalogNodeList)
        {
            for (int i = 0; i < catalogNodeList.Count; i++)
            {
                // Catalogs can nest to any depth; each one is walked with the same method, so
                // models inside nested catalogs are found too.
                if (catalogNodeList[i].Name.Equals("catalog"))
                {
                    ModelNodeList(catalogNodeList[i].ChildNodes);
                }
                else if (catalogNodeList[i].Name.Equals("model") && ((XmlElement)catalogNodeList[i]).Attributes["is-ar"].Value.Equals("1"))
                {
                    string imagePath = null;
                    string name = null;
                    string modelpath = null;
                    foreach (XmlElement item in catalogNodeList[i].ChildNodes)
                    {
                        XmlNodeList nodeList = item.ChildNodes;
                        if (item.Name.Equals("targetImages"))
                        {
                            // The image path is the text of the first child of the first element
                            // under targetImages. Both null checks leave imagePath null when
                            // targetImages is empty.
                            if (nodeList[0] != null && nodeList[0].ChildNodes[0] != null)
                            {
                                imagePath = nodeList[0].ChildNodes[0].Value;
                            }
                        }
                        else if (item.Name.Equals("name"))
                        {
                            name = nodeList[0].Value;
                        }
                        else if (item.Name.Equals("path"))
                        {
                            modelpath = nodeList[0].Value;
                            // The stored path names an archive, while the check below expects the
                            // unpacked folder, e.g. "models/heart.zip" becomes "models/heart".
                            modelpath = modelpath.Replace(".zip", "");
                        }
                    }
                    // A model without a target image produces no card and is added to neither path
                    // list.
                    if (!string.IsNullOrEmpty(imagePath))
                    {
                        ARCardInfo arCard = new ARCardInfo();
                        int first = imagePath.LastIndexOf('/') + 1;
                        // The image name is the file name without its extension:
                        // "targets/heart.jpg" gives first = 8, then "heart.jpg", then "heart";
                        // "a/b.c.png" gives "b".
                        arCard.imageName = imagePath.Substring(first).Split('.')[0];
                        arCard.imagePath = bookPath + "/" + imagePath;
                        arCard.modelPath = bookPath + "/" + modelpath;
                        arCard.modelName = name;
                        // ARMgr casts this to EasyImageTargetController.TargetType, where 0 is
                        // LocalImage, so book cards are decoded from image files.
                        arCard.imageType = 0;
                        arCardInfoList.Add(arCard);
                        // A model counts as present only if its folder exists and contains
                        // manifest.dat. The card is added to ARCardInfoList either way.
                        if (System.IO.Directory.Exists(arCard.modelPath) && System.IO.File.Exists(arCard.modelPath + "/manifest.dat"))
                        {
                            modelPalthList.Add(arCard.modelPath);
                            Debug.Log(name);
                            Debug.Log(modelpath);
                            Debug.Log(imagePath);
                            Debug.Log("---------- -----------");
                        }
                        else
                        {
                            nonModelPathList.Add(arCard.modelPath);
                            Debug.LogFormat("[{0}]模型不存在,路径：{1}", name, bookPath + "/" + modelpath);
                        }
                    }
                }
            }
        }
    }
}
