/*
 * Collects matching model folders for the Windows (StandaloneWindows64), Android and iOS builds
 * into three row lists and checks that rows at the same index name the same folder. It then packs
 * each platform into its own archive through the shared IZIP service. Picking a folder for any
 * platform derives the other two paths by swapping the platform folder name, and each derived
 * folder that exists on disk gets a row. Saving first copies the data files and preview image of
 * each PC row into the Android and iOS rows at the same index, then compresses PC, and Update
 * starts the next platform after each success, tracked by platformCount.
 */
using DG.Tweening;
using Ionic.Zip;
using SELBETO;
using SELBETO.Anatomy;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[CustomUIClass("PlarformZipWindow", typeof(PlarformZipWindow))]
public class PlarformZipWindow : ModelZipUIViewBase
{
    /// <summary>
    /// The three platform names are both keys that pick which list a call works on and the
    /// folder-name text that SetModelPath swaps inside paths. A path must contain one of them
    /// exactly, with matching case, to be recognised.
    /// </summary>
    private const string StandaloneWindows64 = "StandaloneWindows64";
    private const string iOS = "iOS";
    private const string Android = "Android";
    //路径列表
    private List<GameObject> PcModelPathList = new List<GameObject>();
    /// <summary>
    /// Row objects for each platform, in the order they were added, and each row's GameObject name
    /// is its full folder path. Rows at the same index across the three lists are treated as the
    /// same model by the mismatch check, removal, main-row mirroring and copy steps.
    /// </summary>
    private List<GameObject> AndroidModelPathList = new List<GameObject>();
    private List<GameObject> IOSModelPathList = new List<GameObject>();
    /// <summary>
    /// Slots for rows created as main: index 0 PC, 1 Android, 2 iOS.
    /// </summary>
    private GameObject[] lastMainItemArray = new GameObject[3];
    /// <summary>
    /// SetModelPathState sets this to false on any mismatch. ListModelIsSame sets it back to true
    /// before each check, and HideView resets it too.
    /// </summary>
    private bool isSave = true;
    /// <summary>
    /// Status line that Update rewrites with the current file and compression percent.
    /// </summary>
    private Text Text_info;
    private Transform pc_content;
    private Transform android_content;
    private Transform ios_content;
    /// <summary>
    /// Last chosen or derived folder per platform. SetModelPath overwrites the other two whenever
    /// one is set, and a null value means no row will be made for that platform.
    /// </summary>
    private string pc_modelPath;
    private string android_modelPath;
    private string ios_modelPath;

    /// <summary>
    /// Row template found under the PC list; it is hidden and only cloned, never kept in a list.
    /// </summary>
    private GameObject itemObj;

    /// <summary>
    /// Path of the current PC main row. ZipFile appends "_pc.zip", "_android.zip" or "_ios.zip" to
    /// it, so all three archive names come from the PC main folder.
    /// </summary>
    private string zipRootPath;

    /// <summary>
    /// Number of the next platform to compress: 1 PC, 2 Android, 3 iOS. StartZipAndSave sets it to
    /// 1, each ZipFile call adds one, and Update reads it after each success to pick the next
    /// archive; a value above 3 ends the chain.
    /// </summary>
    private int platformCount = 1;

