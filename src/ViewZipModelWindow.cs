/*
 * Collects model folders and packs them into zip archives through the IZIP service. ShowView adds
 * the loaded model folder as the main row and each subfolder of its "child" folder as a sub-model
 * row. Button_select adds more folders. Turning a row's toggle on makes it the main model and
 * points IZIP.ZipPath at "<folder>.zip". Save hands the main folder and the other rows to
 * IZIP.GetZipList, then starts CompressMulti, first asking through AskDeletWindow when the target
 * zip already exists. Update polls IZIP's progress every frame, and HideView destroys the rows and
 * clears IZIP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// 合并模型界面
/// </summary>
[CustomUIClass("ViewZipModelWindow", typeof(ViewZipModelWindow))]
public class ViewZipModelWindow : ModelZipUIViewBase
{
    /// <summary>
    /// Template row. It is cloned once per folder and hidden so it never shows as a row itself.
    /// </summary>
    private GameObject itemFileObj;
    private Transform parentItem;
    private Text warningText;
    /// <summary>
    /// lastTitleText and lastButtonClear belong to the row that is currently main. They are used to
    /// demote that row when another toggle turns on.
    /// </summary>
    private Text lastTitleText;
    private GameObject lastButtonClear;
    /// <summary>
    /// Save compresses only while this is false.
    /// </summary>
    private bool isFileOk = false;

    /// <summary>
    /// Rows in the order they were added. Each row's GameObject name is its full folder path, which
    /// Save and isExistsPath read.
    /// </summary>
    List<GameObject> itemFileUIObjList = new List<GameObject>();

    public override void InitView()
    {
        base.InitView();
        itemFileObj = Util.FindChildTrans(UIObject, "Scroll View_list/Viewport/Content/Image_name").gameObject;
        if (itemFileObj != null)
            itemFileObj.SetActive(false);
        parentItem = Util.FindChildTrans(UIObject, "Scroll View_list/Viewport/Content");
        warningText = Util.FindChildTrans(UIObject, "Text (1)").GetComponent<Text>();
        RegistButtonEvent("Button_select", EventTriggerType.OnClick, delegate (object p)
        {
            string path = SimpleContext.Get<IZIP>().SelectZipFolder();

            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            else
            {
                // A folder picked while the list is empty becomes the main row. Later picks are
                // added as sub-models.
                if (itemFileUIObjList.Count > 0)
                {
                    CreatItemFileUI(path);
                }
                else
                {
                    CreatItemFileUI(path, true);
                }
            }
        });

        RegistButtonEvent("Button_set", EventTriggerType.OnClick, delegate (object p)
        {
            //打开编辑窗口
            string fileName = Path.GetFileName(SimpleContext.Get<IZIP>().ZipPath);
            // Only the zip's file name is sent: a ZipPath of "D:/m/heart.zip" gives "heart.zip" as
            // the message data for the ZipCompressWindow show request.
            ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", new MessageData<object, object>("ZipCompressWindow", fileName));
        });

        RegistButtonEvent("Button_save", EventTriggerType.OnClick, delegate (object parentItem)
        {
            if(!isFileOk)
            {
                // IZIP is cleared before GetZipList receives the rows as they are now.
                SimpleContext.Get<IZIP>().Clear();
                Debug.Log("--------save--------");
                string mainZipName = null;
                List<ZipFileInfo> zipFileInfos = new List<ZipFileInfo>(4);
                for (int i = 0; i < itemFileUIObjList.Count; i++)
                {
                    var itemObj = itemFileUIObjList[i];
                    // The first Toggle under the row decides whether the row is main or a
                    // sub-model.
                    var toggleInstance = itemObj.GetComponentsInChildren<Toggle>()[0];
                    if (toggleInstance.isOn)
                    {
                        //主模型
                        mainZipName = itemObj.name;
                        Debug.Log("主模型 ：" + itemObj.name);
                    }
                    else
                    {
                        //次要模型
                        ZipFileInfo zipInfo = new ZipFileInfo(itemObj.name, itemObj.name, Path.GetFileName(itemObj.name));
                        zipFileInfos.Add(zipInfo);
                    }
                }

                SimpleContext.Get<IZIP>().GetZipList(mainZipName, zipFileInfos);

                //检查路径是否已存在
                string path = PlayerPrefs.GetString("ZipSavePath");
                string targetPath = SimpleContext.Get<IZIP>().ZipPath;
                if (!string.IsNullOrEmpty(path))
                {
                    targetPath = Path.Combine(path, Path.GetFileNameWithoutExtension(targetPath) + ".zip");
                }
                Debug.Log("压缩路径：" + targetPath);


                // If the file exists, compression waits for the AskDeletWindow callback. Otherwise
                // it starts at once.
                if (File.Exists(targetPath))
                {
                    //删除原压缩文件?
                    ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", new MessageData<object, object, Action>("AskDeletWindow", targetPath,
                        delegate()
                    {
                        //进行压缩
                        SimpleContext.Get<IZIP>().CompressMulti();
                    }));
                }
                else
                {
                    //进行压缩
                    SimpleContext.Get<IZIP>().CompressMulti();
                }
            }
            else
            {
                Debug.Log("压缩失败!");
            }
        });

        RegistButtonEvent("Button_close", EventTriggerType.OnClick, delegate (object p)
        {
            MonoSingleton<UIManager>.Instance.HideUI("ViewZipModelWindow", null);
        });
    }

    private void CreatItemFileUI(string path, bool isMain = false)
    {
        // A folder is skipped when an existing row has the same folder name: sub-models are
        // zipped under "<main>/child/<folder name>", so equal names would collide.
        if (!isExistsPath(path))
        {
            var itemFile = GameObject.Instantiate(itemFileObj);
            // SetParent keeps world transforms by default, so the local scale is reset to one
            // afterwards.
            itemFile.transform.SetParent(parentItem);
            itemFile.transform.localScale = Vector3.one;
            itemFile.SetActive(true);
            itemFile.name = path;
            itemFileUIObjList.Add(itemFile);

            var pathText = Util.FindChildTrans(itemFile, "Image/Text").GetComponent<Text>();
            pathText.text = path;

            var toggle = Util.FindChildTrans(itemFile, "Toggle").GetComponent<Toggle>();
            var titleText = Util.FindChildTrans(itemFile, "Toggle/Label").GetComponent<Text>();
            var buttonClear = Util.FindChildTrans(itemFile, "Button_remove").GetComponent<Button>();
            toggle.isOn = isMain;
            if (isMain)
            {
                buttonClear.gameObject.SetActive(false);
                this.lastButtonClear = buttonClear.gameObject;
                titleText.text = "主模型";
                lastTitleText = titleText;
                // A main folder "D:/m/heart" gives the ZipPath "D:/m/heart.zip".
                SimpleContext.Get<IZIP>().ZipPath = path + ".zip";
            }
            else
            {
                buttonClear.gameObject.SetActive(true);
                titleText.text = "子模型";
            }

            // Removing a row takes it out of the list, so Save and isExistsPath no longer see it.
            // The main row's remove button is hidden, so the main row cannot be removed this way.
            buttonClear.onClick.AddListener(delegate ()
            {
                itemFileUIObjList.Remove(itemFile);
                GameObject.Destroy(itemFile);
            });

            //文件夹名字用于当主模型更改ZipPath使用
            toggle.name = pathText.text;
            toggle.onValueChanged.AddListener(delegate (bool p)
            {
                Debug.Log(pathText.text);
                // The label and button are looked up from the toggle when the event fires, not
                // captured when the row is created.
                var itemTitleText = Util.FindChildTrans(toggle.gameObject, "Label").GetComponent<Text>();
                var itemButtonClear = Util.FindChildTrans(toggle.gameObject.transform.parent.gameObject, "Button_remove").GetComponent<Button>();
                if (p)
                {
                    itemTitleText.text = "主模型";
                    if(lastTitleText != null)
                    {
                        lastTitleText.text = "子模型";
                    }
                    lastTitleText = itemTitleText;
                    itemButtonClear.gameObject.SetActive(false);
                    // The previous main row becomes removable again. lastButtonClear is set by the
                    // first main row, which exists before any toggle can change.
                    lastButtonClear.SetActive(true);
                    lastButtonClear = itemButtonClear.gameObject;
                    //设置压缩文件的路径名
                    SimpleContext.Get<IZIP>().ZipPath = toggle.name + ".zip";
                }
                else
                {
                    // Turning a toggle off only relabels this row. No new main is chosen, and
                    // ZipPath keeps its last value.
                    itemTitleText.text = "子模型";
                    itemButtonClear.gameObject.SetActive(true);
                }
            });
        }
        else
        {
            Debug.Log("====已存在:" + path);
        }
    }


    public override void Update()
    {
        // A value of 0 is treated as idle, a value between 0 and 100 as in progress, and 100 as
        // finished.
        float present = SimpleContext.Get<IZIP>().GetSaveProcess;

        if (present != 0 && present < 100)
        {
            string cur = SimpleContext.Get<IZIP>().GetCurZipFileName;
            warningText.text = cur + " " + "压缩中..." + present.ToString() + "%";
        }
        else if (present == 100)
        {
            Debug.Log("--压缩完成--");
            warningText.text = "压缩完成" + present.ToString() + "%";

            // The flag is reset after the folder opens, so it opens once instead of every frame
            // while progress reads 100.
            if(SimpleContext.Get<IZIP>().CompressMultiSuccess)
            {
                //成功后自动打开文件夹
                Application.OpenURL(Path.GetDirectoryName(SimpleContext.Get<IZIP>().ZipPath));
                SimpleContext.Get<IZIP>().CompressMultiSuccess = false;
            }
        }
    }

    public override void ShowView(Action _action = null)
    {
        base.ShowView(_action);

        // IZIP is reset on every open. It is paired with the Clear in HideView.
        SimpleContext.Get<IZIP>().Init();
        var viewModel = ViewModelBinder.Get<AnatomyViewModel>();
        var path = viewModel.LoadModelPath;
        if (!string.IsNullOrEmpty(path))
        {
            CreatItemFileUI(path, true);
            // Only the direct subfolders of "<model>/child" become sub-model rows. A subfolder
            // with the same name as the main folder is skipped by isExistsPath.
            string childPath = path + "/child";
            if (Directory.Exists(childPath))
            {
                var newF = new DirectoryInfo(childPath);
                DirectoryInfo[] newFiles = newF.GetDirectories();
                for (int c = 0; c < newFiles.Length; c++)
                {
                    CreatItemFileUI(newFiles[c].FullName);
                }
            }
            else
            {
                Debug.LogError("不存在: " + path + "/child");
            }
        }
    }

    public override void HideView(Action _action = null)
    {
        base.HideView(_action);
        // The rows are destroyed so the next ShowView starts with an empty list and its first row
        // becomes main again.
        for (int i = 0; i < itemFileUIObjList.Count; i++)
        {
            GameObject.Destroy(itemFileUIObjList[i]);
        }
        itemFileUIObjList.Clear();

        SimpleContext.Get<IZIP>().Clear();
    }

    /// <summary>
    /// Only the last path segment is compared, so "D:/a/heart" and "E:/b/heart" count as the same
    /// folder.
    /// </summary>
    private bool isExistsPath(string path)
    {
        bool isExists = false;
        for (int i = 0; i < itemFileUIObjList.Count; i++)
        {
            if (Path.GetFileName(itemFileUIObjList[i].name) == Path.GetFileName(path))
            {
                isExists = true;
                break;
            }
        }

        return isExists;
    }
}
