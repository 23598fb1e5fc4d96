/*
 * Login screen. The constructor instantiates the LoginPanel prefab under the UI canvas and
 * pre-fills the input with the author ID saved in PlayerPrefs. Every later edit is mirrored into
 * AnatomyViewModel.AuthorID. The button does nothing but invoke ButtonAction, which the owner
 * sets. SetError writes to the child Text named error, and Dispose destroys the panel object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
	/// <summary>
	/// 登陆框
	/// </summary>
	public class LoginPanel : IDisposable
	{
		public Action ButtonAction;
		private InputField inputfield;
		private Button button;
		private GameObject UIObject;
		protected AnatomyViewModel AnatomyViewModel;
		private Text error;
		public LoginPanel()
		{
			this.AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
			OnCreate();
		}

		void OnCreate()
		{
			UIObject = UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("UI/LoginPanel"));
			RectTransform _rectTransform = UIObject.GetComponent<RectTransform> ();
			// Makes the panel fill its parent: anchors from 0 to 1 with a zero size delta.
			_rectTransform.SetInsetAndSizeFromParentEdge (RectTransform.Edge.Left, 0, 0); 
			_rectTransform.SetInsetAndSizeFromParentEdge (RectTransform.Edge.Top, 0, 0); 
			_rectTransform.anchorMin = Vector2.zero;
			_rectTransform.anchorMax = Vector2.one;
			_rectTransform.sizeDelta = new Vector2 (0, 0);
			SELBETO.UI.UIUtil.AnchorUIChild (MonoSingleton<UIManager>.Instance.CanvasObject, UIObject);
			inputfield = UIObject.GetComponentInChildren<InputField> ();
			button = UIObject.GetComponentInChildren<Button> ();
			error = UIObject.transform.FindChildByName<Text> ("error");
			string _s = PlayerPrefs.GetString ("SELBETO.AuthorID");
			if (!string.IsNullOrEmpty (_s)) {
				inputfield.text = _s;
				AnatomyViewModel.AuthorID = _s;
			}
			inputfield.onValueChanged.AddListener (s =>  {
                // Non-empty input is trimmed, so " abc " sets abc. An empty string is stored as it
                // is.
                if (!string.IsNullOrEmpty(s)) {
                    AnatomyViewModel.AuthorID = s.Trim();
                }else{
                    AnatomyViewModel.AuthorID = s;
                }
			});
			// ButtonAction is read at click time, so it can be assigned after construction.
			button.onClick.AddListener(() => {
				if(ButtonAction!= null)
				{
					ButtonAction();
				}
			});
			

		}

		/// <summary>
		/// 请求错误的信息展示
		/// </summary>
		/// <param name="_error"></param>
		public void SetError(string _error)
		{
			error.text = _error;
		}








		#region IDisposable Support
		private bool disposedValue = false; // 要检测冗余调用

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				// Dispose(false) clears nothing but still marks the panel disposed, so a later
				// Dispose() does nothing.
				if (disposing)
				{
					ButtonAction = null;
					inputfield = null;
					button = null;
					UnityEngine.Object.Destroy (UIObject);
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
