using System;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 视频控制器接口：VideoPlayerWindow 通过它打开、播放、暂停、跳转视频
    /// </summary>
    public interface IVideoController
    {
        bool IsPlaying { get; }

        bool IsPause { get; }

        /// <summary>
        /// Length in milliseconds (0 while unknown).
        /// </summary>
        float GetMediaLength { get; }

        /// <summary>
        /// Gets the play position from 0 to 1.
        /// </summary>
        Action<float> OnMediaPositionChanged { set; }

        /// <summary>
        /// Gets the play time in milliseconds.
        /// </summary>
        Action<float> OnMediaTimeChanged { set; }

        /// <summary>
        /// The object inside the window that shows the video.
        /// </summary>
        GameObject GetVideoPanel(GameObject _window);

        void OnInit();

        void OnUpdate();

        bool OnOpenAndPlay(string _path);

        void OnPlay();

        void OnPause();

        void OnSeek(float _position);

        void OnClose();
    }
}
