/*
 * Shows the details of the currently selected model and offers actions on it. InitView finds the
 * controls by child name under UIObject. It wires the toggle captions, button clicks and the
 * ShowObjectManager reset and show-all callbacks, then starts with the info area folded.
 * UpdateView takes either an IShowObjectView or an ISignLabel. An object view enables the action
 * toggles and syncs them with the object's state. A sign label disables the toggles and only fills
 * in the info. Both paths call SetInfo, which loads text and media paths by ID and enables each
 * media button only when its source exists.
 */
using System.Collections.Generic;
using DG.Tweening;
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选中物体的信息界面
/// </summary>
[CustomUIClass("SelectedObjectWindow", typeof(SelectedObjectWindow))]
public class SelectedObjectWindow : ObjectShowerUIBase
{
    //InfoBg宽度
    private const float InfoBgWidth = 528f;
    //Inofbg高度
    private const float InfoBgHeight = 256.6f;
    //Bg宽度
    private const float BgWidth = 540f;
    //BgMinHeight是折叠时foldInfoPanel的高度，BgMaxHeight是展开时openInfoPanel高度    
    private const float BgMinHeight = 170f;
    /// <summary>
    /// OpenInfoPanel gives the whole window BgWidth by this height. FoldInfoPanel pairs BgWidth
    /// with BgMinHeight and gives the info area zero height.
    /// </summary>
    private const float BgMaxHeight = 404f;




    /// <summary>
    /// Toggle_Visible being on means the object is hidden: UpdateView sets it to the inverse of the
    /// object's State.
    /// </summary>
    private Toggle Toggle_Visible;
    private Toggle Toggle_Transparent;
    private Toggle Toggle_SelectOther;
    private Toggle Toggle_HideOther;
    private Toggle Toggle_Info;
    private Toggle Toggle_SignLabel;

    /// <summary>
    /// SetInfo enables or disables these buttons for each shown object, and each click handler
    /// checks interactable before acting.
    /// </summary>
    private Button btn_audio;
    private Button btn_video;
    private Button btn_img;

    private Transform InfoBg;
    /// <summary>
    /// Mirrors the last value of Toggle_Info, written after the panel has been resized.
    /// </summary>
    private bool infoState = false;

    /// <summary>
    /// Set by UpdateView. SetVisible takes from it the ID of the object to hide or show.
    /// </summary>
    private IShowObjectView currentObjectView;

    //互动物体信息
    private string audioPath;
    /// <summary>
    /// SetInfo fills audioPath, videoPath and imgPath from the model's detail record, and the media
    /// button handlers read them.
    /// </summary>
    private string videoPath;
    private List<string> imgPath;

    //阅读物体信息
    private Text NameText;
    private Text EnNameText;
    private Text ContentText;

    public InteractObjectData EyeData;
    public Dictionary<string, InteractObjectInfo> dicData = new Dictionary<string, InteractObjectInfo>();



    /// <summary>
    /// Sets the display settings on UIDisType: normal view type and mode, with no pierce type.
    /// </summary>
    public SelectedObjectWindow()
    {
        UIDisType.mUIViewType = UIViewType.Normal;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.None;
    }

