/*
 * Shows the progress of unpacking an archive through the shared IZIP service and hands the
 * unpacked folder to AnatomyManager. The load button starts decompression once; Update then polls
 * the current file name each frame, adds a text row whenever it changes, and loads the temporary
 * folder as soon as the service reports it.
 */
using SELBETO;
using SELBETO.Anatomy;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CustomUIClass("ReadZipAssetWindow", typeof(ReadZipAssetWindow))]
public class ReadZipAssetWindow : ModelZipUIViewBase
{
    /// <summary>
    /// Pool of cloned progress rows; HideView only hides them and Dispose destroys them.
    /// </summary>
    List<GameObject> textList = new List<GameObject>();

    private Transform parent;
    private Text text;
    private Text filePathText;
    /// <summary>
    /// Number of rows used in the current run; HideView resets it to 0.
    /// </summary>
    private int index = 0;
    private string tempUnzipPath;
    /// <summary>
    /// Blocks a second decompression until the load callback runs or the window is hidden.
    /// </summary>
    private bool isLoading = false;
    private string lastText;
    private Text curText;

    public override void InitView()
    {
        base.InitView();

        filePathText = Util.FindChildTrans(UIObject, "Image/filePathText").GetComponent<Text>();
        parent = Util.FindChildTrans(UIObject, "Image/Scroll View/Viewport/Content");
        text = Util.FindChildTrans(UIObject, "Image/Scroll View/Viewport/Content/Text").GetComponent<Text>();
        text.gameObject.SetActive(false);

        RegistButtonClickEvent("Button_load",p=> {
            if (!isLoading)
            {
                isLoading = true;
                SimpleContext.Get<IZIP>().Decompression();

            }
        });
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);

        // The data passed in must be a string; it becomes the shown file path.
        filePathText.text = (string)_uiData;
    }

    public override void HideView(Action _action = null)
    {
        base.HideView(_action);

        tempUnzipPath = null;
        filePathText.text = null;
        for (int i = 0; i < textList.Count; i++)
        {
            textList[i].SetActive(false);
        }
        index = 0;
        isLoading = false;

    }
    public override void Dispose()
    {
        base.Dispose();
        for (int i = 0; i < textList.Count; i++)
        {
            UnityEngine.Object.Destroy(textList[i]);
        }
        textList.Clear();
    }

    public override void Update()
    {

        string mText = SimpleContext.Get<IZIP>().GetCurZipFileName;
        CreatText(mText);
        tempUnzipPath = SimpleContext.Get<IZIP>().LoadZipTempPath;
        if (tempUnzipPath != null)
        {
            Debug.LogFormat("解压加载路径：{0}", tempUnzipPath);

            // Clearing LoadZipTempPath afterwards makes each unpacked folder load once. The
            // callback hides the window and re-enables the load button.
            MonoSingleton<AnatomyManager>.Instance.Load(tempUnzipPath, () =>
            {
                isLoading = false;
                MonoSingleton<UIManager>.Instance.HideUI("ReadZipAssetWindow");
            });
            SimpleContext.Get<IZIP>().LoadZipTempPath = null;
        }
    }



    /// <summary>
    /// 创建Text 解压进度
    /// </summary>
    /// <param name="mText"></param>
    private void CreatText(string mText)
    {

        // A new row starts only when the file name changes to a non-null value; on other frames
        // the current row's percent is refreshed.
        if (mText != lastText)
        {
            lastText = mText;
            if (mText != null)
            {
                Debug.Log("解析文件：" + mText);
                //动态创建Text
                if (index < textList.Count - 1)
                {
                    curText = textList[index].GetComponent<Text>();
                    textList[index].SetActive(true);
                }
                else
                {
                    GameObject item = GameObject.Instantiate(text.gameObject);
                    item.SetActive(true);
                    item.transform.SetParent(parent);
                    item.transform.localScale = Vector3.one;
                    curText = item.GetComponent<Text>();
                    textList.Add(item);
                }
                index += 1;
            }
        }
        if (curText != null)
        {
            curText.text = mText + GetProcess();
        }


    }

    private string GetProcess()
    {

        // Formats the decompression percent as "...N%".
        return "..." + SimpleContext.Get<IZIP>().GetDecompProcess.ToString() + "%";
    }

}
