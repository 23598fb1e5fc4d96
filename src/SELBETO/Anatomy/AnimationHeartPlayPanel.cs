/*
 * Shows the heart animation progress slider and keeps it in sync with AnimationViewModel in both
 * directions. Seek values from the view model move the slider through OnSeek; dragging the slider
 * pauses the animation and writes its value back to both seek properties, and CAM_RAY_ON_UI is
 * dispatched on press and release. Each frame it rescales and repositions itself when the canvas
 * scale factor changes, and any change of EnableAnim hides it.
 */
using DG.Tweening;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    [CustomUIClass("AnimationHeartPlayPanel", typeof(AnimationHeartPlayPanel))]
    public class AnimationHeartPlayPanel : UIViewBase
    {
        protected AnatomyViewModel AnatomyViewModel;
        AnimationViewModel animVM;

        bool isDragSlider;
        Slider progressSlider;
        GameObject uiCanvas;
        CanvasScaler uiCanvasScaler;
        RectTransform rectTran;
        Vector3 anchoredPosition;
        float lastScale;
        CameraBasicData initCameraPos;

        public AnimationHeartPlayPanel()
        {
            UIPath = "Anatomy/SpecialUI";//指定此UI的资源文件的相对资源路径
            UIDisType.mUIViewType = UIViewType.Normal;
            UIDisType.mUIViewMode = UIViewMode.Normal;
            UIDisType.mUIPierceType = UIPierceType.None;
        }
        public override void InitView()
        {
            base.InitView();
            AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();//获取模型数据对象
            animVM = ViewModelBinder.Get<AnimationViewModel>();
            // The view models are fetched here rather than in the constructor, so Dispose depends
            // on InitView having run.
            AnatomyViewModel.Bind<bool>("EnableAnim", OnEnableHeartPlay);
            animVM.Bind<float>("AnimSeekValue", OnSeek);
            animVM.Bind<float>("AnimInvertSeekValue", OnSeek);


            progressSlider = UIObject.transform.FindChildByName<Slider>("Slider");
            uiCanvas = MonoSingleton<UIManager>.Instance.CanvasObject;
            uiCanvasScaler = uiCanvas.GetComponent<CanvasScaler>();
            rectTran = UIObject.GetComponent<RectTransform>();
            anchoredPosition = rectTran.anchoredPosition;
            progressSlider.onValueChanged.AddListener(o =>
            {
                // Only user drags write back; slider moves made by OnSeek are not sent to the view
                // model again, which avoids a feedback loop.
                if (isDragSlider)
                {
                    animVM.AnimInvertSeekValue.Value = o;
                    animVM.AnimSeekValue.Value = o;
                }
            });
            //进度条按下开始拖动进度条，进度条抬起结束拖动进度条
            RegistButtonEvent(progressSlider.gameObject, EventTriggerType.OnDown, (o) =>
            {
                isDragSlider = true;
                animVM.Pause();
                // Raised on press and lowered again on release, so the flag is true only while the
                // slider is held.
                ManagerCenter.Dispatch(1, "CAM_RAY_ON_UI", true);
            });

            RegistButtonEvent(progressSlider.gameObject, EventTriggerType.OnUp, (o) =>
            {
                isDragSlider = false;                
                ManagerCenter.Dispatch(1, "CAM_RAY_ON_UI", false);
            });
        }

        private void OnSeek(float _old, float _new)
        {
            Debug.Log(_new);
            if (progressSlider != null)
            {
               
                progressSlider.value = _new;
            }
        }

        /// <summary>
        /// 说明播放
        /// </summary>
        void OnEnableHeartPlay(bool _oldEnable, bool _newEnable)
        {
            // Both arguments are ignored: any change of EnableAnim hides this panel.
            MonoSingleton<UIManager>.Instance.HideUI("AnimationHeartPlayPanel", null);
        }

        public override void Update()
        {
            base.Update();
            // lastScale starts at 0, so the first Update lays the panel out whenever the scale
            // factor is non-zero.
            if (lastScale != uiCanvasScaler.scaleFactor)
            {
                // Scale is 0.8 times the factor up to 1, 0.75 above 1 up to 1.8, and 0.65 above
                // that; for example 0.5 gives 0.4, 1.5 gives 0.75 and 2 gives 0.65.
                float widthScale = uiCanvasScaler.scaleFactor * 0.8f;
                if (uiCanvasScaler.scaleFactor > 1 && uiCanvasScaler.scaleFactor <= 1.8f)
                {
                    widthScale = 0.75f;
                }
                else if (uiCanvasScaler.scaleFactor > 1.8f)
                {
                    widthScale = 0.65f;
                }
                Debug.Log(widthScale);
                // The x offset is half the panel width times the same scale, with a fixed y of
                // -950.
                rectTran.anchoredPosition = new Vector3(rectTran.rect.width / 2 * widthScale, -950f, 0);

                rectTran.localScale = widthScale * Vector3.one;

                lastScale = uiCanvasScaler.scaleFactor;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            AnatomyViewModel.UnBind<bool>("EnableAnim", OnEnableHeartPlay);
            animVM.UnBind<float>("AnimSeekValue", OnSeek);
            animVM.UnBind<float>("AnimInvertSeekValue", OnSeek);
        }
    }
}
