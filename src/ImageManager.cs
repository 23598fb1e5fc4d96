/*
 * Defines several popup views built on CommonUIBase, plus the serializable data they show.
 * ImageManagerWindow drives a thumbnail list through the shared ImageManagerController. UpdateView
 * asks the controller to build the panels, the edit, save and delete buttons switch edit mode and
 * forward to the controller's multicast actions, and hiding clears the controller.
 * ImagePreviewPage takes a path or an ImageInfo in UpdateView and loads it into an
 * ImagePreviewPanel when shown. ImageWordPanel reads the JSON file named by its view model's Path,
 * fills Title and Paragraphs, and builds one paragraph object per added item; each thumbnail in it
 * opens ImagePreviewPage. MessageBoxWinow shows a message and runs the confirm or cancel callbacks
 * taken from its data.
 */
using HighlightingSystem;
using SELBETO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

//图片管理器界面
[CustomUIClass("ImageManagerWindow", typeof(ImageManagerWindow))]
public class ImageManagerWindow: CommonUIBase
{
    //编辑界面按钮
    Transform btn_editor;
    Toggle toggle_selectAll;
    Transform btn_finishEditor;
    Transform btn_delete;
    Transform imagePanel;
    /// <summary>
    /// Taken from SimpleContext in InitView, so it is the same ImageManagerController that any
    /// other code gets from the context.
    /// </summary>
    ImageManagerController imageMgrController;
    List<ThumbImagePanel> ImageList = new List<ThumbImagePanel>();

    public ImageManagerWindow()
    {
        UIDisType.mUIViewType = SELBETO.UI.UIViewType.Popup;
        UIDisType.mUIViewMode = SELBETO.UI.UIViewMode.Normal;
        UIDisType.mUIPierceType = SELBETO.UI.UIPierceType.WithBg;
    }

    public override void InitView()
    {
        base.InitView();
        // The controller must already be registered in SimpleContext, because every button handler
        // and UpdateView use it without a null check.
        imageMgrController = SimpleContext.Get<ImageManagerController>();
        // These children are found by name once; SetEditorUI later shows or hides them as a group.
        btn_editor = Util.FindChildTrans(UIObject, "Button_编辑");
        toggle_selectAll = Util.FindChildTrans(UIObject, "Toggle_全选").GetComponent<Toggle>();
        btn_finishEditor = Util.FindChildTrans(UIObject, "Button_保存");
        btn_delete = Util.FindChildTrans(UIObject, "Button_删除");
        imagePanel = Util.FindChildTrans(UIObject, "ThumbImagePanel");

        RegistButtonClickEvent("Button_关闭", (p) =>
        {
            // Closing sends a UI_HIDE message with this window's registered name; HideView below
            // then leaves edit mode and clears the controller.
            ManagerCenter.Dispatch(0, "UI_HIDE", "ImageManagerWindow");
        });

        RegistButtonClickEvent("Button_编辑", (p) =>
        {
            ActiveEditor();
        });

        RegistButtonClickEvent("Button_保存", (p) =>
        {
            // Submit runs first so that panels removed by Delete are taken out of the config and
            // their files deleted before edit mode ends; Submit itself also invokes
            // DisactiveEditorAction.
            imageMgrController.Submit();
            DisactiveEditor();
        });

        RegistButtonClickEvent("Button_删除", (p) =>
        {
            // Delete only destroys the selected panels and queues their entries; nothing on disk
            // changes until Save calls Submit.
            imageMgrController.Delete();
        });
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);
        // Each UpdateView parses the config as ThumbInfoData and clones imagePanel as a template,
        // one clone per entry.
        imageMgrController.CreatePanelList<ThumbInfoData>(imagePanel);
    }

    public override void HideView(Action _action = null)
    {
        // The reset is appended to the caller's callback so it runs when base HideView invokes it.
        // Clear destroys all panels and drops queued deletions, so images deleted but not saved
        // stay on disk.
        _action += () =>
        {
            SetEditorUI(false);
            imageMgrController.Clear();
        };
        base.HideView(_action);
    }

    private void ActiveEditor()
    {
        SetEditorUI(true);

        // ActiveEditorAction is the multicast of every panel's ActiveEditor, built up by
        // CreatePanel.
        if (imageMgrController.ActiveEditorAction != null)
        {
            imageMgrController.ActiveEditorAction();
        }
        // The select-all value is forwarded to each panel's OnSelect. The listener is added on
        // each entry into edit mode and removed in DisactiveEditor.
        toggle_selectAll.onValueChanged.AddListener((o) =>
        {
            if (imageMgrController.SelectAllAction != null)
            {
                imageMgrController.SelectAllAction(o);
            }
        });
    }

    private void DisactiveEditor()
    {
        SetEditorUI(false);

        if (imageMgrController.DisactiveEditorAction != null)
        {
            imageMgrController.DisactiveEditorAction();
        }

        // Listeners are removed after SetEditorUI(false). If the toggle was on, resetting it first
        // fires SelectAllAction(false), which deselects all panels.
        toggle_selectAll.onValueChanged.RemoveAllListeners();
    }

    private void SetEditorUI(bool _flag)
    {
        // Resetting isOn fires onValueChanged only when listeners are attached. In ActiveEditor
        // this runs before AddListener, so entering edit mode never triggers select-all.
        toggle_selectAll.isOn = false;
        // The Edit button is shown only outside edit mode; select-all, Save and Delete are shown
        // only inside it.
        btn_editor.gameObject.SetActive(!_flag);
        toggle_selectAll.gameObject.SetActive(_flag);
        btn_finishEditor.gameObject.SetActive(_flag);
        btn_delete.gameObject.SetActive(_flag);
    }

    public override void Dispose()
    {
        base.Dispose();
        // The controller is null if Dispose runs before InitView.
        if (imageMgrController != null)
        {
            imageMgrController.Clear();
        }
    }
}

