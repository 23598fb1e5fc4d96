/*
 * Builds a popup list of animation thumbnails, one clickable item per AnimationInfo, and reports
 * the chosen item's Id through the animation view model. InitView must run first, because it
 * caches the view models, the item prefab, the content parent and the close handler. UpdateView
 * hands the list to the LoadData coroutine, which builds one item per frame unless the same list
 * instance was the last one loaded. Built items are kept in list so Clear can destroy them on the
 * next rebuild or on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    [CustomUIClass("ThumbListPanel", typeof(ThumbListPanel))]
    public class ThumbListPanel : AnimationUIViewBase
    {
        private Button button_close;
        private GameObject thumbItem;
        private Transform thumbParent;

        private AnatomyViewModel anatomyViewModel;
        private AnimationViewModel animVM;
        private AnimationListInfo thumbListInfo;
        public ThumbListPanel() : base()
        {
            UIDisType.mUIViewType = UIViewType.Popup;
            UIDisType.mUIViewMode = UIViewMode.Normal;
            UIDisType.mUIPierceType = UIPierceType.WithBg;
        }

        private List<GameObject> list = new List<GameObject>();

        public override void InitView()
        {
            base.InitView();
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            animVM = ViewModelBinder.Get<AnimationViewModel>();

            thumbItem = Resources.Load<GameObject>("ThumbItem");
            thumbParent = UIObject.transform.FindChildByName("Scroll View/Viewport/Content");

            button_close = UIObject.transform.FindChildByName<Button>("Image/Button_关闭");
            button_close.onClick.AddListener(delegate
            {
                HideSelf();
            });
        }

       
        public override void UpdateView(object _uiData = null)
        {
            // _uiData has to be an AnimationListInfo: the as cast gives null for anything else,
            // and the next line then throws when it reads InfoList.
            thumbListInfo = _uiData as AnimationListInfo;
            Debug.Log("000000000000000000000000000 === " + thumbListInfo.InfoList.Count);
            // The coroutine runs on the UIManager singleton, so it keeps going after this panel is
            // hidden.
            MonoSingleton<UIManager>.Instance.StartCoroutine(LoadData(thumbListInfo.InfoList));
        }

        public override void Dispose()
        {
            thumbParent = null;
            thumbItem = null;
            Clear();
            base.Dispose();
        }

        public override void HideView(Action _action = null)
        {
            base.HideView(_action);
        }

        private void Clear()
        {
            for (int i = 0; i < list.Count; i++)
            {
                // DestroyImmediate removes the old items at once, so they are gone before LoadData
                // instantiates the new ones in the same frame.
                GameObject.DestroyImmediate(list[i]);
            }
            list.Clear();
        }

        private List<AnimationInfo> lastData;

        private IEnumerator LoadData(List<AnimationInfo> _data)
        {
            Debug.Log("11111111111111111111111111 === " + _data.Count);
            // Equals on two lists compares references. Passing the same instance again does
            // nothing, even if its contents changed, while a new list with identical items is
            // rebuilt.
            if (Equals(lastData, _data))
            {
                yield break;
            }
            Clear();
            for (int i = 0; i < _data.Count; i++)
            {
                GameObject _item = GameObject.Instantiate(thumbItem);
                // Setting parent keeps the world transform, so the next two lines reset local
                // position and scale under the content.
                _item.transform.parent = thumbParent;
                _item.transform.localPosition = Vector3.zero;
                _item.transform.localScale = Vector3.one;

                Image thumb = _item.transform.FindChildByName<Image>("thumb");
                Text label = _item.transform.FindChildByName<Text>("label");
                label.text = _data[i].Name;

                // For example, LoadModelPath "Models" and Path "walk.png" give "Models/walk.png";
                // the file is read synchronously and turned into a sprite.
                string url = anatomyViewModel.LoadModelPath + "/" + _data[i].Path;
                // The Id is copied into a local declared inside the loop, so each click handler
                // keeps its own item's Id.
                string _id = _data[i].Id;
                Sprite sprite = ImageUtil.Byte2Sprite(FileUtil.ReadFileWithByte(url));
                thumb.sprite = sprite;
                // The coroutine yields one frame per item, so a long list is built across frames
                // instead of stalling a single frame.
                yield return null;

                _item.GetComponent<Button>().onClick.AddListener(delegate
                {
                    animVM.OnSetAnimClipName?.Invoke(_id);

                    HideSelf();
                });
                list.Add(_item);
            }
            // lastData is recorded only after every item is built, so if the coroutine stops
            // early, the next call with the same list rebuilds it.
            lastData = _data;
        }

        private IEnumerator LoadSprite(string url, Action<Sprite> _action)
        {
            url = "file:///" + url;
            using (WWW _www = new WWW(url))
            {
                yield return _www;

                if (_www.error == null)
                {
                    if (_action != null)
                    {
                        Sprite sprite = ImageUtil.Byte2Sprite(_www.bytes);
                        _action(sprite);
                    }
                    else
                    {
                        Debug.Log("动画缩略图加载失败！！");
                        Debug.Log(_www.error);
                    }
                }

            }
        }

        private IEnumerator LoadTexture(string url, Action<Texture2D> _action)
        {
            url = "file:///" + url;
            using (WWW _www = new WWW(url))
            {
                yield return _www;

                if (_www.error == null)
                {
                    if (_action != null)
                    {
                        _action(_www.texture);
                    }
                    else
                    {
                        Debug.Log("动画缩略图加载失败！！");
                        Debug.Log(_www.error);
                    }
                }

                _www.Dispose();
            }
        }
    }
}
