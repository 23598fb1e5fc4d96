using System.IO;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 缩略图截取窗口：截取当前模型画面，保存为模型文件夹下 model/preview.png 与 model/small_preview.png
/// </summary>
[CustomUIClass("ModelToolEditorCapture", typeof(ModelToolEditorCapture))]
public class ModelToolEditorCapture : AnatomyModelToolUIBase
{
    /// <summary>
    /// The model list shows preview.png; the info panel's link icons show small_preview.png.
    /// </summary>
    private const string PREVIEW_FOLDER = "model";
    private const string PREVIEW = "preview.png";
    private const string SMALL_PREVIEW = "small_preview.png";
    private const float SMALL_SCALE = 0.25f;

    private AnatomyViewModel anatomyViewModel;
    private Text tipText;

    public ModelToolEditorCapture()
    {
        anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
    }

    public override void InitView()
    {
        base.InitView();
        tipText = UIObject.transform.FindChildByName<Text>("Text_tip");

        RegistButtonClickEvent("Button_截图", p => { Capture(); });
        RegistButtonClickEvent("Button_关闭", p => { Close(); });
    }

    /// <summary>
    /// The shot is taken without the UI, so only the model is in the picture.
    /// </summary>
    private void Capture()
    {
        if (string.IsNullOrEmpty(anatomyViewModel.LoadModelPath))
        {
            SetTip("请先载入模型");
            return;
        }
        MonoSingleton<ImageManager>.Instance.Capture(false, o =>
        {
            Sprite _sprite = o as Sprite;
            if (_sprite == null)
            {
                SetTip("截图失败");
                return;
            }
            string _folder = Path.Combine(anatomyViewModel.LoadModelPath, PREVIEW_FOLDER).Replace("\\", "/");
            FileUtil.CreateFolder(_folder);
            Texture2D _texture = _sprite.texture;
            FileUtil.WriteBytes(_folder + "/" + PREVIEW, _texture.EncodeToPNG());
            FileUtil.WriteBytes(_folder + "/" + SMALL_PREVIEW, ImageUtil.ScaleTexture(_texture, SMALL_SCALE).EncodeToPNG());
            Debug.Log("缩略图已保存：" + _folder + "/" + PREVIEW);
            SetTip("缩略图已保存");
            Close();
        });
    }

    /// <summary>
    /// Hides this window and shows again the views the top bar froze.
    /// </summary>
    private void Close()
    {
        HideSelf();
        MonoSingleton<UIManager>.Instance.ReShowFreezeUIViews();
    }

    private void SetTip(string _tip)
    {
        if (tipText != null)
        {
            tipText.text = _tip;
        }
    }
}
