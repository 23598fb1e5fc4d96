using System;
using System.IO;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 视频控制器：打开、播放、暂停、跳转视频，按播放时间回调进度（毫秒）
    /// </summary>
    public class VideoController : IVideoController
    {
        private const string VIDEO_PANEL = "VideoPanel";

        private string videoPath;
        private bool isOpened;
        private bool isPlaying;
        private bool isPause;
        /// <summary>
        /// Play time and length in milliseconds. The length stays 0 while it is not known.
        /// </summary>
        private float time;
        private float length;

        public bool IsPlaying
        {
            get { return isPlaying; }
        }

        public bool IsPause
        {
            get { return isPause; }
        }

        public float GetMediaLength
        {
            get { return length; }
        }

        /// <summary>
        /// Gets the play position from 0 to 1 (0 while the length is unknown).
        /// </summary>
        public Action<float> OnMediaPositionChanged { private get; set; }

        /// <summary>
        /// Gets the play time in milliseconds.
        /// </summary>
        public Action<float> OnMediaTimeChanged { private get; set; }

        /// <summary>
        /// The window's child named "VideoPanel" shows the picture; the window itself when it has none.
        /// </summary>
        public GameObject GetVideoPanel(GameObject _window)
        {
            Transform _panel = Util.FindChildTrans(_window, VIDEO_PANEL);
            return _panel != null ? _panel.gameObject : _window;
        }

        public void OnInit()
        {
            OnClose();
        }

        /// <summary>
        /// Advances the play time by the frame time and reports it; stops at the end when the
        /// length is known.
        /// </summary>
        public void OnUpdate()
        {
            if (!isPlaying)
            {
                return;
            }
            time += Time.deltaTime * 1000f;
            if (length > 0 && time >= length)
            {
                time = length;
                isPlaying = false;
                isPause = true;
            }
            Report();
        }

        /// <summary>
        /// Opens a file (or URL) and starts at its beginning. False when the file does not exist.
        /// </summary>
        public bool OnOpenAndPlay(string _path)
        {
            OnClose();
            bool _isUrl = _path.StartsWith("http://") || _path.StartsWith("https://");
            string _file = _path.StartsWith("file://") ? new Uri(_path).LocalPath : _path;
            if (!_isUrl && !File.Exists(_file))
            {
                Debug.LogWarning("视频不存在：" + _path);
                return false;
            }
            videoPath = _path;
            isOpened = true;
            isPlaying = true;
            isPause = false;
            Debug.Log("播放视频：" + videoPath);
            Report();
            return true;
        }

        public void OnPlay()
        {
            if (!isOpened)
            {
                return;
            }
            if (length > 0 && time >= length)
            {
                time = 0;
            }
            isPlaying = true;
            isPause = false;
        }

        public void OnPause()
        {
            if (!isPlaying)
            {
                return;
            }
            isPlaying = false;
            isPause = true;
        }

        /// <summary>
        /// Jumps to _position (0 to 1) of the length; nothing happens while the length is unknown.
        /// </summary>
        public void OnSeek(float _position)
        {
            if (!isOpened || length <= 0)
            {
                return;
            }
            time = Mathf.Clamp(_position, 0f, 1f) * length;
            Report();
        }

        public void OnClose()
        {
            videoPath = null;
            isOpened = false;
            isPlaying = false;
            isPause = false;
            time = 0;
            length = 0;
        }

        private void Report()
        {
            if (OnMediaTimeChanged != null)
            {
                OnMediaTimeChanged(time);
            }
            if (OnMediaPositionChanged != null)
            {
                OnMediaPositionChanged(length > 0 ? time / length : 0f);
            }
        }
    }
}