[CustomUIClass("ImagePreviewPage", typeof(ImagePreviewPage))]
public class ImagePreviewPage : CommonUIBase
{
    Text NameText;
    ImagePreviewPanel imagePreviewPanel;
    /// <summary>
    /// Set by UpdateView and read in the ShowView callback, so UpdateView has to run before that
    /// callback.
    /// </summary>
    string imgPath;
    public ImagePreviewPage()
    {
        UIDisType.mUIViewType = SELBETO.UI.UIViewType.Popup;
        UIDisType.mUIViewMode = SELBETO.UI.UIViewMode.Normal;
        UIDisType.mUIPierceType = SELBETO.UI.UIPierceType.None;
    }

    public override void InitView()
    {
        base.InitView();
        NameText = UIObject.transform.FindChildByName<Text>("Name");
        // Takes the first ImagePreviewPanel found anywhere under the UI object.
        imagePreviewPanel = UIObject.GetComponentInChildren<ImagePreviewPanel>();
        RegistButtonClickEvent("Button_Close", (p) =>
        {
            HideSelf();
        });
    }

    public override void ShowView(Action _action = null)
    {
        _action += () =>
        {
            // Loading is put in the callback handed to base ShowView, so it runs when the base
            // class invokes it.
            imagePreviewPanel.LoadImage(imgPath);
        };
        base.ShowView(_action);
    }

    public override void HideView(Action _action = null)
    {
        base.HideView(_action);
        // The preview panel is cleared on every hide, and again in Dispose.
        imagePreviewPanel.Clear();
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);
        // The type must match exactly. A subclass of ImageInfo or any other type leaves imgPath as
        // it was.
        if(_uiData.GetType() == typeof(string))
        {
            imgPath = _uiData.ToString();
        }
        else if (_uiData.GetType() == typeof(ImageInfo))
        {
            ImageInfo info = _uiData as ImageInfo;
            imgPath = info.Path;
            // The name label changes only when a name is given; otherwise it keeps the previous
            // text.
            if (!string.IsNullOrEmpty(info.Name))
            {
                NameText.text = info.Name;
            }
        }

    }
    public override void Dispose()
    {
        base.Dispose();
        imagePreviewPanel.Clear();
    }
}

