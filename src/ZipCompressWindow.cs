/*
 * Dialog for the zip file name and output folder. UpdateView receives the zip file name, shows it
 * in a read-only field and previews the full output path. That path uses the saved "ZipSavePath"
 * folder, or the folder of IZIP.ZipPath when none is stored. Button_open picks a folder and
 * updates the preview. Button_ok stores that folder in PlayerPrefs as "ZipSavePath", which
 * ViewZipModelWindow reads when saving. The onEndEdit handler makes a typed name end in ".zip" and
 * writes the resulting path into IZIP.ZipPath.
 */
using System;
using System.IO;
using System.Text;
using SELBETO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

[CustomUIClass("ZipCompressWindow", typeof(ZipCompressWindow))]
public class ZipCompressWindow : ModelZipUIViewBase
{
    private InputField zipInputName;
    private Text curPath;
    /// <summary>
    /// Folder chosen with Button_open. It is kept between opens and is only stored in PlayerPrefs
    /// on OK.
    /// </summary>
    private string path;

    public override void InitView()
    {
        base.InitView();
        zipInputName = Util.FindChildTrans(UIObject, "InputField").GetComponent<InputField>();
        // The name field starts read-only, and ShowView makes it read-only again on each open.
        zipInputName.interactable = false;
        curPath = Util.FindChildTrans(UIObject, "Text_filePath").GetComponent<Text>();

        RegistButtonEvent("Button_open", EventTriggerType.OnClick, delegate (object parentItem)
        {
            path = DialogUtil.OpenDirDlg();

            if (!string.IsNullOrEmpty(path))
            {
                // Only the preview text changes here. ZipPath is left as it is.
                curPath.text = System.IO.Path.Combine(path, zipInputName.text);
            }
        });

        RegistButtonEvent("Button_ok", EventTriggerType.OnClick, delegate (object parentItem)
        {
            //设置路径
            if (!string.IsNullOrEmpty(path))
            {
                // An empty path, as from a cancelled folder choice, keeps any folder saved
                // earlier.
                PlayerPrefs.SetString("ZipSavePath", path);
            }

            //关闭窗口
            MonoSingleton<UIManager>.Instance.HideUI("ZipCompressWindow");
        });

        RegistButtonEvent("Button_back", EventTriggerType.OnClick, delegate (object parentItem)
        {
            MonoSingleton<UIManager>.Instance.HideUI("ZipCompressWindow");
        });

        zipInputName.onEndEdit.AddListener(delegate (string p)
        {
            p = p.Trim();
            if (p != null && p != "")
            {
                // Worked cases: "heart.zip" stays "heart.zip" and "heart.rar" is cleared. "heart"
                // becomes "heart.zip", and "a.b.zip" becomes "a.b.zip.zip". "heart.ZIP" is cleared
                // because the check is case-sensitive.
                var files = p.Split('.');
                if (files.Length == 2)
                {
                    if (files[1] != "zip")
                    {
                        zipInputName.text = null;
                    }
                    else
                    {
                        zipInputName.text = files[0] + ".zip";
                    }
                }
                else
                {
                    zipInputName.text = zipInputName.text + ".zip";
                }

                curPath.text = Path.Combine(GetSavePath(), zipInputName.text);
                Debug.Log("设置后的路径 ：" + curPath.text);
                // Editing the name is the only step in this dialog that changes ZipPath directly.
                SimpleContext.Get<IZIP>().ZipPath = curPath.text;
            }
        });
    }

    public override void ShowView(Action _action = null)
    {
        base.ShowView(_action);
        zipInputName.interactable = false;
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);

        // _uiData is cast to string, so it must be the file name string or null.
        zipInputName.text = (string)_uiData;
        Debug.Log(zipInputName.text);
        if (!string.IsNullOrEmpty(GetSavePath()) && !string.IsNullOrEmpty(zipInputName.text))
        {
            curPath.text = Path.Combine(GetSavePath(), zipInputName.text);
        }
        else
        {
            curPath.text = null;
        }

        Debug.Log("当前的路径 ：" + curPath.text);
    }

    private string GetSavePath()
    {
        string path = PlayerPrefs.GetString("ZipSavePath");
        // PlayerPrefs.GetString returns "" for a missing key, so the folder of ZipPath is used
        // until a folder has been saved.
        if (path == "")
        {
            path = Path.GetDirectoryName(SimpleContext.Get<IZIP>().ZipPath);
        }
        return path;
    }
}
