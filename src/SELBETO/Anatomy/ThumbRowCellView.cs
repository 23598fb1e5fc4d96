/*
 * Shows one thumbnail row. SetData writes the name and starts loading the image found at
 * LoadModelPath plus the data's Path, and the loaded sprite goes on the child Image named thumb.
 * Awake must run first to cache the view model and that Image.
 */
using EnhancedUI.EnhancedScroller;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

namespace SELBETO.Anatomy
{
    public class ThumbRowCellView : MonoBehaviour
    {
        public ThumbListController controller;
        public Text text;

        private IFileOperation fileOperation;
        private AnatomyViewModel anatomyViewModel;
        private Image thumb;
        Coroutine loadSprite;
        private void Awake()
        {
            fileOperation = SimpleContext.Get<IFileOperation>();
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            thumb = transform.FindChildByName<Image>("thumb");
        }

        public void SetData(ThumbData data)
        {
            if (data != null)
            {
                text.text = data.Name;
                string url = anatomyViewModel.LoadModelPath + "/" + data.Path;
                // A reused row stops its previous load first, so an older image cannot arrive
                // after the newer one and overwrite it.
                if (loadSprite != null)
                {
                    StopCoroutine(loadSprite);
                    loadSprite = null;
                }
                loadSprite = StartCoroutine(LoadSprite(url, (sprite) =>
                {
                    thumb.sprite = sprite;
                }));
                
            }
        }

        private IEnumerator LoadSprite(string url, Action<Sprite> _action)
        {
            using (WWW _www = new WWW(url))
            {
                yield return _www;

                // On a load error the callback is not called, and the row keeps whatever sprite it
                // had.
                if (_www.error == null)
                {
                    if (_action != null)
                    {
                        Sprite sprite = ImageUtil.Byte2Sprite(_www.bytes);
                        _action(sprite);
                    }
                }
            }
        }

    }

}
