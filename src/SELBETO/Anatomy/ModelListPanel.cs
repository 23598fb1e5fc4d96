/*
 * Scrollable list of models built from an ExamineResInfoList. The constructor runs OnCreate as a
 * coroutine on UIManager. For each entry, OnCreate clones the template Button_item, labels the
 * clone with the entry's name and wires its click to ButtonAction with the entry's Id. It then
 * waits for that entry's preview image before making the next clone. Show and Hide toggle the
 * panel. Dispose destroys the panel and the clones.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using SELBETO.UI;

namespace SELBETO.Anatomy
{
	public class ModelListPanel : IDisposable 
	{
		public Action<string> ButtonAction;

		private GameObject UIObject;
		private GameObject buttonItem;

		protected AnatomyViewModel AnatomyViewModel;
		private List<GameObject> itemList = new List<GameObject> ();

		private ExamineResInfoList resInfoList;


		public ModelListPanel(ExamineResInfoList _resInfoLis)
		{
			this.AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
			resInfoList = _resInfoLis;
			// StartCoroutine runs OnCreate at once up to its first yield. So the panel and the
			// first item exist when the constructor returns, and later items appear as each
			// preview finishes.
			MonoSingleton<UIManager>.Instance.StartCoroutine (OnCreate ());
		}

		public IEnumerator OnCreate()
		{
			UIObject = UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("UI/ModelListPanel"));
			UIUtil.AnchorUIChild (MonoSingleton<UIManager>.Instance.CanvasObject, UIObject);
			buttonItem = UIObject.transform.FindChildByName ("Scroll View/Viewport/Content/Button_item").gameObject;
			for (int i = 0; i < resInfoList.InfoList.Count; i++) {
				GameObject _item = UnityEngine.Object.Instantiate (buttonItem);
				_item.transform.parent = buttonItem.transform.parent;
				_item.transform.localScale = Vector3.one;
				_item.transform.localPosition = Vector3.zero;
				_item.SetActive (true);
				itemList.Add (_item);
				// Copied into a local so that each click closure keeps its own Id instead of
				// sharing the loop variable.
				string _id = resInfoList.InfoList [i].Id;
				_item.GetComponentInChildren<Text> ().text = resInfoList.InfoList[i].Name;
				_item.GetComponent<Button> ().onClick.AddListener (() => {
					Debug.Log(_id);
					if (ButtonAction != null) {
						ButtonAction(_id);
					}
				});
            
				Image _icon = _item.transform.FindChildByName<Image> ("icon");
				// For example, RootPath /data, author a1 and Id m7 give
				// /data/a1/m7/model/preview.png.
				string _path = AnatomyViewModel.RootPath + "/" + AnatomyViewModel.AuthorID + "/" + resInfoList.InfoList [i].Id + "/model/preview.png";
				// Waiting here loads previews one at a time, in list order.
				yield return MonoSingleton<UIManager>.Instance.StartCoroutine (loadSprite (_path, sprite =>{
					_icon.sprite = sprite;
				}));

			}
		}

		public void Show()
		{
			UIObject.SetActive (true);
		}

		public void Hide()
		{
			UIObject.SetActive (false);
		}

		/// <summary>
		/// 加载图片精灵
		/// </summary>
		/// <returns>The sprite.</returns>
		/// <param name="_path">Path.</param>
		/// <param name="_action">Action.</param>
		IEnumerator loadSprite(string _path,Action<Sprite> _action)
		{

			using (WWW _www = new WWW (_path)) {
				Debug.Log ("缩略图路径"+_path);
				while(!_www.isDone)
				{
					yield return null;
				}
				yield return _www ;
				// On an error the message is only logged, and the icon keeps the sprite it had in
				// the template.
				if(_www.error == null)
				{
					if (_action != null) {
						Sprite _sprite = ImageUtil.Byte2Sprite (_www.bytes);
						_action(_sprite);
					}

				}else{
					Debug.Log (_www.error);
				}

			}
		}


		#region IDisposable Support
		private bool disposedValue = false; // 要检测冗余调用

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					
					GameObject.Destroy (UIObject);
					UIObject = null;
					buttonItem = null;
					// The panel object and the cloned item buttons are destroyed here. A second call does nothing.
					for (int i = 0; i < itemList.Count; i++) {
						GameObject.DestroyImmediate (itemList[i]);
					}
					itemList.Clear ();
					resInfoList = null;
				}
				disposedValue = true;
			}
		}

		// 添加此代码以正确实现可处置模式。
		public void Dispose()
		{
			// 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
			Dispose(true);
		}
		#endregion
	}

}
