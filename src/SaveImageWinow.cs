/*
 * A popup that saves a snapshot texture under a name the user chooses. UpdateView must run before
 * the confirm button is used. It takes the sprite's texture and an ImageManagerController from a
 * MessageData, and fills in a time-based name. Confirm passes the name and texture to that
 * controller, and its completion callback hides the window.
 */
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 保存快照的窗口
/// </summary>
[CustomUIClass("SaveImageWinow", typeof(SaveImageWinow))]
public class SaveImageWinow : CommonUIBase
{

    Texture2D texture;
    string fileName;

    InputField nameInputField;

    public SaveImageWinow()
    {
        UIDisType.mUIViewType = UIViewType.Popup;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.WithBg;
    }
    string path;
    ImageManagerController imageMgrController;
    public override void InitView()
    {
        base.InitView();

        // At init, an "Images" folder is created under the writable path.
        path = PathUtil.GetWritePath() + "Images";
        FileUtil.CreateFolder(path);

        nameInputField = Util.FindChildTrans(UIObject, "InputField").GetComponent<InputField>();


        RegistButtonClickEvent("Button-确定", p =>
        {
            var _name = nameInputField.text;
            // If the user clears the name, a fresh time-based ID is used instead.
            if (string.IsNullOrEmpty(_name))
            {
                _name = Util.CreateIDByTime();
            }
            imageMgrController.SaveImage(_name, texture, () => { HideSelf(null); });

        });
        RegistButtonClickEvent("Button-取消", p => { HideSelf(null); });
    }

    public override void HideView(System.Action _action = null)
    {
        base.HideView(_action);

        nameInputField.text = "";
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(null);
        
        // This expects a MessageData<object,object> whose Arg1 is a Sprite and whose Arg2 is an
        // ImageManagerController.
        var data = _uiData as MessageData<object,object>;
        Debug.Log(data.Arg1);
        texture = (data.Arg1 as Sprite).texture;

        imageMgrController = data.Arg2 as ImageManagerController;

        nameInputField.text = Util.CreateIDByTime();
    }
}