/// <summary>
/// Serializable so that JsonUtility reads and writes its public fields.
/// </summary>
[System.Serializable]
public class ImageInfoBase
{
    public string Name;
    public string Path;
}

[System.Serializable]
public class ImageInfo : ImageInfoBase
{
    public string ID;
    public string Thumb;
    public List<string> Tag;
}

[System.Serializable]
public class ImageData
{
    public List<ImageInfo> VideoInfoList = new List<ImageInfo>();
}

[System.Serializable]
public class ParagraphsItem
{
    public string Name;
    public string Content;
    public List<ImageInfo> Images;
}

/// <summary>
/// The JSON shape that ImageWordPanel.SetPath parses: a title plus paragraphs, each with an
/// optional name, content text and image list.
/// </summary>
[System.Serializable]
public class ImageWord 
{
    public string Title;
    public List<ParagraphsItem> Paragraphs = new List<ParagraphsItem>();
}

/// <summary>
/// Changes to these properties drive ImageWordPanel through the bindings set up in its constructor.
/// </summary>
public class ImageWordViewModel : ViewModelBase
{
    public BindableProperty<string> Path = new BindableProperty<string>();
    public BindableProperty<string> Title = new BindableProperty<string>();
    public ObservableList<ParagraphsItem> Paragraphs = new ObservableList<ParagraphsItem>();
}

//图文展示界面
[CustomUIClass("ImageWordPanel", typeof(ImageWordPanel))]
public class ImageWordPanel : CommonUIBase
{
    IFileOperation fileOperation;
    Text titleText;
    GameObject paragraphItem;
    Transform content;
    Transform imagePanel;
    ImageWordViewModel imgWordViewModel;

    IImageOperation imageOperation;

    /// <summary>
    /// Every paragraph clone and image clone is recorded here so that ClearUp can destroy all of
    /// them.
    /// </summary>
    SimpleList<GameObject> objectList = new SimpleList<GameObject>();

    public ImageWordPanel()
    {

        // Bindings are made in the constructor, before InitView. Path must not be set before
        // InitView has resolved fileOperation and found the template objects, since SetPath uses
        // them.
        imgWordViewModel = ViewModelBinder.Add<ImageWordViewModel>();
        imgWordViewModel.Bind<string>("Title", SetTitle);
        imgWordViewModel.Bind<string>("Path", SetPath);
        imgWordViewModel.Paragraphs.OnAdd += AddParagraphItem;
        imgWordViewModel.Paragraphs.OnRemove += RemoveParagraphItem;
        imgWordViewModel.Paragraphs.OnUpdate += UpdateParagraph;
    }


    public override void InitView()
    {
        fileOperation = SimpleContext.Get<IFileOperation>();
        imageOperation = SimpleContext.Get<IImageOperation>();
        base.InitView();
        titleText = UIObject.transform.FindChildByName("TitleText").GetComponent<Text>();
        content = UIObject.transform.FindChildByName("Scroll View/Viewport/Content");
        // paragraphItem is a template kept under content; its clones are parented to content
        // beside it.
        paragraphItem = content.FindChildByName("paragraphItem").gameObject;

        RegistButtonClickEvent("Button_Close", (p) =>
        {
            HideSelf();
        });
    }

    public override void ShowView(Action _action = null)
    {
        base.ShowView(_action);
    }

    public override void HideView(Action _action = null)
    {
        _action += () =>
        {
            // Setting Path to empty on hide runs SetPath's else branch, which destroys all created
            // objects.
            imgWordViewModel.Path.Value = "";
        };
        base.HideView(_action);
    }

    private void SetPath(string oldValue, string newValue)
    {
        // A non-empty path clears the old objects, reads and parses the file, then pushes the
        // title and each paragraph. Each Add fires OnAdd, which runs AddParagraphItem.
        if (!string.IsNullOrEmpty(newValue))
        {
            ClearUp();

            string str = fileOperation.ReadFile(newValue);
            Debug.Log(newValue + str);
            ImageWord data = JsonUtility.FromJson<ImageWord>(str);

            imgWordViewModel.Title.Value = data.Title;

            // Created objects are removed by ClearUp above; this only empties the model list
            // before the new paragraphs are added.
            imgWordViewModel.Paragraphs.Clear();
            for (int i = 0; i < data.Paragraphs.Count; i++)
            {
                imgWordViewModel.Paragraphs.Add(data.Paragraphs[i]);
            }
        }
        else
        {
            ClearUp();
        }
    }

