using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 截屏管理器：帧末读取屏幕像素，生成图片交给回调
    /// </summary>
    public class ImageManager : MonoSingleton<ImageManager>
    {
        private Texture2D captureTexture;
        private Sprite captureSprite;

        /// <summary>
        /// Captures the whole screen. See Capture(Camera, bool, Action).
        /// </summary>
        public void Capture(bool showUI, Action<object> done = null)
        {
            Capture(null, showUI, done);
        }

        /// <summary>
        /// At the end of the frame reads the screen (or the camera's part of it) into a texture and
        /// hands a Sprite of it to done. With showUI false the canvases are switched off for that
        /// frame. Without done the picture is shown in ImageShowWinow.
        /// </summary>
        public void Capture(Camera cam, bool showUI, Action<object> done)
        {
            StartCoroutine(CaptureAtEndOfFrame(cam, showUI, done));
        }

        /// <summary>
        /// Releases the last captured picture (ImageShowWinow calls this when it closes).
        /// </summary>
        public void ClearCapture()
        {
            if (captureSprite != null)
            {
                Destroy(captureSprite);
            }
            if (captureTexture != null)
            {
                Destroy(captureTexture);
            }
            captureSprite = null;
            captureTexture = null;
        }

        private IEnumerator CaptureAtEndOfFrame(Camera cam, bool showUI, Action<object> done)
        {
            List<Canvas> hiddenCanvases = new List<Canvas>();
            if (!showUI)
            {
                foreach (Canvas _canvas in FindObjectsOfType<Canvas>())
                {
                    if (_canvas.enabled)
                    {
                        _canvas.enabled = false;
                        hiddenCanvases.Add(_canvas);
                    }
                }
            }
            yield return new WaitForEndOfFrame();

            Rect _rect = cam != null ? cam.pixelRect : new Rect(0, 0, Screen.width, Screen.height);
            int _width = Mathf.Max(1, (int)_rect.width);
            int _height = Mathf.Max(1, (int)_rect.height);
            // The previous picture is not destroyed here: a window may still show it.
            captureTexture = new Texture2D(_width, _height);
            captureTexture.ReadPixels(new Rect(_rect.x, _rect.y, _width, _height), 0, 0);
            captureTexture.Apply();
            captureTexture.name = "Capture";
            captureSprite = Sprite.Create(captureTexture, new Rect(0, 0, _width, _height), new Vector2(0.5f, 0.5f));

            foreach (Canvas _canvas in hiddenCanvases)
            {
                if (_canvas != null)
                {
                    _canvas.enabled = true;
                }
            }

            if (done != null)
            {
                done(captureSprite);
            }
            else
            {
                MonoSingleton<UIManager>.Instance.ShowUIView<ImageShowWinow>(captureSprite);
            }
        }
    }
}
