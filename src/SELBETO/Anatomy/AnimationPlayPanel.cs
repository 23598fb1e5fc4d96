/*
 * A popup panel that plays, pauses and scrubs the current animation through AnimationViewModel.
 * ShowView binds the seek value and play state so the slider and buttons follow playback. HideView
 * and FreezeView go through Close, which unbinds, resets the slider and stops playback. UpdateView
 * either starts a single animation directly or shows a menu to pick one, and dispatches UI_SHOW
 * and UI_HIDE for the UI named by the first animation's Content. Dragging the slider pauses
 * playback and flags the camera ray as over UI until release.
 */
using DG.Tweening;
using SELBETO.Anatomy;
using SELBETO.UI;
using System;
using TouchScript.Hit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    [CustomUIClass("AnimationPlayPanel", typeof(AnimationPlayPanel))]
    public class AnimationPlayPanel : AnimationUIViewBase
    {
        protected AnatomyViewModel AnatomyViewModel;


        AnimationViewModel animVM;


        Button buttonPlay;

        Button buttonPause;

        Slider progressSlider;

        string animUIName;

        Button buttonClose;

        /// <summary>
        /// True only between pointer down and up on the slider, so seeks sent back come from the
        /// user and not from OnSeek.
        /// </summary>
        bool isDragSlider;
        public AnimationPlayPanel()
        {
            // These run after the base constructor, so they override the Normal view type it sets.
            UIDisType.mUIViewType = UIViewType.Popup;
            UIDisType.mUIViewMode = UIViewMode.Normal;
            UIDisType.mUIPierceType = UIPierceType.None;
            AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            animVM =  ViewModelBinder.Get<AnimationViewModel>();
        }

        public override void InitView()
        {
            base.InitView();
            buttonPlay = UIObject.transform.FindChildByName<Button>("Button_Play");
            buttonPause = UIObject.transform.FindChildByName<Button>("Button_Pause");
            progressSlider = UIObject.transform.FindChildByName<Slider>("Slider");

            // Scale zero hides a button while keeping its layout slot; the pause button shows
            // first.
            buttonPlay.transform.localScale = Vector3.zero;
            buttonPause.transform.localScale = Vector3.one;
            buttonPlay.onClick.AddListener(() =>
            {
                Play();
             
            });
            buttonPause.onClick.AddListener(() =>
            {
                if (!animVM.IsAnimationPlay.Value) return;
                animVM.Pause?.Invoke();
            });
            // OnSeek setting progressSlider.value also fires this, so only changes made during a
            // drag are written to AnimInvertSeekValue.
            progressSlider.onValueChanged.AddListener((o) =>
            {
                if (isDragSlider)
                {
                    animVM.AnimInvertSeekValue.Value = o;  
                }
           
            });
            RegistButtonEvent(progressSlider.gameObject, EventTriggerType.OnDown, (o) =>
            {
                isDragSlider = true;
                animVM.Pause.Invoke();
                // Raises CAM_RAY_ON_UI true for the length of the drag; the release handler sets
                // it back to false.
                ManagerCenter.Dispatch(1, "CAM_RAY_ON_UI", true);
            });
            RegistButtonEvent(progressSlider.gameObject, EventTriggerType.OnUp, (o) =>
            {
                ManagerCenter.Dispatch(1, "CAM_RAY_ON_UI", false);
                isDragSlider = false;
                // Playback resumes on release only if IsAnimationPlay is still true.
                if (!animVM.IsAnimationPlay.Value) return;
                animVM.Play.Invoke();
            });


            buttonClose= UIObject.transform.FindChildByName<Button>("Button_close");
            buttonClose.onClick.AddListener(() => {
                AnatomyViewModel.AnimUIBtnActive.Invoke(false);
                
                Debug.Log("关闭！！！！！！！！！！！！");
            
            });

        }
        private void SetBackEnable(int _old, int _new)
        {
        }


        /// <summary>
        /// Bound to IsAnimationPlay: while playing, the pause button shows; otherwise the play
        /// button shows.
        /// </summary>
        private void PlayAnimation(bool _old, bool _new)
        {
            if (_new)
            {
                buttonPlay.transform.localScale = Vector3.zero;
                buttonPause.transform.localScale = Vector3.one;
            }
            else
            {
                buttonPlay.transform.localScale = Vector3.one;
                buttonPause.transform.localScale = Vector3.zero;
            }
        }

        public override void ShowView(Action _action = null)
        {
            base.ShowView(_action);
            Debug.Log("动画播放进度显示！");

            // The bindings and the Reset handler start here. Close removes the bindings; only
            // Dispose removes the Reset handler.
            animVM.Bind<float>(nameof(animVM.AnimSeekValue), OnSeek);
            animVM.Bind<bool>(nameof(animVM.IsAnimationPlay), PlayAnimation);
            animVM.Reset += OnReset;
        }

 

        public override void UpdateView(object _uiData = null)
        {
            base.UpdateView(_uiData);
            OnListButtonEnable();
            SetUIByModel();
        }

        public override void FreezeView()
        {
            Close();
            base.FreezeView();
        }

        public override void HideView(Action _action = null)
        {
            Close();
            base.HideView(_action);
            if (!string.IsNullOrEmpty(animUIName))
            {
                ManagerCenter.Dispatch(0, "UI_HIDE", animUIName);
            }
           
        }

        /// <summary>
        /// Returns the panel to idle: slider at 0 and play button showing, then Reset and Stop are
        /// invoked on the view model.
        /// </summary>
        private void Close()
        {
            animVM.UnBind<float>(nameof(animVM.AnimSeekValue), OnSeek);
            animVM.UnBind<bool>(nameof(animVM.IsAnimationPlay), PlayAnimation);
            progressSlider.value = 0;
            PlayAnimation(false, false);
            animVM.Reset?.Invoke();
            animVM.Stop?.Invoke();
        }

        public override void Dispose()
        {
            // Stops playback before the base dispose, then removes the bindings and the Reset
            // handler.
            animVM.Stop.Invoke();
            base.Dispose();
            animVM.UnBind<float>(nameof(animVM.AnimSeekValue), OnSeek);
            animVM.UnBind<bool>(nameof(animVM.IsAnimationPlay), PlayAnimation);
            animVM.Reset -= OnReset;
        
        }

        private void OnSeek(float _old, float _new)
        {
            progressSlider.value = _new;
        }

        private void OnReset()
        {
            progressSlider.value = 0;
            animVM.Stop?.Invoke();
        }

        private void OnListButtonEnable()
        {
           var  data = animVM.AnimListInfo;

            // With no data or at most one entry, it plays at once and offers the close button. Two
            // or more entries open the menu, where the chosen cell's Id selects the clip.
            if (data == null || data.InfoList.Count <= 1)
            {
                Play();;
                buttonClose.gameObject.SetActive(true);
                return;
            }
            else
            {
                ShowAnimMenu();
                buttonClose.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 动画菜单显示
        /// </summary>
        private void ShowAnimMenu()
        {
            var list = Singleton<ModelMenuMsgControl>.Instance.GetListByAnimation(animVM.AnimListInfo);
            Singleton<ModelMenuMsgControl>.Instance.SendMsgBy(list, (o) => {
                if (animVM.OnSetAnimClipName != null) {
                    TreeMenuCell treeMenuCell = o as TreeMenuCell;
                    animVM.OnSetAnimClipName(treeMenuCell.treeMenuData.Id);
                }
            });
        }


        /// <summary>
        /// Tracks the UI named by the first animation's Content. For example, with animUIName "A"
        /// and a first entry whose Content is "B", it hides A and shows B; the same name is just
        /// shown again. No data or an empty list hides and clears the current name.
        /// </summary>
        private void SetUIByModel()
        {
            var animData = animVM.AnimListInfo;
            if (animData == null)
            {
                if (!string.IsNullOrEmpty(animUIName))
                {
                    Debug.Log("========关闭名称：" + animUIName);
                    ManagerCenter.Dispatch(0, "UI_HIDE", animUIName);
                    animUIName = null;
                }


                return;
            }

            Debug.Log("========动画数量：" + animData.InfoList.Count);

            Debug.Log(animUIName);
            if (animData != null && animData.InfoList.Count > 0)
            {
                var data = animData.InfoList[0];
                if (animUIName != data.Content)
                {
                    if(!string.IsNullOrEmpty(animUIName))
                    {
                        ManagerCenter.Dispatch(0, "UI_HIDE", animUIName);
                    }
                    
                    animUIName = data.Content;
                    
                }

                if (!string.IsNullOrEmpty(animUIName))
                {
                   
                    ManagerCenter.Dispatch(0, "UI_SHOW", animUIName);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(animUIName))
                {
                    ManagerCenter.Dispatch(0, "UI_HIDE", animUIName);
                    animUIName = null;
                }
            }
        }
        private void Play()
        {
            // Returns early if already playing; otherwise the pause button shows before Play is
            // invoked.
            if (animVM.IsAnimationPlay.Value) return;
            PlayAnimation(false, true);
            animVM.Play?.Invoke();
        }
    }
}
