/*
 * Drives an anatomy viewer's info panel by binding to AnatomyViewModel properties and events in
 * InitView and forwarding button clicks to AnatomyUIController. A ModelInfo change fills the name
 * label and description and may start audio. A CurrentExtensionList change rebuilds a row of
 * toggle icons that load linked models or scenes. Clicks on model views show or hide the selection
 * action buttons and move the thumbnail strip. InitView must run before any bound callback fires,
 * because every handler uses the UI references it looks up; Dispose removes the bindings made
 * there.
 */
using Loxodon.Framework.Binding;
using SELBETO.UI;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace SELBETO.Anatomy
{
    [CustomUIClass("AnatomyInfoPanel", typeof(AnatomyInfoPanel))]
    public class AnatomyInfoPanel : AnimationUIViewBase
    {
        private AnatomyUIController anatomyUIController;
        private Text txt_NameCN;
        private Text contentTextArea;
        /// <summary>
        /// True only while the current model info has a non-blank Resume; the name label's click
        /// handler does nothing while it is false.
        /// </summary>
        private bool isShowInfoContent = false;
        protected AnatomyViewModel anatomyViewModel;
        private Button btn_exit;
        private Button btn_help;//帮助按钮
        private Button btn_closeInfo;
        private Transform infoPanel;
        private RectTransform bottomPanel;
        private RectTransform modelThumbPanel;
        private GameObject btn_link;
        private Button btn_back;

        private Button btn_tools;
        private Transform toolPanel;
        private Button btn_note;
        private Button btn_setup;
        private Button btn_closeTools;

        /// <summary>
        /// Set by IsShowBbuttonPanel after each model load; ClickObject(IAnatomyModelView) ignores
        /// clicks while it is false.
        /// </summary>
        private bool isShowBtnPanel = false;
        private Transform buttonPanel;
        private Button btn_hideSel;
        private Button btn_hideOther;
        private Button btn_transparentSel;
        private Button btn_transparentOther;
        private Button btn_selectOther;

        private Transform infoNameIcon;

        /// <summary>
        /// Added to the thumbnail strip's anchored Y in ClickObject(IAnatomyModelView); nothing in
        /// this class changes it from 0.
        /// </summary>
        private float modelThumbPanelOffsetY = 0;
        private HorizontalLayoutGroup _HorizontalLayoutGroup;
        /// <summary>
        /// Widest estimated label width (font size times character count) among the icons built in
        /// a rebuild, used to widen the layout spacing.
        /// </summary>
        private float maxTextLength = 0;
        /// <summary>
        /// UpdatePanel falls back to this when ModelInfo becomes null, and returns early if it is
        /// null as well.
        /// </summary>
        private ModelInfomation bundleInfo;
        private ModelExtensionInfoList modelExtensionInfoList;

        private Transform lickbuttonParent;

        private float linkWidth = 68;
        private float spacing = 15;

        /// <summary>
        /// Every instantiated link icon, kept so ClearLinkButton can destroy them.
        /// </summary>
        List<GameObject> linkIconList = new List<GameObject>();
        /// <summary>
        /// Maps an extension Id to its toggle; CreateIconButton returns the existing toggle for a
        /// repeated Id instead of making a second icon.
        /// </summary>
        Dictionary<string, Toggle> dicButton = new Dictionary<string, Toggle>();
        /// <summary>
        /// The view model and controller are fetched here, at construction, so they exist before
        /// InitView subscribes to them.
        /// </summary>
        public AnatomyInfoPanel()
        {
            UIDisType.mUIViewType = UIViewType.Normal;
            UIDisType.mUIViewMode = UIViewMode.Normal;
            UIDisType.mUIPierceType = UIPierceType.None;

            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            anatomyUIController = SimpleContext.Get<AnatomyUIController>();
        }

        /// <summary>
        /// Mirrors whether the info panel is shown; SetInfoPanelBgEnable sets it, and the click and
        /// reset handlers clear it.
        /// </summary>
        private bool infoPanelEnable = false;

        public override void InitView()
        {
            anatomyViewModel.LoadModelCompleted += IsShowBbuttonPanel;

            infoPanel = UIObject.transform.FindChildByName("InfoPanel");
            // The info panel starts hidden until a click or the InfoPanelVisible binding shows it.
            infoPanel.gameObject.SetActive(false);
            contentTextArea = UIObject.transform.FindChildByName<Text>("ContentTextArea");
            contentTextArea.text = "暂无信息";

            txt_NameCN = UIObject.transform.FindChildByName<Text>("NameCN");
            infoNameIcon = txt_NameCN.transform.FindChildByName("InfoIcon");
            txt_NameCN.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (isShowInfoContent == false)
                {
                    return;
                }
                Debug.Log(!infoPanelEnable);
                // Only the second argument matters to SetInfoPanelBgEnable, so this flips the
                // panel's current visibility.
                SetInfoPanelBgEnable(!infoPanelEnable, !infoPanelEnable);
            });

            btn_exit = UIObject.transform.FindChildByName<Button>("Button_Exit");
            bottomPanel = UIObject.transform.FindChildByName<RectTransform>("BottomPanel");
            modelThumbPanel = UIObject.transform.FindChildByName<RectTransform>("BottomPanel/Scroll View");

            btn_closeInfo = UIObject.transform.FindChildByName<Button>("Button_CloseInfo");

            btn_back = UIObject.transform.FindChildByName<Button>("Button_back");

            // The back button starts enabled; ClearLinkButton and the ModelStackCount binding
            // change it later.
            SetBtnBackActive(true);



            buttonPanel = UIObject.transform.FindChildByName("ButtonPanel");

            btn_tools = UIObject.transform.FindChildByName<Button>("Button_工具");
            // The tool panel is opened and closed through localScale rather than SetActive, so its
            // children stay active while it is hidden.
            btn_tools.gameObject.SetActive(false);
            toolPanel = UIObject.transform.FindChildByName("ToolPanel");
            btn_note = toolPanel.FindChildByName<Button>("Button_画笔");
            btn_setup = toolPanel.FindChildByName<Button>("Button_设置");
            //获取帮助按钮
            btn_help = toolPanel.FindChildByName<Button>("Button_Help");
            btn_closeTools = toolPanel.FindChildByName<Button>("Button_工具关闭");

            btn_tools.onClick.AddListener(() =>
            {
                toolPanel.localScale = Vector3.one;
            });
            btn_closeTools.onClick.AddListener(() =>
            {
                toolPanel.localScale = Vector3.zero;
            });
            btn_note.onClick.AddListener(() =>
            {
                anatomyUIController.OnNote();
            });
            //添加程序帮助按钮回调事件
            btn_help.onClick.AddListener(() =>
            {
                anatomyUIController.OnHelp();
            });
            btn_setup.onClick.AddListener(() =>
            {
                anatomyUIController.OnSetUp();
            });

            // Publishes the bottom panel height; ClickObject and OnReset republish it after the
            // layout changes.
            anatomyViewModel.AnatomyInfoPanelHeight.Value = bottomPanel.GetComponent<RectTransform>().rect.height;


            btn_selectOther = UIObject.transform.FindChildByName<Button>("Button_反选其他");
            btn_hideSel = UIObject.transform.FindChildByName<Button>("Button_隐藏选择");
            btn_hideOther = UIObject.transform.FindChildByName<Button>("Button_孤立选择");
            btn_transparentSel = UIObject.transform.FindChildByName<Button>("Button_透明选择");
            btn_transparentOther = UIObject.transform.FindChildByName<Button>("Button_透明其他");

            btn_hideSel.onClick.AddListener(() =>
            {
                anatomyUIController.HideSelected();
            });
            btn_hideOther.onClick.AddListener(() =>
            {
                anatomyUIController.HideOther();
            });
            btn_transparentSel.onClick.AddListener(() =>
            {
                anatomyUIController.TransparentSelected();
            });
            btn_transparentOther.onClick.AddListener(() =>
            {
                anatomyUIController.TransparentOther();
            });
            btn_selectOther.onClick.AddListener(() =>
            {
                anatomyUIController.SelectOther();
            });

            btn_link = UIObject.transform.FindChildByName("Toggle_link").gameObject;
            
            lickbuttonParent = UIObject.transform.FindChildByName("LinkList");
            _HorizontalLayoutGroup = lickbuttonParent.GetComponent<HorizontalLayoutGroup>();


            // Bound callbacks receive the old and the new value, which is why each handler takes
            // two parameters.
            anatomyViewModel.Bind<ModelInfomation>("ModelInfo", UpdatePanel);
            anatomyViewModel.Bind<bool>("InfoPanelVisible", SetInfoPanelBgEnable);

            anatomyViewModel.Bind<bool>("EnableAnim", OnEnableAnim);

            btn_closeInfo.onClick.AddListener(() =>
            {
                // Passes false as the new state, so this always hides the panel.
                SetInfoPanelBgEnable(!infoPanelEnable, false);
            });
            btn_exit.onClick.AddListener(() =>
            {
                if (anatomyViewModel.AppQuit != null)
                {
                    anatomyViewModel.AppQuit.Invoke();
                }
            });
            btn_back.onClick.AddListener(() =>
            {
                // isQuit stays true while the model stack holds one entry or fewer, so the back
                // button does nothing when there is no earlier model to return to.
                if (isQuit == false)
                {
                    anatomyUIController.OnBackModel();
                }

            });

            anatomyViewModel.CurrentExtensionList.Clear();
            anatomyViewModel.Bind<int>("ModelStackCount", SetBackEnable);
            anatomyViewModel.ClickAnatomyModelView += ClickObject;

            anatomyViewModel.LoadReset += OnReset;

            // The icon row is rebuilt on every change to CurrentExtensionList.
            anatomyViewModel.CurrentExtensionList.OnValueChanged += UpdateIconListPanel;
        }

        public override void ShowView(Action _action = null)
        {
            base.ShowView(_action); 
        }

        public override void HideView(Action _action = null)
        {
            base.HideView(_action);
            Debug.Log("AnatomyInfoPanel 关闭=======");
        }


        public override void Dispose()
        {
            base.Dispose();
            anatomyViewModel.CurrentExtensionList.OnValueChanged -= UpdateIconListPanel;
            anatomyViewModel.UnBind<int>("ModelStackCount", SetBackEnable);
            anatomyViewModel.UnBind<ModelInfomation>("ModelInfo", UpdatePanel);
            anatomyViewModel.UnBind<bool>("InfoPanelVisible", SetInfoPanelBgEnable);

            anatomyViewModel.LoadReset -= OnReset;

            anatomyViewModel.ClickAnatomyModelView -= ClickObject;
            anatomyViewModel.UnBind<bool>("EnableAnim", OnEnableAnim);
        }

        /// <summary>
        /// Tints both the child Image and the child Text of a button.
        /// </summary>
        private void SetButtonColor(Button _button, Color _color)
        {
            _button.transform.FindChildByName<Image>("Image").color = _color;
            _button.transform.FindChildByName<Text>("Text").color = _color;
        }

        /// <summary>
        /// True until SetBackEnable sees a stack count above one.
        /// </summary>
        private bool isQuit = true;

        private string preview_path = "";

        private const string PREVIEW_PICTURE = "small_preview.png";

        private List<ModelExtensionInfo> currentExtInfo;

        /// <summary>
        /// Always clears the old icons first, which also greys the back button, so a null list
        /// leaves the row empty. Icons are built only when the list has more than one entry:
        /// entries from the last down to index 1 use their own preview paths, then entry 0 is built
        /// last with the main model's preview and starts switched on. Each new icon becomes the
        /// first sibling, so [A, B, C] is built as C, B, A and ends up laid out as A, B, C.
        /// </summary>
        private void UpdateIconListPanel(List<ModelExtensionInfo> _oldInfo, List<ModelExtensionInfo> _newInfo)
        {

            ClearLinkButton();
            if (_newInfo == null)
            {
                return;
            }

            currentExtInfo = _newInfo;
            if (currentExtInfo.Count > 1)
            {
                string file_path = anatomyViewModel.LoadModelPath + "/model/" + PREVIEW_PICTURE;
                maxTextLength = 0;
                for (int i = currentExtInfo.Count - 1; i > 0; i--)
                {
                    CreateIconButton(currentExtInfo[i]);
                }

                CreateIconButton(currentExtInfo[0], file_path, true);
            }

            // With linkWidth 68 and spacing 15, a widest label of 120 exceeds 83, giving spacing
            // 120 − 68 = 52; a widest label of 80 keeps spacing 15.
            if (maxTextLength > linkWidth + spacing)
            {
                _HorizontalLayoutGroup.spacing = maxTextLength - linkWidth;
            }
            else
            {
                _HorizontalLayoutGroup.spacing = spacing;
            }


        }


        /// <summary>
        /// Coroutine that waits for the download and turns the bytes into a sprite. The callback
        /// runs only when there is no error and the callback is not null; on error the icon keeps
        /// the template's sprite.
        /// </summary>
        IEnumerator LoadSprite(string url, Action<Sprite> _action)
        {
            using (WWW _www = new WWW(url))
            {
                yield return _www;
                if (_www.error == null)
                {
                    if (_action != null)
                    {
                        var data = ImageUtil.Byte2Sprite(_www.bytes);
                        _action.Invoke(data);
                    }
                }
            }
        }



        /// <summary>
        /// Clones the link template into the row, labels it, loads its thumbnail and wires its
        /// toggle to load the linked content. It returns the toggle already registered under the
        /// same Id without creating anything new.
        /// </summary>
        private Toggle CreateIconButton(ModelExtensionInfo _exInfo, string preview_path, bool isMianModel = false)
        {
            if (dicButton.ContainsKey(_exInfo.Id))
            {
                return dicButton[_exInfo.Id];
            }

            // The template is inactive, so each clone must be activated.
            GameObject btnLink = UnityEngine.Object.Instantiate(btn_link);
            btnLink.SetActive(true); //预制体是fasle
            btnLink.transform.parent = lickbuttonParent;
            // Assigning transform.parent keeps the world scale, so the local scale is reset to one
            // to match the row.
            btnLink.transform.localScale = Vector3.one;
            btnLink.transform.SetAsFirstSibling();

            Toggle toggle = btnLink.GetComponent<Toggle>();
            // isOn is set before any listener is added, so switching on the main model's icon here
            // does not trigger a load.
            toggle.isOn = false;

            if (isMianModel)
            {
                toggle.isOn = true;
            }

            Image _icon = btnLink.transform.FindChildByName<Image>("Mask/Image");
            Text _name = btnLink.transform.FindChildByName<Text>("Text");

            _name.text = GetName(_exInfo.NameCN, _exInfo.NameEN);


            // Rough width estimate: a 20-point label "心脏" with no English name gives 2 × 20 = 40.
            // The newline added by GetName counts as a character.
            float realTextLength = _name.fontSize * _name.text.Length;
            if (maxTextLength < realTextLength)
            {
                maxTextLength = realTextLength;
            }

            // 获取缩略图路径
            Debug.Log("缩略图路径：" + preview_path);

            // Remote model paths load the thumbnail asynchronously through a coroutine started on
            // the UIManager instance; local paths read the file synchronously.
            if (anatomyViewModel.LoadModelPath.Contains("http://") || anatomyViewModel.LoadModelPath.Contains("https://"))
            {
                MonoSingleton<UIManager>.Instance.StartCoroutine(LoadSprite(preview_path, (s) => { _icon.sprite = s; }));
            }
            else
            {
                var data = ImageUtil.Byte2Sprite(FileUtil.ReadFileWithByte(preview_path));
                _icon.sprite = data;
            }

            linkIconList.Add(btnLink);

            // Path of the linked content, resolved against the current model folder.
            string _resPath = System.IO.Path.Combine(anatomyViewModel.LoadModelPath, _exInfo.Content);
            // MODEL and SCENE get the same handler. Switching the toggle on loads the content at
            // _resPath. On any value change, if the path contains "child", the back button is
            // re-enabled when it is disabled.
            if (_exInfo.Type == "MODEL")
            {

                string _modelPath = anatomyViewModel.LoadModelPath + "/" + _exInfo.Content;
                toggle.onValueChanged.AddListener((p) =>
                {
                    if (p)
                    {
                        AnatomyManager.Instance.Load(_resPath, null);
                    }
                    if (_modelPath.Contains("child"))
                    {
                        {
                            if (btn_back.interactable == false)
                            {
                                SetBtnBackActive(true);
                            }
                        }

                    }

                });
            }

            if (_exInfo.Type == "SCENE")
            {

                string _modelPath = anatomyViewModel.LoadModelPath + "/" + _exInfo.Content;

                toggle.onValueChanged.AddListener((p) =>
                {
                    if (p)
                    {
                        AnatomyManager.Instance.Load(_resPath, null);
                    }

                    if (_modelPath.Contains("child"))
                    {
                        {
                            if (btn_back.interactable == false)
                            {
                                SetBtnBackActive(true);
                            }
                        }

                    }

                });
            }


            // Registered only after the listeners are attached, so later calls with the same Id
            // reuse this fully wired toggle.
            dicButton[_exInfo.Id] = toggle;
            return toggle;


        }



        /// <summary>
        /// Builds the preview path inside the extension's own folder. For example, LoadModelPath
        /// "D:/m" and Content "heart" give "D:/m/heart/model/small_preview.png"; the main model
        /// instead uses LoadModelPath + "/model/small_preview.png".
        /// </summary>
        private Toggle CreateIconButton(ModelExtensionInfo _exInfo)
        {
            string file_path = anatomyViewModel.LoadModelPath + "/" + _exInfo.Content + "/model/" + "small_preview.png";
            return CreateIconButton(_exInfo, file_path, false);
        }

        /// <summary>
        /// 清空链接按钮
        /// </summary>
        private void ClearLinkButton()
        {
            SetBtnBackActive(false);
            // Clearing the dictionary lets the same Ids be created again on the next rebuild.
            dicButton.Clear();
            foreach (var item in linkIconList)
            {
                UnityEngine.Object.Destroy(item);
            }
            linkIconList.Clear();
        }

        /// <summary>
        /// A stack count of 2 enables the back button and clears isQuit; a count of 1 or 0 disables
        /// the button and sets isQuit.
        /// </summary>
        private void SetBackEnable(int _old, int _new)
        {
            Debug.Log("栈数量：" + _new);
            isQuit = _new > 1 ? false : true;
            SetBtnBackActive(_new > 1);
        }

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        /// <param name="_old"></param>
        /// <param name="_new"></param>
        private void SetButtonEnabel(int _old, int _new)
        {
            if (_new < 1)
            {
                btn_hideSel.interactable = false;
                btn_hideOther.interactable = false;
                btn_transparentSel.interactable = false;
                btn_transparentOther.interactable = false;
                btn_selectOther.interactable = false;

                SetButtonColor(btn_hideSel, Util.RGBToColor(120, 120, 120, 255));
                SetButtonColor(btn_hideOther, Util.RGBToColor(120, 120, 120, 255));
                SetButtonColor(btn_transparentSel, Util.RGBToColor(120, 120, 120, 255));
                SetButtonColor(btn_transparentOther, Util.RGBToColor(120, 120, 120, 255));
                SetButtonColor(btn_selectOther, Util.RGBToColor(120, 120, 120, 255));
            }
            else
            {
                btn_hideSel.interactable = true;
                btn_hideOther.interactable = true;
                btn_transparentSel.interactable = true;
                btn_transparentOther.interactable = true;
                btn_selectOther.interactable = true;
                SetButtonColor(btn_hideSel, Util.RGBToColor(255, 255, 255, 255));
                SetButtonColor(btn_hideOther, Util.RGBToColor(255, 255, 255, 255));
                SetButtonColor(btn_transparentSel, Util.RGBToColor(255, 255, 255, 255));
                SetButtonColor(btn_transparentOther, Util.RGBToColor(255, 255, 255, 255));
                SetButtonColor(btn_selectOther, Util.RGBToColor(255, 255, 255, 255));
            }
        }

        /// <summary>
        /// 设置信息面板启用显示
        /// </summary>
        /// <param name="_new"></param>
        private void SetInfoPanelBgEnable(bool _old, bool _new)
        {
            if (_new)
            {
                infoPanel.gameObject.SetActive(true);
                float height = Mathf.Clamp(contentTextArea.preferredHeight, 40, 150) + 60;
                Debug.Log(height);
                // An X of 0 in sizeDelta leaves the width to the anchors; only the height changes.
                infoPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
                ManagerCenter.Dispatch(AreaCode.UI, "UI_HIDE", "MobileTreeMenuPanel");
            }
            else
            {
                infoPanel.gameObject.SetActive(false);
            }

            infoPanelEnable = _new;
        }

        /// <summary>
        /// 设置过按钮的隐藏状态
        /// </summary>
        private void IsShowBbuttonPanel()
        {
            ModelShowerBase currentObj = AnatomyManager.Instance.CurrentModelControl;
            Debug.Log(currentObj);
            if (currentObj != null)
            {
                if (currentObj.modelType == ModelType.MODEL || currentObj.modelType == ModelType.ANIMATION || currentObj.modelType == ModelType.SINGLE_ANATOMY)
                {
                    isShowBtnPanel = true;
                }
                else
                {
                    isShowBtnPanel = false;
                }
            }
            else
            {
                isShowBtnPanel = true;
            }
        }

        /// <summary>
        /// A null object means nothing is selected: the action buttons and info panel hide and the
        /// thumbnail strip drops to 115 plus the offset. A selection shows the buttons and raises
        /// the strip to 160 plus the offset. The panel height is then republished for listeners.
        /// </summary>
        private void ClickObject(IAnatomyModelView _obj)
        {

            if (isShowBtnPanel == false)
            {
                return;
            }

            Debug.Log("面板高度：" + contentTextArea.preferredHeight);

            if (_obj == null)
            {
                buttonPanel.localScale = Vector3.zero;
                SetInfoPanelBgEnable(!infoPanelEnable, false);
                infoPanelEnable = false;
                modelThumbPanel.anchoredPosition = new Vector2(0, 115 + modelThumbPanelOffsetY);
            }
            else
            {
                buttonPanel.localScale = Vector3.one;
                modelThumbPanel.anchoredPosition = new Vector2(0, 160 + modelThumbPanelOffsetY);
            }
            anatomyViewModel.AnatomyInfoPanelHeight.Value = bottomPanel.GetComponent<RectTransform>().rect.height;
        }

        /// <summary>
        /// Same layout switch as the IAnatomyModelView overload, but without the isShowBtnPanel
        /// check, the offset or the height update.
        /// </summary>
        private void ClickObject(GameObject _obj)
        {
            if (_obj == null)
            {
                buttonPanel.localScale = Vector3.zero;
                SetInfoPanelBgEnable(!infoPanelEnable, false);
                infoPanelEnable = false;
                modelThumbPanel.anchoredPosition = new Vector2(0, 115);
            }
            else
            {
                buttonPanel.localScale = Vector3.one;
                modelThumbPanel.anchoredPosition = new Vector2(0, 160);
            }
        }

        /// <summary>
        /// Returns the tool and action panels to their hidden, lowered layout and republishes the
        /// height, without touching the info panel's GameObject.
        /// </summary>
        private void OnReset()
        {
            toolPanel.localScale = Vector3.zero;
            buttonPanel.localScale = Vector3.zero;
            infoPanelEnable = false;
            modelThumbPanel.anchoredPosition = new Vector2(0, 115);
            anatomyViewModel.AnatomyInfoPanelHeight.Value = bottomPanel.GetComponent<RectTransform>().rect.height;
        }

        

        private void SetThumbPanel(bool _flag)
        {

        }

        /// <summary>
        /// Fills the name label and description from the new info, or from bundleInfo when the new
        /// value is null, then hands the info to PlayAssets.
        /// </summary>
        private void UpdatePanel(ModelInfomation _old, ModelInfomation _new)
        {
            ModelInfomation _info = _new;
            if(_info == null)
            {
                if (bundleInfo == null)
                {
                    return;
                }
                _info = bundleInfo;
            }
            
            Debug.Log(_info.NameEN + "注释内容:" + _info.Resume);

            txt_NameCN.text = GetName(_info.NameCN, _info.NameEN);
            infoNameIcon.gameObject.SetActive(true);
            // The icon is offset by the Chinese name's length, or by half the English length when
            // the English name is longer. For example, "心脏" (2) and "Heart" (5) give 5 / 2 = 2 by
            // integer division; at font size 24 the icon sits at −2 × 24 / 2 − 20 = −44.
            int length = _info.NameCN.Length;
            if (!string.IsNullOrEmpty(_info.NameEN))
            {
                if (length < _info.NameEN.Length)
                {
                    length = _info.NameEN.Length / 2;
                }
            }
            infoNameIcon.localPosition = new Vector3(-length * txt_NameCN.fontSize / 2f - 20, 0, 0);
            // A null or whitespace-only Resume hides the info panel, shows placeholder text and
            // stops the name label from toggling it.
            if (_info.Resume == null || string.IsNullOrEmpty(_info.Resume.Trim()))
            {
                isShowInfoContent = false;
                infoPanel.gameObject.SetActive(false);
                infoPanelEnable = false;
                contentTextArea.text = "暂无信息";


            }
            else
            {
                //对内容进行排版
                isShowInfoContent = true;
                // The prefix is rich text with a fully transparent colour, so it takes up space
                // and makes the first line look indented.
                contentTextArea.text = "<color=#FFFFFF00>缩进</color>" + _info.Resume;
                Debug.Log("内容行高" + contentTextArea.preferredHeight);
            }

            PlayAssets(_info);

        }

        /// <summary>
        /// 设置按钮颜色
        /// </summary>
        /// <param name="op"></param>
        private void SetBtnBackActive(bool op)
        {
            Debug.Log("设置返回按钮为" + op);
            if (btn_back != null)
            {
                btn_back.interactable = op;
                if (op)
                {
                    btn_back.transform.FindChildByName<Image>("Image").color = Color.white;
                    btn_back.transform.FindChildByName<Text>("Text").color = Color.white;
                }
                else
                {
                    btn_back.transform.FindChildByName<Image>("Image").color = Color.gray;
                    btn_back.transform.FindChildByName<Text>("Text").color = Color.gray;
                }
            }
        }

        /// <summary>
        /// ("心脏", "Heart") gives "心脏\nHeart"; a null or empty English name returns the Chinese name
        /// alone.
        /// </summary>
        private string GetName(string _nameCN, string _nameEN)
        {
            string _name = _nameCN;
            if (!string.IsNullOrEmpty(_nameEN))
            {
                _name = _name + "\n" + _nameEN;
            }
            return _name;
        }

        private void OnEnableAnim(bool _old, bool _new)
        {

        }

        /// <summary>
        /// Only info with a non-empty AudioPath is sent. It is wrapped as an AUDIO TreeMenuData and
        /// passed through ModelMenuMsgControl to the IMenuListMsg from SimpleContext.
        /// </summary>
        private void PlayAssets(ModelInfomation info)
        {
            if (info != null && !string.IsNullOrEmpty(info.AudioPath))
            {
                TreeMenuData treeMenuData = new TreeMenuData();
                treeMenuData.Id = info.Id;
                treeMenuData.Name = info.NameCN;
                treeMenuData.Type = "AUDIO";
                treeMenuData.Value = info.AudioPath;
                Singleton<ModelMenuMsgControl>.Instance.SendMsgBy(treeMenuData, SimpleContext.Get<IMenuListMsg>());
            }
        }
    }
}