    public override void InitView()
    {
        base.InitView();

        Text_info = Util.FindChildTrans(UIObject, "Text_info").GetComponent<Text>();
        pc_content = Util.FindChildTrans(UIObject, "Scroll View_list_pc/Viewport/Content");
        android_content = Util.FindChildTrans(UIObject, "Scroll View_list_android/Viewport/Content");
        ios_content = Util.FindChildTrans(UIObject, "Scroll View_list_ios/Viewport/Content");
        // The template sits inside the PC content, so it is hidden here to keep it from showing as
        // a row.
        itemObj = Util.FindChildTrans(pc_content.gameObject, "Image_name").gameObject;
        itemObj.SetActive(false);
        ClearAll();
        // Each select button opens a folder picker for one platform; SelectButtonModelPath then
        // fills all three lists from the chosen path.
        RegistButtonClickEvent("Button_select_pc", p =>
        {
            SelectButtonModelPath(StandaloneWindows64);

        });
        RegistButtonClickEvent("Button_select_android", p =>
        {
            SelectButtonModelPath(Android);

        });
        RegistButtonClickEvent("Button_select_ios", p =>
        {
            SelectButtonModelPath(iOS);

        });

        RegistButtonEvent("Button_save", EventTriggerType.OnClick, (parentItem) =>
        {
            // Saving needs at least one PC row and no mismatch flagged by the last check.
            if (isSave && PcModelPathList.Count>0)
            {
                // Builds a warning that names each platform with no rows, for example
                // "Android,iOS" when both lists are empty, followed by a question whether to go on
                // with the PC package.
                string aos_content = null;
                if (AndroidModelPathList.Count == 0)
                {
                    aos_content = Android;
                }
                if (IOSModelPathList.Count == 0)
                {
                    if (aos_content != null)
                    {
                        aos_content += ",iOS";
                    }
                    else
                    {
                        aos_content = iOS;
                    }
                }
                // The service is initialised before any prompt. When a warning is shown, zipping
                // starts only from the message box callback.
                SimpleContext.Get<IZIP>().Init();
                if (aos_content != null)
                {
                    aos_content += "文件夹下内容未找到，是否继续发布PC包？";
                    ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", new MessageData<object, object, Action>("MessageBoxWinow", aos_content, () =>
                    {
                        StartZipAndSave();
                    }));
                }
                else
                {
                    StartZipAndSave();
                }

            }
            else
            {
                // Reached when a row mismatch is flagged or there are no PC rows; nothing is
                // copied or compressed.
                Debug.Log("压缩识别，不符合要求！");
            }
        });

        RegistButtonEvent("Button_setPath", EventTriggerType.OnClick, (parentItem) =>
        {
            // Passes only the file name of the current archive path to the compression settings
            // window.
            string path = Path.GetFileName(SimpleContext.Get<IZIP>().ZipPath);
            ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", new MessageData<object, object>("ZipCompressWindow", path));

        });

        RegistButtonEvent("Button_close", EventTriggerType.OnClick, (parentItem) =>
        {

            MonoSingleton<UIManager>.Instance.HideUI("PlarformZipWindow");

        });
    }

    private void StartZipAndSave()
    {

        // Order matters: the Android and iOS folders receive the PC data files before any archive
        // is written, and PC is compressed first so Update can chain Android and iOS after it.
        platformCount = 1;
        CopyDataByPCModel();
        ZipFile(PcModelPathList, StandaloneWindows64);

    }

    private  void  ZipFile(List<GameObject> _itemList, string typePath)
    {
        // The archive path is chosen by platform from zipRootPath; for example,
        // D:/m/StandaloneWindows64/heart gives D:/m/StandaloneWindows64/heart_android.zip for
        // Android.
        SimpleContext.Get<IZIP>().Clear();
        if (typePath == StandaloneWindows64)
        {
            SimpleContext.Get<IZIP>().ZipPath = zipRootPath + "_pc.zip";
        }
        else if (typePath == Android)
        {
            SimpleContext.Get<IZIP>().ZipPath = zipRootPath + "_android.zip";
        }
        else if (typePath == iOS)
        {
            SimpleContext.Get<IZIP>().ZipPath = zipRootPath + "_ios.zip";
        }
        Debug.Log("--------save--------:" + SimpleContext.Get<IZIP>().ZipPath);
        string zipRootName = null;
        List<ZipFileInfo> _zipFileInfoList = new List<ZipFileInfo>(4);
        for (int i = 0; i < _itemList.Count; i++)
        {
            GameObject item = _itemList[i];
            //控制主模型
            Toggle toggle = item.GetComponentsInChildren<Toggle>()[0];
            // The row whose toggle is on is the main model: its folder is passed to GetZipList as
            // the root name and it is left out of the extra file list. Every other row is added
            // with its full path twice and its last folder segment. If no toggle is on, the root
            // name stays null.
            if (toggle.isOn)
            {
                zipRootName = item.name;
                Debug.Log("主模型 ：" + item.name);
                continue;
            }
            string path = item.name;
            ZipFileInfo _zipFileInfo = new ZipFileInfo(path, path, Path.GetFileName(path));
            _zipFileInfoList.Add(_zipFileInfo);
        }
       
        SimpleContext.Get<IZIP>().GetZipList(zipRootName, _zipFileInfoList);
        //控制路径,设计成PlayPerfs
        string resultPath = PlayerPrefs.GetString("ZipSavePath");
        // When a folder is stored under the ZipSavePath preference, the archive's file name is
        // combined with it for the existence check and log. Otherwise the service's path is
        // checked as is.
        string path2 = SimpleContext.Get<IZIP>().ZipPath;
        if (!string.IsNullOrEmpty(resultPath))
        {
            path2 = Path.Combine(resultPath, Path.GetFileName(path2));
        }
        Debug.Log("压缩路径：" + path2);
        // Only the PC archive asks before an existing file is replaced, and its compression then
        // starts from the dialog callback. Android and iOS archives start at once.
        if (typePath == StandaloneWindows64 && File.Exists(path2))
        {
            ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", new MessageData<object, object, Action>("AskDeletWindow", path2, () =>
            {
                SimpleContext.Get<IZIP>().CompressMulti();

            }));

        }
        else
        {
            SimpleContext.Get<IZIP>().CompressMulti();
        }

       
        // The counter advances as soon as the archive is requested, even while the PC overwrite
        // question is still open, so Update sees 2 once the PC archive succeeds.
        platformCount += 1;

    }
    /// <summary>
    /// 选择模型路径
    /// </summary>
    private void SelectButtonModelPath(string typePath)
    {
        // An empty or null result, meaning no folder was picked, leaves all lists unchanged.
        string path = SimpleContext.Get<IZIP>().SelectZipFolder();
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        // Stores the picked path for its platform and derives the other two from it, so all three
        // path fields then point at the same model folder name.
        switch (typePath)
        {
            case StandaloneWindows64:
                pc_modelPath = path;
                SetModelPath(path, StandaloneWindows64);
                break;
            case iOS:
                ios_modelPath = path;
                SetModelPath(path, iOS);
                break;
            case Android:
                android_modelPath = path;
                SetModelPath(path, Android);
                break;
        }

        //PC
        if (PcModelPathList.Count == 0)
        {
            // Rows for every platform depend on a valid PC path. If that path is null or lacks the
            // StandaloneWindows64 folder, the method returns before any row is added, even for the
            // Android or iOS list. The first row in an empty list becomes that list's main model.
            if (IsNormFolder(pc_modelPath) != null)
            {
                return;
            }
            CreatItemFileUI(pc_modelPath, pc_content, StandaloneWindows64, true);
        }
        else
        {
            if (IsNormFolder(pc_modelPath) != null)
                return;

            // A folder whose last segment already names a PC row is not added again.
            if (!isExistsModelPath(pc_modelPath, PcModelPathList, StandaloneWindows64))
            {
                //未存在则添加
                CreatItemFileUI(pc_modelPath, pc_content, StandaloneWindows64, false);
            }
        }

        //Android
        if (AndroidModelPathList.Count == 0)
        {
            // Rows are made only for folders that exist on disk. CreatItemFileUI returns null for
            // a missing or null path, so a platform folder that does not exist simply gets no row.
            CreatItemFileUI(android_modelPath, android_content, Android, true);
        }
        else
        {
            if (!isExistsModelPath(android_modelPath, AndroidModelPathList, Android))
            {
                CreatItemFileUI(android_modelPath, android_content, Android, false);
            }

        }

        //IOS
        if (IOSModelPathList.Count == 0)
        {
            CreatItemFileUI(ios_modelPath, ios_content, iOS, true);
        }
        else
        {
            if (!isExistsModelPath(ios_modelPath, IOSModelPathList, iOS))
            {
                CreatItemFileUI(ios_modelPath, ios_content, iOS, false);
            }

        }


        // Re-marks mismatched rows and recomputes isSave now that the lists changed.
        ListModelIsSame();
    }

    /// <summary>
    /// Matches on the last path segment by equality. A null path returns false, and CreatItemFileUI
    /// then rejects it.
    /// </summary>
    private bool isExistsModelPath(string path, List<GameObject> _list, string typePath)
    {
        if (path == null)
        {
            return false;
        }
        string _path = Path.GetFileName(path);
        for (int i = 0; i < _list.Count; i++)
        {
            if (_path == Path.GetFileName(_list[i].name))
            {
                return true;
            }
        }
        return false;
    }

    public override void HideView(Action _action = null)
    {
        base.HideView(_action);
        // Rows are destroyed and the save flag and platform counter reset, so the next ShowView
        // starts from empty lists.
        ClearAll();
        isSave = true;
        platformCount = 1;
    }

    public override void ShowView(Action _action = null)
    {
        base.ShowView(_action);
        // Starts from the model path held by AnatomyViewModel. If it sits under a
        // StandaloneWindows64 folder, each of the three derived folders gets a main row when it
        // exists. A path outside that folder shows the error message box from IsNormFolder
        // instead.
        pc_modelPath = ViewModelBinder.Get<AnatomyViewModel>().LoadModelPath;
        if (!string.IsNullOrEmpty(pc_modelPath) && IsNormFolder(pc_modelPath) == null)
        {
            SetModelPath(pc_modelPath, StandaloneWindows64);
            CreatItemFileUI(pc_modelPath, pc_content, StandaloneWindows64, true);
            CreatItemFileUI(android_modelPath, android_content, Android, true);
            CreatItemFileUI(ios_modelPath, ios_content, iOS, true);
            ListModelIsSame();
        }


    }


    public override void Update()
    {
        // Polled each frame: a value between 0 and 100 shows the current file and percent, and 100
        // means the current archive finished.
        float process = SimpleContext.Get<IZIP>().GetSaveProcess;
        if (process != 0 && process < 100)
        {
            string assetName = SimpleContext.Get<IZIP>().GetCurZipFileName;
            Text_info.text = assetName + " 压缩中..." + process.ToString() + "%";
        }
        else if (process == 100)
        {
            Debug.Log("--压缩完成--");
            Text_info.text = "压缩完成" + process.ToString() + "%";
            if (SimpleContext.Get<IZIP>().CompressMultiSuccess)
            {
                //压缩成功后，才会打开文件夹
                Application.OpenURL(Path.GetDirectoryName(SimpleContext.Get<IZIP>().ZipPath));
                // Resetting the success flag keeps this branch from running again on a later frame
                // that still reads 100, so the folder is opened and the next archive started once
                // per success.
                SimpleContext.Get<IZIP>().CompressMultiSuccess = false;
                // Each archive starts only after the previous one succeeded. If the Android list
                // is empty, the count is advanced and the iOS archive starts directly.
                if (platformCount <= 3)
                {
                    // Trace: after PC the count is 2, so Android is zipped and the count becomes
                    // 3. After Android, iOS is zipped and the count becomes 4, which ends the
                    // chain. With no Android rows the count is bumped to 3 first, so iOS also
                    // leaves it at 4.
                    if (platformCount == 2)
                    {
                        if (AndroidModelPathList.Count > 0)
                        {
                           ZipFile(AndroidModelPathList, Android);
                        }
                        else if (IOSModelPathList.Count > 0)
                        {
                            platformCount += 1;
                            ZipFile(IOSModelPathList, iOS);
                        }
                       
                    }
                    else if (platformCount == 3)
                    {
                        if (IOSModelPathList.Count > 0)
                        {
                            ZipFile(IOSModelPathList, iOS);
                        }
                       
                    }

                }
            }
        }


    }

    private GameObject CreatItemFileUI(string path, Transform parent, string typePath, bool isMain = false)
    {
        // A null or missing folder gets no row, and the method returns null.
        if (IsExitFold(path) != null)
            return null;
        GameObject item = GameObject.Instantiate(itemObj);
        item.transform.SetParent(parent);
        item.transform.localScale = Vector3.one;

        //主模型toggle regist
        Toggle toggle = Util.FindChildTrans(item, "Toggle").GetComponent<Toggle>();
        // When the list content has a ToggleGroup, turning one row on turns the others off, so
        // each list keeps one main model.
        toggle.group = parent.GetComponent<ToggleGroup>();
        toggle.isOn = isMain;
        GameObject removeItem = Util.FindChildTrans(item, "Button_remove").gameObject;
        item.SetActive(true);
        // The name holds the full folder path, and every later lookup, comparison, copy and
        // archive step reads the path back from it.
        item.name = path;
        Util.FindChildTrans(item, "Image/Text").GetComponent<Text>().text = path;
        //设置主模型和子模型显示
        Text text1 = Util.FindChildTrans(item, "Toggle/Label").GetComponent<Text>();
        //默认状态不显示状态列
        Util.FindChildTrans(item, "Toggle_state").gameObject.SetActive(false);

        // The PC main row also sets zipRootPath, which names all three archives.
        if (isMain)
        {
            text1.text = "主模型";
            if (typePath == StandaloneWindows64)
            {
                zipRootPath = path;
            }
        }
        else
        {
            text1.text = "子模型";
        }
        RegistButtonClickEvent(removeItem, p =>
        {
            ClearItem(item, typePath);
        });
        //子模型状态为ON时，设置主模型
        toggle.onValueChanged.AddListener(p =>
        {
            // When a row becomes main, the rows at the same index in the other two lists are
            // switched on too. Setting a Toggle to the value it already has raises no event, so
            // the mirroring ends once all three are on.
            Text text2 = Util.FindChildTrans(toggle.gameObject, "Label").GetComponent<Text>();
            if (p)
            {
                ///设置主模型
                text2.text = "主模型";
                if (typePath == StandaloneWindows64)
                {
                    zipRootPath = path;
                }
                SetToggle(item, typePath);
            }
            else
            {
                text2.text = "子模型";
            }
        });

        switch (typePath)
        {
            case StandaloneWindows64:
                PcModelPathList.Add(item);
                if (isMain)
                {
                    lastMainItemArray[0] = item;
                }
                break;
            case iOS:
                IOSModelPathList.Add(item);
                if (isMain)
                {
                    lastMainItemArray[2] = item;
                }
                break;
            case Android:
                AndroidModelPathList.Add(item);
                if (isMain)
                {
                    lastMainItemArray[1] = item;
                }
                break;
        }


        return item;
    }

    private void ClearItem(GameObject _item, string typePath)
    {
        // Removal also deletes the rows at the same index in the other two lists, but only where
        // their last folder segment matches this row's. The index is read before removal so it
        // still points at the partner rows. Example: removing PC row 1 named
        // .../StandaloneWindows64/lung also removes Android row 1 named .../Android/lung, while an
        // iOS row 1 named .../iOS/heart stays.
        string fileName = Path.GetFileName(_item.name);
        int index = 0;
        switch (typePath)
        {
            case StandaloneWindows64:
                index = PcModelPathList.IndexOf(_item);
                PcModelPathList.Remove(_item);
                UnityEngine.Object.Destroy(_item);
                if (AndroidModelPathList.Count > index)
                {
                    if (fileName == Path.GetFileName(AndroidModelPathList[index].name))
                    {
                        UnityEngine.Object.Destroy(AndroidModelPathList[index]);
                        AndroidModelPathList.RemoveAt(index);
                    }
                }
                if (IOSModelPathList.Count > index)
                {
                    if (fileName == Path.GetFileName(IOSModelPathList[index].name))
                    {
                        UnityEngine.Object.Destroy(IOSModelPathList[index]);
                        IOSModelPathList.RemoveAt(index);
                    }
                }

                break;
            case iOS:
                index = IOSModelPathList.IndexOf(_item);
                IOSModelPathList.Remove(_item);
                UnityEngine.Object.Destroy(_item);
                if (AndroidModelPathList.Count > index)
                {
                    if (fileName == Path.GetFileName(AndroidModelPathList[index].name))
                    {
                        UnityEngine.Object.Destroy(AndroidModelPathList[index]);
                        AndroidModelPathList.RemoveAt(index);
                    }
                }
                if (PcModelPathList.Count > index)
                {
                    if (fileName == Path.GetFileName(PcModelPathList[index].name))
                    {
                        UnityEngine.Object.Destroy(PcModelPathList[index]);
                        PcModelPathList.RemoveAt(index);
                    }
                }

                break;
            case Android:
                index = AndroidModelPathList.IndexOf(_item);
                AndroidModelPathList.Remove(_item);
                UnityEngine.Object.Destroy(_item);
                if (IOSModelPathList.Count > index)
                {
                    if (fileName == Path.GetFileName(IOSModelPathList[index].name))
                    {
                        UnityEngine.Object.Destroy(IOSModelPathList[index]);
                        IOSModelPathList.RemoveAt(index);
                    }
                }
                if (PcModelPathList.Count > index)
                {
                    if (fileName == Path.GetFileName(PcModelPathList[index].name))
                    {
                        UnityEngine.Object.Destroy(PcModelPathList[index]);
                        PcModelPathList.RemoveAt(index);
                    }
                }

                break;
        }
        // Rechecks mismatches, since removal shifts later rows to new indexes.
        ListModelIsSame();
    }

    private void SetToggle(GameObject _item, string typePath)
    {
        // Finds the row's index in its own list and switches on the rows at that index in the
        // other two lists.
        int index = 0;
        switch (typePath)
        {
            case StandaloneWindows64:
                index = PcModelPathList.IndexOf(_item);
                SetToggle(index, AndroidModelPathList);
                SetToggle(index, IOSModelPathList);
                break;
            case iOS:
                index = IOSModelPathList.IndexOf(_item);
                SetToggle(index, AndroidModelPathList);
                SetToggle(index, PcModelPathList);



                break;
            case Android:
                index = AndroidModelPathList.IndexOf(_item);
                SetToggle(index, IOSModelPathList);
                SetToggle(index, PcModelPathList);
                break;
        }
    }

    private void SetToggle(int index, List<GameObject> list)
    {
        // Lists shorter than the index are left alone.
        if (list.Count > index)
            Util.FindChildTrans(list[index], "Toggle").GetComponent<Toggle>().isOn = true;
    }

    private void ClearAll()
    {
        // Destroys every row object, then empties all three lists; the template is in none of them
        // and is kept.
        for (int i = 0; i < PcModelPathList.Count; i++)
        {
            UnityEngine.Object.Destroy(PcModelPathList[i]);
        }
        for (int i = 0; i < AndroidModelPathList.Count; i++)
        {
            UnityEngine.Object.Destroy(AndroidModelPathList[i]);
        }
        for (int i = 0; i < IOSModelPathList.Count; i++)
        {
            UnityEngine.Object.Destroy(IOSModelPathList[i]);
        }
        PcModelPathList.Clear();
        AndroidModelPathList.Clear();
        IOSModelPathList.Clear();


    }
    /// <summary>
    /// 判断是否是StandaloneWindows64文件夹,返回错误信息
    /// </summary>
    private string IsNormFolder(string path)
    {
        // Returns null when the path is acceptable, otherwise an error text: a fixed message for
        // null, or the path itself after logging and showing a message box when it lacks
        // StandaloneWindows64. Callers treat any non-null result as a rejection.
        string errorString = null;
        if (path == null)
        {
            return "不能为空！";
        }
        if (!path.Contains(StandaloneWindows64))
        {
            errorString = path;
            Debug.LogErrorFormat("{0}不是标准文件下的模型，应从{1}下加载", path, StandaloneWindows64);
            string _message = path + "为路径错误，请选择StandaloneWindows64文件夹下的模型文件";
            ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", new MessageData<object, object>("MessageBoxWinow", _message));
        }
        return errorString;
    }
    /// <summary>
    /// 判断文件夹是否存在，返回不存在的文件夹路径
    /// </summary>
    private string IsExitFold(string _path)
    {
        // Returns null only when the directory exists. A null path gives a fixed message and a
        // missing folder gives its own path, which callers treat as no row to create.
        string errorString = null;
        if (_path == null)
        {
            return "不能为空！";
        }

        if (!Directory.Exists(_path))
        {
            errorString = _path;
            Debug.LogWarningFormat("{0}不存在", errorString);

        }
        return errorString;
    }

    private void SetModelPath(string path, string typePath)
    {
        // Derives sibling folders by replacing every occurrence of the platform name, for example
        // D:/m/StandaloneWindows64/heart gives D:/m/Android/heart and D:/m/iOS/heart. A path
        // without the name sets the other two to null, and the field for the given platform is not
        // changed here.
        switch (typePath)
        {
            case StandaloneWindows64:
                if (path.Contains(StandaloneWindows64))
                {
                    android_modelPath = path.Replace(StandaloneWindows64, Android);
                    ios_modelPath = path.Replace(StandaloneWindows64, iOS);
                }
                else
                {
                    android_modelPath = null;
                    ios_modelPath = null;
                }
                break;
            case iOS:
                if (path.Contains(iOS))
                {
                    pc_modelPath = path.Replace(iOS, StandaloneWindows64);
                    android_modelPath = path.Replace(iOS, Android);
                }
                else
                {
                    pc_modelPath = null;
                    android_modelPath = null;
                }
                break;
            case Android:
                if (path.Contains(Android))
                {
                    pc_modelPath = path.Replace(Android, StandaloneWindows64);
                    ios_modelPath = path.Replace(Android, iOS);
                }
                else
                {
                    pc_modelPath = null;
                    ios_modelPath = null;
                }
                break;
        }
        Debug.LogFormat("PC路径：{0} \n Android路径：{1} \n ios路径：{2}", pc_modelPath, android_modelPath, ios_modelPath);
    }

    private string GetTypePathByModelPath(string path)
    {
        // Checks PC, then iOS, then Android; a path containing none of them is returned as is.
        if (path.Contains(StandaloneWindows64))
        {
            return StandaloneWindows64;
        }
        else if (path.Contains(iOS))
        {
            return iOS;
        }
        else if (path.Contains(Android))
        {
            return Android;
        }
        return path;
    }


    private bool ListModelIsSame()
    {
        // isSave starts true and any flagged row clears it. Rows past the end of the PC list are
        // flagged first as extras, then each Android and iOS row that has a PC row at the same
        // index must share its last folder segment. Example: PC heart, lung and iOS heart, brain,
        // kidney flag brain, which differs from lung, and kidney as an extra. Shorter Android or
        // iOS lists are not flagged.
        isSave = true;
        SetModelPathState(AndroidModelPathList);
        SetModelPathState(IOSModelPathList);
        for (int i = 0; i < PcModelPathList.Count; i++)
        {

            string PCModelName = Path.GetFileName(PcModelPathList[i].name);
            if (i < AndroidModelPathList.Count)
            {
                SetModelPathState(AndroidModelPathList[i], PCModelName);
            }

            if (i < IOSModelPathList.Count)
            {
                SetModelPathState(IOSModelPathList[i], PCModelName);
            }
        }

        // The result is always false and the callers ignore it; isSave carries the outcome.
        return false;
    }

    private void SetModelPathState(GameObject item, string PCModelName = null)
    {

        // A null name marks the row as an extra with no PC partner: its state marker is shown and
        // saving is blocked.
        GameObject stateObj = Util.FindChildTrans(item, "Toggle_state").gameObject;
        if (PCModelName == null)
        {
            stateObj.SetActive(true);
            isSave = false;
            return;
        }
        // The folder names must be equal.
        if (PCModelName == Path.GetFileName(item.name))
        {
            stateObj.SetActive(false);
        }
        else
        {
            stateObj.SetActive(true);
            isSave = false;
        }
    }

    private void SetModelPathState(List<GameObject> _list)
    {
        // Only rows at indexes at or above the PC row count have no partner.
        for (int i = PcModelPathList.Count; i < _list.Count; i++)
        {
            Debug.Log("多余部分：" + _list[i]);
            SetModelPathState(_list[i], null);
        }
    }

    private void CopyDataByPCModel()
    {
        // For each PC row, copies into the Android and iOS rows at the same index the top-level
        // files whose names contain ".dat" in that case and contain neither "manifest" nor
        // "config" in any case, overwriting existing files. Subfolders are not searched.
        for (int i = 0; i < PcModelPathList.Count; i++)
        {
            string fileName = PcModelPathList[i].name;
            DirectoryInfo Root = new DirectoryInfo(fileName);
            FileInfo[] files = Root.GetFiles();

            for (int j = 0; j < files.Length; j++)
            {
                string file = files[j].Name;
                if (file.Contains(".dat") && !file.ToLower().Contains("manifest") && !file.ToLower().Contains("config"))
                {
                    Debug.Log("所copy的文件：" + file);
                    if (AndroidModelPathList.Count > i)
                    {
                        string toFile = Path.Combine(AndroidModelPathList[i].name, file);
                        File.Copy(files[j].FullName, toFile, true);
                    }
                    if (IOSModelPathList.Count > i)
                    {
                        string toFile = Path.Combine(IOSModelPathList[i].name, file);
                        File.Copy(files[j].FullName, toFile, true);
                    }
                }

            }
           
            //缩略图
            string previewPath = fileName+"/model/preview.png";
            // The preview under model is copied only if present, and the target model folder is
            // created first because File.Copy does not create directories.
            if (File.Exists(previewPath))
            {
                Debug.Log("所copy的 --缩略图--文件：" + previewPath);
                if (AndroidModelPathList.Count > i)
                {
                    if (!Directory.Exists(AndroidModelPathList[i].name+"/model"))
                    {
                        Directory.CreateDirectory(AndroidModelPathList[i].name + "/model");
                    }
                    string toAdroidFile = Path.Combine(AndroidModelPathList[i].name, "model/preview.png");
                    File.Copy(previewPath, toAdroidFile, true);
                }
                if (IOSModelPathList.Count > i)
                {
                    if (!Directory.Exists(IOSModelPathList[i].name + "/model"))
                    {
                        Directory.CreateDirectory(IOSModelPathList[i].name + "/model");
                    }
                    string toIOSFile = Path.Combine(IOSModelPathList[i].name, "model/preview.png");
                    File.Copy(previewPath, toIOSFile, true);
                }
            }
        }
    }
}
