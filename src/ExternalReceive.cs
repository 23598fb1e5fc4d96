/*
 * Reads the model manifest through the login model at startup, then after each model load shows or
 * hides the AnatomyModelButton UI depending on the loaded model's type.
 */
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;

public class ExternalReceive : MonoBehaviour {

    public static string modelFoldName = "a d d a";

    ModelShowerBase modelShower;
    void Awake()
    {
        Debug.Log(Application.temporaryCachePath);
    }

    // Use this for initialization
    void Start()
    {
        //解密参数授权文件
        SimpleContext.Get<ILongonModel>().Init(modelFoldName);
        // Init with modelFoldName has to run before GetModel and GetFileContent, because both read
        // from the login model registered in SimpleContext.
        string file = SimpleContext.Get<ILongonModel>().GetModel;
        string result = SimpleContext.Get<ILongonModel>().GetFileContent(Application.streamingAssetsPath + "/" +file+ "/manifest.dat");
        Debug.Log(file + " @@@@ "+ result);

        // ModelInfoUI runs each time the anatomy view model reports a finished model load.
        ViewModelBinder.Get<SELBETO.Anatomy.AnatomyViewModel>().LoadModelCompleted += ModelInfoUI;
    }

    void ModelInfoUI()
    {
        modelShower = AnatomyManager.Instance.CurrentModelControl;
        if (modelShower != null)
        {
            // Only complete, animation and single-anatomy models get the button; any other type
            // hides it, and a null model leaves it unchanged.
            if (modelShower.modelType == ModelType.COMPLETE || modelShower.modelType == ModelType.ANIMATION || modelShower.modelType == ModelType.SINGLE_ANATOMY)
            {
                Debug.Log(modelShower.modelType.ToString());
                ManagerCenter.Dispatch(ProtocalConst.UI, ProtocalConst.UI_SHOW, "AnatomyModelButton");
            }
            else
            {
                ManagerCenter.Dispatch(ProtocalConst.UI, ProtocalConst.UI_HIDE, "AnatomyModelButton");
            }
        }
    }
}
