/*
 * Holds the bindable animation state shared by the animation UI and playback: play flag, clip and
 * display names, seek ratios and action hooks.
 */
using System;
using Loxodon.Framework.Observables;

namespace SELBETO.Anatomy
{
    public class AnimationViewModel : ViewModelBase
    {
        public BindableProperty<bool> IsAnimationPlay = new BindableProperty<bool>();

        public BindableProperty<string> AnimClipName = new BindableProperty<string>();

        public BindableProperty<string> AnimName = new BindableProperty<string>();

        //动画播放进度比例
        public BindableProperty<float> AnimSeekValue = new BindableProperty<float>();
        public BindableProperty<float> AnimInvertSeekValue = new BindableProperty<float>();

        /// <summary>
        /// Plain delegate hooks that stay null until something assigns them; invoking an unassigned
        /// one throws.
        /// </summary>
        public Action Play;
        public Action Stop;
        public Action Pause; 
        public Action Reset;

        public Action<string> OnSetAnimClipName;
        public AnimationListInfo AnimListInfo;
    }

}