    private void SetTitle(string oldValue, string newValue)
    {
        titleText.text = string.IsNullOrEmpty(newValue) ? "" : newValue;
    }
    private void AddParagraphItem(ParagraphsItem _item)
    {
        // A null paragraph produces no object.
        if (_item == null) return;
        GameObject item = GameObject.Instantiate(paragraphItem) as GameObject;
        objectList.Add(item);
        item.transform.SetParent(content);
        item.transform.localScale = Vector3.one;

        // The title and content children are activated only when their text is non-empty.
        if (!string.IsNullOrEmpty(_item.Name))
        {
            Component comp = item.transform.FindChildByName("cntTitle");
            comp.GetComponent<Text>().text = _item.Name;
            comp.gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(_item.Content))
        {
            Component comp = item.transform.FindChildByName("cnt");
            comp.GetComponent<Text>().text = _item.Content;
            comp.gameObject.SetActive(true);
        }

        // Each image clones the "image" child found inside this paragraph clone's imagePanel.
        if (_item.Images.Count > 0)
        {
            Transform moveUnitPanel = item.transform.FindChildByName("imagePanel");
            moveUnitPanel.gameObject.SetActive(true);
            Transform moveUnitItem = moveUnitPanel.FindChildByName("image");
            for (int i = 0; i < _item.Images.Count; i++)
            {
                GameObject itemitem = GameObject.Instantiate(moveUnitItem.gameObject) as GameObject;
                objectList.Add(itemitem);
                itemitem.transform.SetParent(moveUnitPanel);
                itemitem.transform.localScale = Vector3.one;
                itemitem.SetActive(true);

                Image img = itemitem.GetComponent<Image>();
                // Thumb is appended directly to the streaming assets path, so Thumb values in the
                // JSON are relative to that folder and must include any leading separator.
                string path = PathUtil.GetStreamingAssetsPath() + _item.Images[i].Thumb;
                // Only the enumerator is created here; it starts below. When the sprite arrives it
                // is assigned and the image is resized to the sprite's native size.
                IEnumerator ie = imageOperation.LoadAsynSprite(path, null, (sprite) =>
                {
                    img.sprite = sprite;
                    img.SetNativeSize();
                });
                
                // Copied into a local so each click handler captures its own ImageInfo rather than
                // the shared loop variable i.
                ImageInfo imgInfo = _item.Images[i];
                itemitem.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Passing the ImageInfo makes ImagePreviewPage take its ImageInfo branch: it
                    // shows Name and loads the full Path, not Thumb.
                    ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", new MessageData<object, object>("ImagePreviewPage",imgInfo));
                });
                // The coroutine runs on the UIManager singleton's MonoBehaviour.
                MonoSingleton<UIManager>.Instance.StartCoroutine(ie);

                Debug.Log("异步加载图片：" + _item.Images[i]);
            }
        }

        // Canvas layout is forced before the finished paragraph is activated.
        Canvas.ForceUpdateCanvases();
        item.SetActive(true);
    }
    private void RemoveParagraphItem(ParagraphsItem _item)
    {
    }
    private void UpdateParagraph(ParagraphsItem _old, ParagraphsItem _new)
    {

    }

    public override void Dispose()
    {
        base.Dispose();
        ClearUp();

        // Removes the same handlers that the constructor registered.
        imgWordViewModel.UnBind<string>("Title", SetTitle);
        imgWordViewModel.UnBind<string>("Path", SetPath);
        imgWordViewModel.Paragraphs.OnAdd -= AddParagraphItem;
        imgWordViewModel.Paragraphs.OnRemove -= RemoveParagraphItem;
        imgWordViewModel.Paragraphs.OnUpdate -= UpdateParagraph;
    }

    private void ClearUp()
    {
        for (int i = 0; i < objectList.Count; i++)
        {
            GameObject.Destroy(objectList[i]);
        }
        objectList.Clear();
        // After the clones are destroyed, assets no longer referenced are released.
        Resources.UnloadUnusedAssets();
    }
}