    /// <summary>
    /// Every control is looked up by child name under UIObject, so these names must match the
    /// window's hierarchy.
    /// </summary>
    public override void InitView()
    {
        base.InitView();
        
        //二级弹窗
        EnNameText = Util.FindChildTrans(UIObject, "NameEnText").GetComponent<Text>();
        NameText = Util.FindChildTrans(UIObject, "NameText").GetComponent<Text>();
        ContentText = Util.FindChildTrans(UIObject, "ContentText").GetComponent<Text>();
        Toggle_Visible = Util.FindChildTrans(UIObject, "Toggle_隐藏").GetComponent<Toggle>();
        Toggle_Transparent = Util.FindChildTrans(UIObject, "Toggle_透明").GetComponent<Toggle>();
        Toggle_SelectOther = Util.FindChildTrans(UIObject, "Toggle_选择其他").GetComponent<Toggle>();
        Toggle_HideOther = Util.FindChildTrans(UIObject, "Toggle_隐藏其他").GetComponent<Toggle>();
        Toggle_Info = Util.FindChildTrans(UIObject, "Toggle_信息").GetComponent<Toggle>();
        Toggle_SignLabel = Util.FindChildTrans(UIObject, "Toggle_标注").GetComponent<Toggle>();
        btn_audio = Util.FindChildTrans(UIObject, "Button_语音").GetComponent<Button>();
        btn_video = Util.FindChildTrans(UIObject, "Button_视频").GetComponent<Button>();
        btn_img = Util.FindChildTrans(UIObject, "Button_图片").GetComponent<Button>();
        InfoBg = Util.FindChildTrans(UIObject, "InfoBg");

        // This listener only swaps the caption. The actual hiding happens in the click handler
        // registered for the same toggle further down.
        Toggle_Visible.onValueChanged.AddListener((o) =>
        {
            if (!o)
            {
                Toggle_Visible.GetComponentInChildren<Text>().text = "隐 藏";

            }
            else
            {
                Toggle_Visible.GetComponentInChildren<Text>().text = "显 示";
            }
        });

        Toggle_Transparent.onValueChanged.AddListener((o) =>
        {
            if (!o)
            {
                Toggle_Transparent.GetComponentInChildren<Text>().text = "透 明";
            }
            else
            {
                Toggle_Transparent.GetComponentInChildren<Text>().text = "恢 复";
            }
        });


        // Starts the three action toggles off before any object is shown.
        Toggle_Visible.isOn = false;
        Toggle_Transparent.isOn = false;
        Toggle_SelectOther.isOn = false;

        NameText = Util.FindChildTrans(UIObject, "NameText").GetComponent<Text>();

        // Plays the sound only when a path is set. SetInfo already disables the button when the
        // path is empty.
        RegistButtonClickEvent("Button_语音", (p) =>
        {
            if (!btn_audio.interactable) { return; }

            if (!string.IsNullOrEmpty(audioPath))
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(audioPath, null);
            }


        });
        RegistButtonClickEvent("Button_视频", (p) =>
        {
            if (!btn_video.interactable) { return; }
            // Asks the UI system to show VideoPlayerWindow, with videoPath as its data.
            ManagerCenter.Dispatch(0, "UI_SHOW", new MessageData<object, object>("VideoPlayerWindow", videoPath));
        });
        RegistButtonClickEvent("Button_图片", (p) =>
        {
            if (!btn_img.interactable) { return; }
            // Only a single image opens the preview. With two or more images the click does
            // nothing.
            if (imgPath.Count == 1)
            {
                ManagerCenter.Dispatch(0, "UI_SHOW", new MessageData<object, object>("ImagePreviewPage", imgPath[0]));
            }
        });

        // SetVisible reads Toggle_Visible.isOn to choose between hiding and showing the current
        // object.
        RegistButtonClickEvent("Toggle_隐藏", (p) =>
        {
            if (!Toggle_Visible.interactable) { return; }

            SetVisible();
        });

        RegistButtonClickEvent("Toggle_透明", (p) =>
        {
            if (!Toggle_Transparent.interactable) { return; }
            SetTranspanretState();
        });

        // Reverses the selection in ShowObjectManager, then clears all three action toggles so
        // they start from off for the new selection.
        RegistButtonClickEvent("Toggle_选择其他", (p) =>
        {
            if (!Toggle_SelectOther.interactable) { return; }
            ShowObjectManager.Instance.SelectReverse();
            Toggle_Visible.isOn = false;
            Toggle_Transparent.isOn = false;
            Toggle_SelectOther.isOn = false;

        });

        RegistButtonClickEvent("Toggle_隐藏其他", (p) =>
        {
            ShowObjectManager.Instance.HideOther();
        });

        //开关事件
        Toggle_Info.onValueChanged.AddListener((o) =>
        {
            // Resizes the panel first and records the new state afterwards.
            if (o)
            {
                OpenInfoPanel();
            }
            else
            {
                FoldInfoPanel();
            }

            infoState = o;
        });


        RegistButtonClickEvent("Toggle_标注", (p) =>
        {
            if (!Toggle_SignLabel.interactable) { return; }

            // Shows or hides the sign labels according to the toggle's current isOn. The
            // assignment that follows keeps the toggle at that same value.
            if (!Toggle_SignLabel.isOn)
            {
                ShowObjectManager.Instance.HideSignLabel();
                Toggle_SignLabel.isOn = false;
            }
            else
            {
                ShowObjectManager.Instance.ShowSignLabel();
                Toggle_SignLabel.isOn = true;
            }
        });

        // Starts folded, so the window opens at BgMinHeight with a zero-height info area.
        FoldInfoPanel();//一开始收缩


        // ResetAction and ShowAllAction both return the three action toggles to off.
        ShowObjectManager.Instance.ResetAction += () =>
        {
            Toggle_Visible.isOn = false;
            Toggle_Transparent.isOn = false;
            Toggle_SelectOther.isOn = false;
        };

