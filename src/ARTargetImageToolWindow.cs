/*
 * Editor window for pairing a loaded model with an AR target image: it loads a model folder and
 * its matching .jpg, shows the image on a button and an optional quad, and lets scale, position
 * and rotation be set through sliders and input fields. Each slider handler maps its 0–1 value to
 * a real range and passes it to the model manager, while the manager pushes its own values back
 * through three callbacks. Start must run before any button or slider handler, since it creates
 * the managers and finds the UI controls. Saving writes the model's placement and the image
 * through the info manager.
 */
using SELBETO;
using SELBETO.Anatomy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ARTargetImageToolWindow : MonoBehaviour
{
    /// <summary>
    /// When assigned, LoadImage puts the loaded image on its material and scales it to the image's
    /// aspect ratio.
    /// </summary>
    public MeshRenderer targetImageQuadMat;
    private ARTargetModelMgr arTargetModelMgr;
    private ARTargetImageInfoMgr arTargetInfo;
    /// <summary>
    /// Cached position and Euler angles, so each single-axis handler can change one component and
    /// resend the whole vector.
    /// </summary>
    private Vector3 postion = Vector3.zero;
    private Vector3 eularAngle = Vector3.zero;

    /// <summary>
    /// Raw path last returned by the model dialog; choosing the same path again makes LoadModle
    /// return without reloading.
    /// </summary>
    private string lastPath;

    private Image buttonTarget;
    private Text imageName;
    private Slider scaleSlider;
    private InputField scaleInputField;
    private Slider posXSlider;
    private InputField posXInputField;
    private Slider posYSlider;
    private InputField posYInputField;
    private Slider posZSlider;
    private InputField posZInputField;
    private Slider rotXSlider;
    private InputField rotXInputField;
    private Slider rotYSlider;
    private InputField rotYInputField;
    private Slider rotZSlider;
    private InputField rotZInputField;

    /// <summary>
    /// Positions map to -1..1 and rotations to -180..180 degrees; the lower rotation bound is
    /// written as a literal at each use.
    /// </summary>
    private const float postionLimit = 1;
    private const float rotationLimit = 180;

    /// <summary>
    /// Folder of the loaded model, set by LoadModle and needed by ButtonSave.
    /// </summary>
    private string modelPath;
    private string modelName;
    private Texture2D img;
    void Start()
    {
        arTargetModelMgr = new ARTargetModelMgr();
        arTargetInfo = new ARTargetImageInfoMgr();
        // Controls are looked up by child path under this GameObject, so these paths must match
        // the prefab hierarchy.
        buttonTarget = Util.FindChildTrans(gameObject, "Button_target").GetComponent<Image>();
        imageName = Util.FindChildTrans(gameObject, "Button_target/Text").GetComponent<Text>();
        scaleSlider = Util.FindChildTrans(gameObject, "Panel_editor/Panel_scale/Slider_scale").GetComponent<Slider>();
        scaleInputField = Util.FindChildTrans(gameObject, "Panel_editor/Panel_scale/InputField_scale").GetComponent<InputField>();
        posXSlider = Util.FindChildTrans(gameObject, "Panel_editor/Panel_postion/Slider_X").GetComponent<Slider>();
        posXInputField = Util.FindChildTrans(gameObject, "Panel_editor/Panel_postion/InputField_X").GetComponent<InputField>();
        posYSlider = Util.FindChildTrans(gameObject, "Panel_editor/Panel_postion/Slider_Y").GetComponent<Slider>();
        posYInputField = Util.FindChildTrans(gameObject, "Panel_editor/Panel_postion/InputField_Y").GetComponent<InputField>();
        posZSlider = Util.FindChildTrans(gameObject, "Panel_editor/Panel_postion/Slider_Z").GetComponent<Slider>();
        posZInputField = Util.FindChildTrans(gameObject, "Panel_editor/Panel_postion/InputField_Z").GetComponent<InputField>();
        rotXSlider = Util.FindChildTrans(gameObject, "Panel_editor/Panel_rotation/Slider_X").GetComponent<Slider>();
        rotXInputField = Util.FindChildTrans(gameObject, "Panel_editor/Panel_rotation/InputField_X").GetComponent<InputField>();
        rotYSlider = Util.FindChildTrans(gameObject, "Panel_editor/Panel_rotation/Slider_Y").GetComponent<Slider>();
        rotYInputField = Util.FindChildTrans(gameObject, "Panel_editor/Panel_rotation/InputField_Y").GetComponent<InputField>();
        rotZSlider = Util.FindChildTrans(gameObject, "Panel_editor/Panel_rotation/Slider_Z").GetComponent<Slider>();
        rotZInputField = Util.FindChildTrans(gameObject, "Panel_editor/Panel_rotation/InputField_Z").GetComponent<InputField>();


        // The model manager reports scale, position and rotation through these callbacks, so the
        // sliders and fields follow its values.
        arTargetModelMgr.scaleAction = SetScaleSliderValue;
        arTargetModelMgr.positionAction = SetPostionSliderValue;
        arTargetModelMgr.rotationAction = SetRotationSliderValue;

        // Typed values are converted back to slider positions; float.Parse throws on text that is
        // not a number, and values outside the range give slider values outside 0–1.
        scaleInputField.onEndEdit.AddListener(delegate (string p)
        {
            var temp = float.Parse(p);
            // Inverse of SetScale, e.g. a typed 2 becomes slider 0.5.
            scaleSlider.value = temp * 1 / 4f;
        });

        posXInputField.onEndEdit.AddListener(delegate (string p)
        {
            var temp = float.Parse(p);
            // Example: typed 0.5 with range -1..1 gives (0.5 + 1) / 2 = 0.75.
            posXSlider.value = GetSliderBySize(temp, -postionLimit, postionLimit);
        });
        posYInputField.onEndEdit.AddListener(delegate (string p)
        {
            var temp = float.Parse(p);
            posYSlider.value = GetSliderBySize(temp, -postionLimit, postionLimit);
        });

        posZInputField.onEndEdit.AddListener(delegate (string p)
        {
            var temp = float.Parse(p);
            posZSlider.value = GetSliderBySize(temp, -postionLimit, postionLimit);
        });

        rotXInputField.onEndEdit.AddListener(delegate (string p)
        {
            var temp = float.Parse(p);
            // Example: typed 90 gives (90 + 180) / 360 = 0.75.
            rotXSlider.value = GetSliderBySize(temp, -180, rotationLimit);
        });
        rotYInputField.onEndEdit.AddListener(delegate (string p)
        {
            var temp = float.Parse(p);
            rotYSlider.value = GetSliderBySize(temp, -180, rotationLimit);
        });
        rotZInputField.onEndEdit.AddListener(delegate (string p)
        {
            var temp = float.Parse(p);
            rotZSlider.value = GetSliderBySize(temp, -180, rotationLimit);
        });
    }

    #region Event_Btn
    public void LoadModle()
    {
        // Opens a file dialog filtered to .dat files; only the folder of the chosen file is used
        // afterwards.
        string _path = DialogUtil.Open("Manifest文件(*.dat)\0*.dat");
        if (lastPath == _path) return;
        lastPath = _path;

        if (!string.IsNullOrEmpty(_path))
        {
            _path = _path.Replace("\\", "/");

            // Keeps everything before the last slash, e.g. D:/m/Heart/Config.dat becomes
            // D:/m/Heart.
            var length = _path.LastIndexOf("/");
            _path = _path.Substring(0, length);
            Debug.Log(_path);
            this.modelPath = _path;

            // Once the model has loaded, the placement manager is cleared and the image named
            // after the folder is loaded, so folder D:/m/Heart gives D:/m/Heart/Heart.jpg.
            AnatomyManager.Instance.LoadModle(_path, () =>
            {
                arTargetModelMgr.Clear();
                var strArry = _path.Split('/');
                var name = strArry[strArry.Length - 1] + ".jpg";
                LoadTexture(_path + "/" + name);
            });
        }
    }

    public void LoadTexture(string path = null)
    {
        // A null or blank path opens an image dialog; a given path is used only if the file
        // exists, otherwise nothing happens.
        path = path == null ? null : path.Trim();
        if (path == null || path == "")
        {
            //GameObject 挂载script调用
            path = DialogUtil.Open("imageTraget文件(*.jpg)\0*.jpg");
            if (imageName != null)
            {
                imageName.text = ImageName(path);
            }
            StartCoroutine(LoadImage(path));
        }
        else
        {
            if (File.Exists(path))
            {
                if (imageName != null)
                {
                    imageName.text = ImageName(path);
                }

                StartCoroutine(LoadImage(path));
            }    
            else
            {
                return;
            }
        }
    }

    IEnumerator LoadImage(string path)
    {
        // WWW needs a URL, so the local path is made absolute and turned into a file URI.
        WWW www = new WWW(new Uri(Path.GetFullPath(path)).AbsoluteUri);
        yield return www;

        // On error the image, button and quad are left unchanged; the request is disposed either
        // way.
        if (www.isDone)
        {
            if (www.error == null)
            {
                img = www.texture;
                // The sprite covers the whole texture with a centred pivot.
                Sprite s = Sprite.Create(img, new Rect(0, 0, img.width, img.height), new Vector2(0.5f, 0.5f));
                buttonTarget.sprite = s;
                if (targetImageQuadMat != null)
                {
                    targetImageQuadMat.material.mainTexture = img;
                    // Width stays 1 and height follows the aspect ratio, e.g. a 1024×512 image
                    // gives (1, 0.5, 1); the float cast keeps integer division from giving 0.
                    targetImageQuadMat.transform.localScale = new Vector3(1, img.height / (float)img.width, 1f);
                }
            }
        }
        www.Dispose();
    }

    string ImageName(string _path)
    {
        _path = _path.Replace("\\", "/");
        // Returns the text after the last slash, e.g. a/b/target.jpg gives target.jpg; with no
        // slash LastIndexOf is -1 and the whole string is returned.
        _path = _path.Substring(_path.LastIndexOf("/") + 1, _path.Length - _path.LastIndexOf("/") - 1);
        Debug.Log(_path);
        return _path;
    }

    public void ButtonAuto()
    {
        // Sends the camera to the front view before the manager places the model automatically.
        CameraManage.Instance.ExcuteMessage("TO_FRONT");
        arTargetModelMgr.AutoSet();
    }

    public void ButtonSave()
    {
        // The model name is the model folder's last segment, and Config.dat in that folder is read
        // as JSON for its NameCN value.
        modelName = ImageName(modelPath);
        BundleInfoData data = JsonUtility.FromJson<BundleInfoData>(SimpleContext.Get<IFileOperation>().ReadFile(modelPath + "/Config.dat"));
        // Requires LoadModle to have set modelPath; the image name saved is the text shown on the
        // target button.
        arTargetInfo.SaveARConfigInfo(modelPath, imageName.text, modelName,data.NameCN, arTargetModelMgr.ModeTran);
        arTargetInfo.SaveTexture(img);
    }
    #endregion

    #region Slider_UI
    public void SetScale(Slider _value)
    {
        // Slider 0–1 maps to scale 0–4, e.g. slider 0.5 gives scale 2.
        float temp = _value.value * (1f / 0.25f);
        arTargetModelMgr.SetScale(temp);
        scaleInputField.text = temp.ToString();
    }

    public void SetPostionX(Slider _value)
    {
        // Example: slider 0.25 gives 0.25 × 2 − 1 = −0.5.
        float temp = GetValueBySlider(_value.value, -postionLimit, postionLimit);
        postion = new Vector3(temp, postion.y, postion.z);
        arTargetModelMgr.SetPostion(postion);
        posXInputField.text = temp.ToString();
    }

    public void SetPostionY(Slider _value)
    {
        float temp = GetValueBySlider(_value.value, -postionLimit, postionLimit);
        postion = new Vector3(postion.x, temp, postion.z);
        arTargetModelMgr.SetPostion(postion);
        posYInputField.text = temp.ToString();
    }

    public void SetPostionZ(Slider _value)
    {
        float temp = GetValueBySlider(_value.value, -postionLimit, postionLimit);
        postion = new Vector3(postion.x, postion.y, temp);
        arTargetModelMgr.SetPostion(postion);
        posZInputField.text = temp.ToString();
    }

    public void SetRotationX(Slider _value)
    {
        // Example: slider 0.25 gives 0.25 × 360 − 180 = −90 degrees.
        float temp = GetValueBySlider(_value.value, -180, rotationLimit);
        eularAngle = new Vector3(temp, eularAngle.y, eularAngle.z);
        arTargetModelMgr.SetRotate(eularAngle);
        rotXInputField.text = temp.ToString();
    }
    public void SetRotationY(Slider _value)
    {
        float temp = GetValueBySlider(_value.value, -180, rotationLimit);
        eularAngle = new Vector3(eularAngle.x, temp, eularAngle.z);
        arTargetModelMgr.SetRotate(eularAngle);
        rotYInputField.text = temp.ToString();
    }
    public void SetRotationZ(Slider _value)
    {
        float temp = GetValueBySlider(_value.value, -180, rotationLimit);
        eularAngle = new Vector3(eularAngle.x, eularAngle.y, temp);
        arTargetModelMgr.SetRotate(eularAngle);
        rotZInputField.text = temp.ToString();
    }
    #endregion


    #region Convert Vslue
    /// <summary>
    /// Linear map from a 0–1 slider value to min..max.
    /// </summary>
    private float GetValueBySlider(float _sliderValue, float min = 0, float max = 1)
    {
        return _sliderValue * (max - min) + min;
    }

    /// <summary>
    /// Inverse of GetValueBySlider; equal min and max would divide by zero, but each call here
    /// passes -1..1 or -180..180.
    /// </summary>
    private float GetSliderBySize(float _value, float min = 0, float max = 1)
    {
        return (_value - min) / (max - min);
    }
    #endregion

    #region Action
    /// <summary>
    /// Called by the model manager; shows the scale in the slider divided by 4 and in the field as
    /// is.
    /// </summary>
    private void SetScaleSliderValue(float _value)
    {
        scaleSlider.value = _value * 1 / 4;
        scaleInputField.text = _value.ToString();
    }

    /// <summary>
    /// Updates all three position sliders and fields from the manager's vector, each axis mapped
    /// from -1..1.
    /// </summary>
    private void SetPostionSliderValue(Vector3 _value)
    {
        posXSlider.value = GetSliderBySize(_value.x, -postionLimit, postionLimit);
        posXInputField.text = _value.x.ToString();

        posYSlider.value = GetSliderBySize(_value.y, -postionLimit, postionLimit);
        posYInputField.text = _value.y.ToString();

        posZSlider.value = GetSliderBySize(_value.z, -postionLimit, postionLimit);
        posZInputField.text = _value.z.ToString();
    }

    /// <summary>
    /// Same for rotation, with each axis mapped from -180..180.
    /// </summary>
    private void SetRotationSliderValue(Vector3 _value)
    {
        rotXSlider.value = GetSliderBySize(_value.x, -180, rotationLimit);
        rotXInputField.text = _value.x.ToString();

        rotYSlider.value = GetSliderBySize(_value.y, -180, rotationLimit);
        rotYInputField.text = _value.y.ToString();

        rotZSlider.value = GetSliderBySize(_value.z, -180, rotationLimit);
        rotZInputField.text = _value.z.ToString();
    }
    #endregion

}
