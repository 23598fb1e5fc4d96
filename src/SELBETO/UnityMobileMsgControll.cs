/*
 * Implements the menu and mobile-message interfaces by calling the Android side through
 * SendMobileMsg, and falls back to StreamingAssets content when the Android side returns nothing.
 * MenuBtnMsg turns a clicked tree-menu cell into an audio, video, image, link or model action
 * based on its Type. Media paths are resolved against the view model's loaded-model path, and
 * model paths against the common path.
 */
using SELBETO.Anatomy;
using System;
using System.IO;
using UnityEngine;

namespace SELBETO{
    public class UnityMobileMsgControll : ISendMsgMobile,IMenuListMsg
    {
        /// <summary>
        /// 参数保存：
        /// 1.模型所在目录
        /// </summary>
        private string commonPath;
        public UnityMobileMsgControll(){ }

        public string GetCommonPath()
        {
            // Asked again on every call; the result also overwrites the commonPath field.
            commonPath = (string)SendMobileMsg.SendMsgToMobile<string>(SendMobileMsg.getCommonPath);
            // A null or empty reply falls back to Application.streamingAssetsPath.
            if (string.IsNullOrEmpty(commonPath))
            {
                //是否没有连接app应用
                commonPath = Application.streamingAssetsPath;
            }
            return commonPath;
        }

        public string BookModelXML()
        {
            string modelXMLPath = (string)SendMobileMsg.SendMsgToMobile<string>(SendMobileMsg.bookModelXML);
            string content;
            // An empty reply switches to the template 3dmodel.xml in StreamingAssets; both
            // branches read the file the same way.
            if (string.IsNullOrEmpty(modelXMLPath))
            {
                //展示模板
                modelXMLPath = Application.streamingAssetsPath + "/3dmodel.xml";
                content = FileUtilExtensions.ReadFileNoCompress(modelXMLPath);
            }
            else
            {
                //正常流程
                content = FileUtilExtensions.ReadFileNoCompress(modelXMLPath);
            }
            Debug.Log("BookXML内容:" + content);
            return content;
        }

        /// <summary>
        /// 加载热点链接相关网页
        /// </summary>
        /// <param name="linkURL">网页链接</param>
        /// <returns></returns>
        public bool HotLink(string linkURL)
        {
            // A null reply becomes false; otherwise the bool returned by the Android side is
            // passed on.
            object returnValue = SendMobileMsg.SendMsgToMobile<bool>(SendMobileMsg.hotLink, linkURL);
            if (returnValue != null)
            {
                return (bool)returnValue;
            }
            return false;
        }

        /// <summary>
        /// 播放热点中的音频资料 
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns></returns>
        public bool HotSpotAudio(string path)
        {
            object returnValue = SendMobileMsg.SendMsgToMobile<bool>(SendMobileMsg.hotSpotAudio, path);
            if (returnValue != null)
            {
                return (bool)returnValue;
            }
            return false;
        }

        /// <summary>
        /// 播放热点中的图片
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="content">文字：建议透明底色白色字体</param>
        /// <returns></returns>
        public bool HotSpotImage(string path,string content)
        {
            object returnValue = SendMobileMsg.SendMsgToMobile<bool>(SendMobileMsg.hotSpotImage, path, content);
            if (returnValue != null)
            {
                return (bool)returnValue;
            }
            return false;
        }

        /// <summary>
        /// 播放热点中的视频信息
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="content">文字：建议透明底色白色字体</param>
        /// <returns></returns>
        public bool HotSpotVideo(string path, string content)
        {
            object returnValue = SendMobileMsg.SendMsgToMobile<bool>(SendMobileMsg.hotSpotVideo, path, content);
            if (returnValue != null)
            {
                return (bool)returnValue;
            }
            return false;
        }

        /// <summary>
        /// 热点处理
        /// </summary>
        /// <param name="_data"></param>
        /// <returns></returns>
        public bool MenuBtnMsg(object _data)
        {
            // Returns false for null input, a non-TreeMenuCell object or an empty Value, and true
            // otherwise, even when the Type matches no case.
            if (_data == null)
            {
                return false;
            }

            TreeMenuCell treeMenu = _data as TreeMenuCell;
            if (treeMenu == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(treeMenu.treeMenuData.Value))
            {
                return false;
            }
            string path = ViewModelBinder.Get<AnatomyViewModel>().LoadModelPath;
            // The trimmed Value is joined to the loaded-model folder: LoadModelPath "/m/heart"
            // with Value " a.mp3 " gives "/m/heart/a.mp3".
            path = Path.Combine(path, treeMenu.treeMenuData.Value.Trim());
            string content = treeMenu.treeMenuData.Content;
            // When no caption text is given, the cell's Name is used as the caption.
            if (string.IsNullOrEmpty(content))
            {
                content = treeMenu.treeMenuData.Name;
            }
            Debug.Log("热点类型：" + treeMenu.treeMenuData.Type);
            //处理右侧树状资料资源
            switch (treeMenu.treeMenuData.Type)
            {
                case "AUDIO":
                    HotSpotAudio(path);
                    break;
                case "VIDEO":
                    HotSpotVideo(path, content);
                    break;
                case "PIC":
                    HotSpotImage(path, content);
                    break;
                case "ULR":
                    // Link entries pass the raw, untrimmed Value rather than the combined path.
                    HotLink(treeMenu.treeMenuData.Value);
                    break;
                case "MODEL":
                    // The model path is built from a fresh GetCommonPath call joined with "/".
                    string modelPath = GetCommonPath() + "/" + treeMenu.treeMenuData.Value;
                    AnatomyManager.Instance.Load(modelPath);
                    //关闭菜单界面
                    ManagerCenter.Dispatch(SendMsg.UI_MSG, "UI_HIDE", "TreeMenuPanel");
                    break;
            }
            return true;
        }

        /// <summary>
        /// 热点不存在
        /// </summary>
        /// <param name="content">模型名称</param>
        public void NotFoundModelContent(string content)
        {
            SendMobileMsg.SendMsgToMobile(SendMobileMsg.notFoundModelContent, content);
        }

        /// <summary>
        /// 退出Unity应用
        /// </summary>
        public void UnityQuit()
        {
            // Clears the current bundle path and quits the VR/AR setup before the Android side is
            // told to quit.
            ARAnatomyManager.currentBundlePath = null;
            SimpleContext.Get<IVRARSetup>().Quit();
            SendMobileMsg.SendMsgToMobile(SendMobileMsg.unityQuit);
        }
    }
}