        ShowObjectManager.Instance.ShowAllAction += () =>
        {
            Toggle_Visible.isOn = false;
            Toggle_Transparent.isOn = false;
            Toggle_SelectOther.isOn = false;
        };     
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);
        // The as-cast yields null for any other type. Data that is neither an object view nor a
        // sign label leaves the controls and the info unchanged.
        currentObjectView = _uiData as IShowObjectView;
        if (currentObjectView != null)
        {
            Toggle_Visible.interactable = true;
            Toggle_Transparent.interactable = true;
            Toggle_SelectOther.interactable = true;
            Toggle_SignLabel.interactable = true;
            Toggle_HideOther.interactable = true;

            // The toggle is on when the object is hidden, so it takes the inverse of State.
            Toggle_Visible.isOn = !currentObjectView.State;
            Toggle_Transparent.isOn = currentObjectView.TransparentState;
            Toggle_SelectOther.isOn = false;
            SetInfo(currentObjectView.ID);
            Toggle_SignLabel.isOn = currentObjectView.SignLabelState;
        }
        else if (_uiData as ISignLabel != null)
        {
            // A sign label only gets info. All five toggles are disabled because there is no
            // object view to act on.
            Toggle_Visible.interactable = false;
            Toggle_Transparent.interactable = false;
            Toggle_SelectOther.interactable = false;
            Toggle_SignLabel.interactable = false;
            Toggle_HideOther.interactable = false;
            string modelID = (_uiData as ISignLabel).ID;
            SetInfo(modelID);
        }
    }

    /// <summary>
    /// 折叠信息面板
    /// </summary>
    private void FoldInfoPanel()
    {
        (InfoBg as RectTransform).sizeDelta = new Vector3(InfoBgWidth, 0);
        (UIObject.transform as RectTransform).sizeDelta = new Vector3(BgWidth, BgMinHeight);
    }

    /// <summary>
    /// 展开信息面板
    /// </summary>
    private void OpenInfoPanel()
    {
        (InfoBg as RectTransform).sizeDelta = new Vector3(InfoBgWidth, InfoBgHeight);
        (UIObject.transform as RectTransform).sizeDelta = new Vector3(BgWidth, BgMaxHeight);
    }

    /// <summary>
    /// 将信息传给info面板
    /// </summary>
    private void SetInfo(string _infoID)
    {
        // An empty ID writes a message only into ContentText. The name fields and media buttons
        // keep the values of the previously shown object.
        if (string.IsNullOrEmpty(_infoID))
        {
            Debug.LogWarning("信息ID为空");
            ContentText.text = "信息ID为空！";
            return;
        }
        var modelInfo = ShowObjectManager.Instance.GetModelDetailInfoData(_infoID);
        // With no detail record, the name comes from the model data and the content gets a
        // placeholder. All three media buttons are disabled, so the old videoPath and imgPath
        // cannot be used.
        if (modelInfo == null)
        {
            EnNameText.text = string.Empty;
            var modelData = ShowObjectManager.Instance.GetModeData(_infoID);
            NameText.text = modelData.Name;
            ContentText.text = "信息为空！";
            audioPath = string.Empty;
            btn_audio.interactable = false;
            btn_video.interactable = false;
            btn_img.interactable = false;
            return;
        }
        string enName = modelInfo.EnName;
        string name = modelInfo.Name;
        string info = modelInfo.Info;
        audioPath = modelInfo.EnAudio;
        videoPath = modelInfo.Video;
        imgPath = modelInfo.Images;
        // Each media button is enabled only when its source is present. For example, an Images
        // list with Count 0 disables the image button.
        btn_audio.interactable = !string.IsNullOrEmpty(audioPath);
        btn_video.interactable = !string.IsNullOrEmpty(videoPath);
        btn_img.interactable = imgPath.Count > 0;

        // Falls back to the ID when the display name is empty, so the title is never blank.
        if (string.IsNullOrEmpty(name) || name == null)
        {
            NameText.text = _infoID;
        }
        else
        {
            NameText.text = name;
        }
        if (string.IsNullOrEmpty(enName) || enName == null)
        {
            EnNameText.text = string.Empty;
        }
        else
        {
            EnNameText.text = enName;
        }


        // Empty info shows a placeholder instead of blank text.
        if (string.IsNullOrEmpty(info))
        {
            ContentText.text = "信息为空！";
            return;
        }

        ContentText.text = info;
    }

    /// <summary>
    /// 设置模型隐藏
    /// </summary>
    private void SetVisible()
    {
        // Turns transparency off before hiding or showing and clears Toggle_Transparent afterward,
        // so the visibility and transparency toggles never both stay on.
        ShowObjectManager.Instance.SetNoTransparent();

        // On means hide. Only the current object's own ID is passed, not the IDs of its children.
        if (Toggle_Visible.isOn)
        {
            ShowObjectManager.Instance.HideObjects(new string[] { currentObjectView.ID });
        }
        else
        {
            ShowObjectManager.Instance.ShowObjects(new string[] { currentObjectView.ID });
        }

        Toggle_Transparent.isOn = false;
    }

    /// <summary>
    /// 设置模型透明
    /// </summary>
    private void SetTranspanretState()
    {
        // After switching transparency, the selected objects are shown again and Toggle_Visible is
        // cleared, because the object is no longer hidden.
        if (!Toggle_Transparent.isOn)
        {
            ShowObjectManager.Instance.SetNoTransparent();
        }
        else
        {
            ShowObjectManager.Instance.SetTransparent();
        }
        ShowObjectManager.Instance.ShowSelectObjects();
        Toggle_Visible.isOn = false;
    }
}
