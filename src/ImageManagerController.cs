/*
 * Keeps a thumbnail list of saved images in step with a JSON config file in a folder under the
 * writable path. The constructor fixes the folder and config name. CreatePanelList parses the
 * config into noteData and clones a template per ThumbInfo, subscribing each ThumbImagePanel to
 * the multicast edit, select-all and destroy actions. Selection fills ImageDeleteList; Delete
 * destroys those panels and queues their entries, and Submit removes the queued entries from
 * noteData, deletes their files and rewrites the config. SaveImage appends a new entry and writes
 * the full image and a scaled thumbnail as JPG.
 */
using HighlightingSystem;
using Ionic.Zip;
using SELBETO;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ImageManagerController
{
    protected string path;
    /// <summary>
    /// Null until CreatePanelList or SaveImage parses the config. SetImageName, Delete, Submit and
    /// GetInfo use it without a null check.
    /// </summary>
    public ThumbInfoData noteData;

    public Action DisactiveEditorAction;
    public Action ActiveEditorAction;
    public Action<bool> SelectAllAction;
    public Action DestroyAction;
    Transform imagePanel;

    /// <summary>
    /// Appends ".json" to the name, so "notes" becomes "notes.json". The constructor's configPath
    /// is used exactly as given.
    /// </summary>
    public void SetConfigFileName(string _name)
    {
        using (PString tmp = new PString(_name))
        {
            tmp.Add(".json");
            configPath = tmp.Value;
        }
    }

    /// <summary>
    /// ImageDeleteList holds the panels currently selected. ScreenShotInfoTmpList holds entries
    /// whose panels are already destroyed, waiting for Submit.
    /// </summary>
    protected List<ThumbImagePanel> ImageDeleteList = new List<ThumbImagePanel>();
    protected List<ThumbInfo> ScreenShotInfoTmpList = new List<ThumbInfo>();
    /// <summary>
    /// 配置文件路径
    /// </summary>
    protected string configPath = "";
    protected string filePath = "";

    public ImageManagerController(string _filePath, string _configPath)
    {
        filePath = _filePath;
        configPath = _configPath;
        Clear();
        using (PString writePath = new PString())
        {
            // The write path and filePath are joined without an added separator, and that folder
            // is created.
            path = writePath.Add(PathUtil.GetWritePath()).Add(filePath).Value;
            FileUtil.CreateFolder(path);
        }
    }

    public void CreatePanelList<T>(Transform _imagePanel) where T:ThumbInfoData,new()
    {
        imagePanel = _imagePanel;
        string str = ReadConfig();
        if (string.IsNullOrEmpty(str))
        {
            return;
        }

        noteData = JsonUtility.FromJson<T>(str);
        if (noteData == null)
        {
            return;
        }

        foreach (var item in noteData.ScreenShotInfoList)
        {
            CreatePanel(item);
        }
    }

    protected void CreatePanel(ThumbInfo _info)
    {
        GameObject obj = null;
        // Each clone is a sibling of the template; the template itself is left as it is.
        obj = GameObject.Instantiate(imagePanel.gameObject);
        obj.transform.SetParent(imagePanel.parent);
        obj.transform.localScale = Vector3.one;
        // The thumbnail is read from ThumbPath synchronously for each panel.
        Sprite sprite = ImageUtil.Byte2Sprite(FileUtil.ReadFileWithByte(_info.ThumbPath));
        ThumbImagePanel panel = new ThumbImagePanel(obj);
        panel.ID = _info.ID;
        panel.ImageName = _info.Name;
        panel.ThumbImage = sprite;
        panel.SelectedButtonAction += (o) =>
        {
            if (o)
            {
                AddDeleteList(panel);
            }
            else
            {
                RemoveDeleteList(panel);
            }
        };
        panel.InputEndEditAction += (o) =>
        {
            // A rename changes the noteData entry at once, but it reaches the file only when
            // Submit writes the config.
            SetImageName(_info.ID,o);
        };
        panel.PriviewButtonAction += () =>{
            ClickThumb(_info.ID);
        };

        // Delete and Clear undo these four subscriptions.
        ActiveEditorAction += panel.ActiveEditor;
        DisactiveEditorAction += panel.DisactiveEditor;
        SelectAllAction += panel.OnSelect;
        DestroyAction += panel.Destroy;
        obj.gameObject.SetActive(true);
    }

    public void AddDeleteList(ThumbImagePanel _panel)
    {
        // The Contains check keeps the list free of duplicates.
        if (!ImageDeleteList.Contains(_panel))
        {
            ImageDeleteList.Add(_panel);
        }
    }

    public void RemoveDeleteList(ThumbImagePanel _panel)
    {
        if (ImageDeleteList.Contains(_panel))
        {
            ImageDeleteList.Remove(_panel);
        }
    }

    public void SetImageName(string _id,string _name)
    {
        ThumbInfo info = noteData.GetInfo(_id);
        if (info == null)
        {
            Debug.LogError(_id + "Panel没有找到");
            return;
        }
        info.Name = _name;
    }

    public void Delete()
    {
        foreach (ThumbImagePanel _panel in ImageDeleteList)
        {
            ThumbInfo info = noteData.GetInfo(_panel.ID);
            ActiveEditorAction -= _panel.ActiveEditor;
            DisactiveEditorAction -= _panel.DisactiveEditor;
            SelectAllAction -= _panel.OnSelect;
            DestroyAction -= _panel.Destroy;
            _panel.Destroy();
            // Queued here so that Submit can remove the entry and its files.
            ScreenShotInfoTmpList.Add(info);
        }
        ImageDeleteList.Clear();
    }

    public void Clear()
    {
        // Destroys every remaining panel. The actions are then nulled, and Delete still queues the
        // selected entries, which the next line discards.
        if(DestroyAction != null)
        {
            DestroyAction();
        }
        ActiveEditorAction = null;
        DisactiveEditorAction = null;
        SelectAllAction = null;
        DestroyAction = null;
        Delete();
        ScreenShotInfoTmpList.Clear();
    }

    public virtual void Submit()
    {
        foreach (ThumbInfo info in ScreenShotInfoTmpList)
        {
            // For each queued entry, it is removed from noteData and then its thumbnail and full
            // image files are deleted.
            noteData.Remove(info.ID);
			FileUtil.DeleteFile(info.ThumbPath);
			FileUtil.DeleteFile(info.Path);
        }
        ScreenShotInfoTmpList.Clear();
        ImageDeleteList.Clear();


        // All of noteData is written back, including renames.
        string cnt = JsonUtility.ToJson(noteData);
        WriteConfig(cnt);
      
        if (DisactiveEditorAction != null)
        {
            DisactiveEditorAction();
        }
    }

    protected string ReadConfig()
    {
        // The folder and config name are combined, and backslashes become forward slashes.
        string absolutePath = Path.Combine(path, configPath).Replace("\\", "/");
        if (!File.Exists(absolutePath))
        {
            // A missing config is created empty and null is returned, which callers treat as no
            // data.
            File.Create(absolutePath).Dispose();
            return null;
        }
        return FileUtilExtensions.ReadFile(Path.Combine(path, configPath).Replace("\\", "/"));
    }

    protected void WriteConfig(string _cnt)
    {
        FileUtil.Write(Path.Combine(path, configPath).Replace("\\", "/"), _cnt);
    }

    public ThumbInfo GetInfo(string _id)
    {
        return noteData.GetInfo(_id);
    }

    public Sprite GetSprite(string _id)
    {
        return ImageUtil.Byte2Sprite(FileUtil.ReadFileWithByte(noteData.GetInfo(_id).Path));
    }

    /// <summary>
    /// 保存图片到本地文件夹
    /// </summary>
    public virtual void SaveImage(string _fileName,Texture2D _texture,Action _action)
    {
        // The non-generic overload uses ModelViewData as the config type.
        SaveImage<ModelViewData>(_fileName,_texture, _action);
    }

    public virtual void SaveImage<T>(string _fileName,Texture2D _texture, Action _action) where T : ThumbInfoData, new()
    {
        ThumbInfo screenShotInfo = new ThumbInfo();
        // The time-based ID is also the full image's file name; the thumbnail is "s_" plus the ID
        // in the same folder.
        screenShotInfo.ID = Util.CreateIDByTime();
        string cntpath = Path.Combine(path, screenShotInfo.ID);
        string thumbpath = Path.Combine(path, "s_" + screenShotInfo.ID);

        screenShotInfo.Name = _fileName;
        screenShotInfo.Path = cntpath;
        screenShotInfo.ThumbPath = thumbpath;
        screenShotInfo.Time = DateTime.Now.ToString();

        T data = default(T);

        // The config is re-read from disk on every save, so the new entry is appended to the file
        // contents and not to noteData.
        string str = ReadConfig();
        if (string.IsNullOrEmpty(str)|| str == "")
        {
            data = new T();
        }
        else
        {
            data = JsonUtility.FromJson<T>(str);
        }

        if (data != null)
        {
            data.Add(screenShotInfo);
            string scnt = JsonUtility.ToJson(data);
            WriteConfig(scnt);

            // The thumbnail is the texture scaled by a factor of 0.1. The config is written before
            // both JPG files.
            Texture2D t2d = ImageUtil.ScaleTexture(_texture, 0.1f);
            FileUtil.WriteBytes(cntpath, _texture.TextureToJPG());
            FileUtil.WriteBytes(thumbpath, t2d.TextureToJPG());
            if (_action != null)
            {
                _action();
            }
            // noteData is replaced only after the caller's callback has run.
            noteData = data;
        }
        else
        {
            Debug.LogError("创建ScreenShotData失败");
        }
    }

    protected virtual void ClickThumb(string _id)
    {
        // The viewer gets the full-size image read from Path, not the thumbnail.
        Sprite sprite = GetSprite(_id);
        MonoSingleton<UIManager>.Instance.ShowUIView<ImageShowWinow>(sprite); 
    }
}
