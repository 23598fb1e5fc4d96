/*
 * Login step: the user enters an author ID on LoginPanel, and the scene downloads that author's
 * license file from RootPath, decrypts it, and checks the author ID and the usage time. On success
 * the ID is saved to PlayerPrefs and AnatomyExamineScene is loaded; on failure the reason is shown
 * on the panel. For as long as the scene object exists it also listens for LoadModelCompleted and
 * enables or disables the right-hand UI buttons according to the loaded model's type.
 */
using SELBETO;
using SELBETO.Anatomy;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[CustomSceneClass("ExamineLoginScene", typeof(ExamineLoginScene))]
public class ExamineLoginScene : PSceneBase
{
    #region
    LoginPanel loginPanel;
    protected string[] assetBundles;
    protected AnatomyViewModel anatomyViewModel;
    public ExamineLoginScene()
    {
        assetBundles = new string[]
        {
            "bundles/ui/common",
            "bundles/ui/anatomy/windows",
            "bundles/ui/anatomy/SpecialUI"
        };
        anatomyViewModel = ViewModelBinder.Add<AnatomyViewModel>();
        // Hooked in the constructor and unhooked in Dispose, not in UnloadScene, so it keeps
        // reacting while later scenes load models.
        anatomyViewModel.LoadModelCompleted += ModelInfoUI;
        anatomyViewModel.RootPath = "http://models.example/vr/models/";
    }
    public override void InitScene()
    {
        base.InitScene();
    }

    public override IEnumerator OpenScene()
    {
        QualitySettings.SetQualityLevel(5,true);
        ActiveProgressBar(true);
        yield return LoadBundles(assetBundles);
        ActiveProgressBar(false);
        ManagerCenter.Dispatch(SELBETO.AreaCode.UI, "UI_SHOW", "AnatomyTopBar");
        loginPanel = new LoginPanel();
        loginPanel.ButtonAction = EnterModelList;
    }

    private void EnterModelList()
    {
        // An empty ID starts no check and shows no error.
        if (!string.IsNullOrEmpty(anatomyViewModel.AuthorID))
        {
            // Check is a coroutine that runs on the CoroutineManager singleton; its callback
            // receives null on success or a message to display.
            MonoSingleton<CoroutineManager>.Instance.StartCoroutine(Check(error => {
                if (error==null)
                {
                    ManagerCenter.Dispatch(SELBETO.AreaCode.SCENE, "SCENE_LOAD", "AnatomyExamineScene");
                }
                else
                {
                    loginPanel.SetError(error);
                }
            }));
        }
    }
    public override void UnloadScene()
    {
        loginPanel.Dispose();
        loginPanel = null;
    }

    public override void Dispose()
    {
        base.Dispose();
        anatomyViewModel.LoadModelCompleted -= ModelInfoUI;
    }

    IEnumerator Check(System.Action<string> action)
    {
        EncrypInfo encrypInfoData=Resources.Load<SELBETO.EncrypInfo>("key");
        string password = encrypInfoData.Password;
        // The license is read from RootPath/AuthorID/license.
        string path = Path.Combine(anatomyViewModel.RootPath, anatomyViewModel.AuthorID) + "/license";
        Debug.Log("地址："+path);
        WWW _www = new WWW(path);
        yield return _www;
        if (_www.error == null)
        {
            byte[] bytes = _www.bytes;
            // The downloaded bytes are decrypted with the password, decoded as UTF-8 and then
            // decrypted again as text before splitting.
            bytes = EncryptUtil.DecryptByte(bytes, encrypInfoData.Password);

            // The decrypted text must hold at least five comma-separated fields; only the second
            // (time) and the fifth (author ID) are checked here.
            string[] results = EncryptUtil.Decrypt(System.Text.Encoding.UTF8.GetString(bytes), password).Split(',');
            string deviceID = results[0];
            string time = results[1];
            int logNumber = int.Parse(results[2]);
            bool fromStart = bool.Parse(results[3]);
            string authorId = results[4];
            Debug.Log(authorId);
            System.DateTime datenow = System.DateTime.Now;
            // A license whose author field differs from the entered ID is rejected before the time
            // is checked.
            if (!string.Equals(authorId, anatomyViewModel.AuthorID))
            {
                if (action != null) 
                    action("账号授权不匹配！请联系编辑！");
                yield break;
            }
            // CompareUseTime decides, from the current time and the license's time field, whether
            // use is still allowed.
            if (Lisence.CompareUseTime(datenow, time))
            {
                // The ID is saved only after both checks pass.
                PlayerPrefs.SetString("SELBETO.AuthorID",anatomyViewModel.AuthorID);
                if (action!=null)
                {
                    action(null);
                }
            }
            else
            {
                if (action != null)
                {
                    action("播放器超出使用时效，请联系编辑！");
                }
                yield break;
            }
        }
        else
        {
            if (action != null)
            {
                action("账号不存在或链接异常,请检查地址或ID是否有误！");
            }
        }
    }

    private void ModelInfoUI()
    {
        ModelShowerBase modelInfoManager = AnatomyManager.Instance.CurrentModelControl;
        Debug.Log("判断是否拆解："+modelInfoManager);
        if (modelInfoManager != null)
        {
            Debug.Log("=============="+modelInfoManager.BundleID);
            // Overall-view, animation and single-anatomy models enable the right buttons and any
            // other type disables them; when there is no current model, the buttons are left as
            // they are.
            if (modelInfoManager.modelType == ModelType.OVERALLVIEW || modelInfoManager.modelType == ModelType.ANIMATION || modelInfoManager.modelType == ModelType.SINGLE_ANATOMY)
            {
                Debug.Log(modelInfoManager.modelType.ToString());
                anatomyViewModel.RightUIBtnActive.Invoke(true);
            }
            else
            {
                anatomyViewModel.RightUIBtnActive.Invoke(false);
            }
        }
    }
    #endregion
}