[CustomUIClass("MessageBoxWinow", typeof(MessageBoxWinow))]
public class MessageBoxWinow : CommonUIBase
{
    /// <summary>
    /// Only the two-argument payload is stored here; the three-argument branches use a local of the
    /// same name.
    /// </summary>
    MessageData<string, Action> thisData;
    Action hideAction;
    string MessageTextValue;
    /// <summary>
    /// Runs after the confirm button's hide completes; hideAction runs on cancel.
    /// </summary>
    Action ConfirmButtonAction;
    Text MessageText;

    public MessageBoxWinow()
    {
        UIDisType.mUIViewType = SELBETO.UI.UIViewType.Popup;
        UIDisType.mUIViewMode = SELBETO.UI.UIViewMode.Normal;
        UIDisType.mUIPierceType = SELBETO.UI.UIPierceType.WithBg;
    }

    public override void InitView()
    {
        base.InitView();
        RegistButtonClickEvent("Button-确定", (p) =>
        {
            // The confirm action runs inside HideSelf's callback, so it runs after the hide.
            HideSelf(() =>
            {
                Debug.Log("隐藏界面" + GetType());
                if (ConfirmButtonAction != null)
                {
                    ConfirmButtonAction();
                }
            });
        });
        RegistButtonClickEvent("Button-取消", (p) =>
        {
            // On cancel, hideAction is called right after the hide is requested, not in its
            // callback.
            HideSelf();
            if (hideAction != null) hideAction();
        });
        Transform tx = Util.FindChildTrans(UIObject, "WarnnigText");
        MessageText = tx.GetComponent<Text>();
    }

    public override void Dispose()
    {
        base.Dispose();
        ConfirmButtonAction = null;
        hideAction = null;
        thisData = null;
    }

    public override void ShowView(Action _action = null)
    {
        // ShowView does not call base. It only activates the object, and a non-null callback
        // replaces any confirm action set earlier by UpdateView.
        if (UIObject != null)
            UIObject.SetActive(true);
        if (_action != null) ConfirmButtonAction = _action;
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);
        Debug.Log(UIData.GetType());
        // Accepted payloads are matched by exact type: string; (text, confirm); (text, confirm if
        // Arg2 is an Action, cancel); and (text, confirm, cancel). Arg1 is turned into text with
        // ToString.
        if (UIData.GetType() == typeof(string))
        {
            MessageTextValue = UIData.ToString();
        }
        else if (UIData.GetType() == typeof(MessageData<string, Action>))
        {
            thisData = UIData as MessageData<string, Action>;
            MessageTextValue = thisData.Arg1;
            ConfirmButtonAction = thisData.Arg2;
        }
        else if (UIData.GetType() == typeof(MessageData<object, object, Action>))
        {
            MessageData<object, object, Action> thisData = UIData as MessageData<object, object, Action>;
            MessageTextValue = thisData.Arg1.ToString();
            ConfirmButtonAction = thisData.Arg2 as Action;
            hideAction = thisData.Arg3;
        }
        else if (UIData.GetType() == typeof(MessageData<object,Action, Action>))
        {
            MessageData<object, Action, Action> thisData = UIData as MessageData<object, Action, Action>;
            Debug.Log(UIData.GetType());
            MessageTextValue = thisData.Arg1.ToString();
            ConfirmButtonAction = thisData.Arg2;
            hideAction = thisData.Arg3;
        }

        // MessageTextValue persists between calls, so an unmatched payload shows the previous
        // text. A null or empty value shows fixed fallback text instead.
        if (string.IsNullOrEmpty(MessageTextValue))
        {
            MessageText.text = "不知道什么消息!!!!!!!!";
            return;
        }
        MessageText.text = MessageTextValue;
    }
}
