/*
 * Saves camera view states alongside screenshots, extending ImageManagerController. Each ThumbInfo
 * in ScreenShotInfoList has its ViewData at the same position in ViewDataList. SaveImage stores
 * the current view state with the image, ClickThumb restores it through ShowObjectManager, and
 * Submit removes the entries marked for deletion before writing the JSON config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SELBETO
{
    public class ModelViewManager : ImageManagerController
    {
        public ModelViewManager(string _filePath, string _configPath) : base(_filePath, _configPath)
        {
        }
        public override void Submit()
        {
            ModelViewData data = this.noteData as ModelViewData;
            // For each pending deletion, the screenshot's position is found before it is removed,
            // so the ViewData at that position is removed with it; both image files are then
            // deleted.
            foreach (ThumbInfo item in this.ScreenShotInfoTmpList)
            {
                int index = -1;
                for (int i = 0; i < data.ScreenShotInfoList.Count; i++)
                {
                    if (data.ScreenShotInfoList[i].ID == item.ID)
                    {
                        index = i;
                        break;
                    }
                }
                data.Remove(item.ID);
                data.RemoveViewData(data.ViewDataList[index]);
                FileUtil.DeleteFile(item.ThumbPath);
                FileUtil.DeleteFile(item.Path);

            }
            // Pending lists are emptied before the config is written, and the optional
            // DisactiveEditorAction callback runs last.
            ScreenShotInfoTmpList.Clear();
            ImageDeleteList.Clear();

            string json = JsonUtility.ToJson(this.noteData);
            this.WriteConfig(json);
            if (DisactiveEditorAction != null)
            {
                DisactiveEditorAction();
            }
        }
        protected override void ClickThumb(string _id)
        {
            ModelViewData data = this.noteData as ModelViewData;
            ViewData viewData = null;
            // Pairs by position: the view at the matching screenshot's index is applied, and an
            // unknown ID changes nothing.
            for (int i = 0; i < data.ScreenShotInfoList.Count; i++)
            {
                if (data.ScreenShotInfoList[i].ID == _id)
                {
                    viewData = data.ViewDataList[i];
                    break;
                }
            }
            if (viewData != null)
            {
                ShowObjectManager.Instance.SetViewState(viewData);
            }
        }
        public override void SaveImage(string _fileName, Texture2D _texture, Action _action)
        {
            ThumbInfo thumbInfo = new ThumbInfo();
            ViewData viewData = new ViewData();
            // The full image is stored as path/ID and the thumbnail as path/s_ID, both sharing the
            // time-based ID.
            thumbInfo.ID = Util.CreateIDByTime();
            string fileName = Path.Combine(this.path, thumbInfo.ID);
            string thumbFileName = Path.Combine(this.path, "s_" + thumbInfo.ID);
            thumbInfo.Name = _fileName;
            thumbInfo.Path = fileName;
            thumbInfo.ThumbPath = thumbFileName;
            thumbInfo.Time = DateTime.Now.ToString();
            viewData = ShowObjectManager.Instance.GetCurrentViewData();
            ModelViewData data = null;
            // Appends to the config read from disk rather than to noteData, and noteData is
            // replaced with the result once it has been written.
            string json = ReadConfig();
            if (string.IsNullOrEmpty(json) || json == null)
            {
                data = new ModelViewData();
            }
            else
            {
                data = JsonUtility.FromJson<ModelViewData>(json);
            }

            if (data != null)
            {
                data.Add(thumbInfo);
                data.AddViewData(viewData);
                string newData = JsonUtility.ToJson(data);
                this.WriteConfig(newData);
                // The thumbnail is a copy scaled by 0.1; the full-size JPG is encoded from the
                // original texture.
                Texture2D texture = ImageUtil.ScaleTexture(_texture, 0.1f);
                FileUtil.WriteBytes(fileName, ImageUtil.TextureToJPG(_texture));
                FileUtil.WriteBytes(thumbFileName, ImageUtil.TextureToJPG(texture));
                // _action runs only after the config and both image files are written.
                if (_action != null)
                {
                    _action();
                }
                noteData = data;
                CreatePanel(thumbInfo);
            }
            else
            {
                Debug.LogError("创建ScreenShotData失败");
            }
        }
    }
}
