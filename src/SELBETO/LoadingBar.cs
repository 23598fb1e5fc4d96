using UnityEngine;
using UnityEngine.UI;

namespace SELBETO
{
    /// <summary>
    /// 加载进度条：挂在 Resources 预制体 "LoadingBar" 上，唤醒时注册为 IProgressBar
    /// </summary>
    public class LoadingBar : MonoBehaviour, IProgressBar
    {
        private string info = string.Empty;
        private float progress;
        private Slider slider;
        private Text infoText;

        public string Info
        {
            get { return info; }
            set
            {
                info = value;
                if (infoText != null)
                {
                    infoText.text = value;
                }
            }
        }

        /// <summary>
        /// Kept between 0 and 1 and mirrored on the bar's slider when the prefab has one.
        /// </summary>
        public float Progress
        {
            get { return progress; }
            set
            {
                progress = Mathf.Clamp(value, 0f, 1f);
                if (slider != null)
                {
                    slider.value = progress;
                }
            }
        }

        private void Awake()
        {
            slider = GetComponentInChildren<Slider>();
            infoText = GetComponentInChildren<Text>();
            // The bar is a global service, so it lives across scene loads like the install root.
            DontDestroyOnLoad(gameObject);
            // SimpleContext keeps the first registration, so a second bar does not replace this one.
            SimpleContext.Regist<IProgressBar>(this);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(SimpleContext.Get<IProgressBar>(), this))
            {
                SimpleContext.Remove<IProgressBar>();
            }
        }
    }
}
