/*
 * Builds a row of UI buttons from a list of name, icon and callback entries. It clones one
 * template button per entry and tracks the clones so they can be removed together.
 * CreateButtonList calls CreateButton for each clone, and calls SetButtonSprite for entries that
 * have an icon path. Clear destroys the clones and empties both lists, and Dispose clears and then
 * drops the lists.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// 动态生成按钮action.
/// </summary>
namespace SELBETO
{
	public class ButtonActionBase{
		public string Name;
		public Sprite Icon;
		public string IconPath;
		/// <summary>
		/// Called with null when the generated button is clicked; if Action is null, the click does
		/// nothing.
		/// </summary>
		public Action<object> Action;//别的参数啥的。

		public ButtonActionBase(){
	
		}

		public ButtonActionBase(string _name,string _iconPath,Action<object> _action){
			Name = _name;
			IconPath = _iconPath;
			Action = _action;
		}
	}

	/// <summary>
	/// 动态生成按钮,数字类型.返回值为该物体身上的T类型 也就是button action中的UI对象了!
	/// </summary>
	public class DynamicButton<T> : IDisposable where T:ButtonActionBase//T有约束的样子
	{		
		public GameObject Button;
		public List<T> buttonActions;
		private List<GameObject> buttonList;
		/// <summary>
		/// Initializes a new instance of the <see cref="SELBETO.DynamicButton`1"/> class.
		/// </summary>
		public DynamicButton()
		{
			buttonActions = new List<T>();
			buttonList = new List<GameObject>();
		}
		/// <summary>
		/// 使用已有的对象生成按钮列表
		/// </summary>
		/// <param name="_btn">Button.</param>
		/// <param name="_btnActions">Button actions.</param>
		public DynamicButton(GameObject _btn,List<T> _btnActions)
		{
			buttonActions = new List<T>();
			buttonList = new List<GameObject>();
			Button = _btn;
			// Keeps the caller's list by reference, so a later Clear empties that same list.
			buttonActions = _btnActions;
		}
		public void Clear(){
			for(int i=0;i<buttonList.Count;i++){
				UnityEngine.Object.Destroy(buttonList[i]);
			}
			buttonList.Clear();
			buttonActions.Clear();
		}

		public void Dispose(){
			Clear();
			buttonList = null;
			buttonActions = null;
		}



		#region  创建Button Private

		/// <summary>
		/// 生成按钮.
		/// </summary>
		/// <returns>The button.</returns>
		protected virtual GameObject CreateButton(GameObject _ori){
			// The clone goes under the template's parent with local position, rotation and scale
			// reset, and it is activated even if the template is hidden.
			GameObject o = UnityEngine.Object.Instantiate(_ori) as GameObject;
			o.transform.SetParent(_ori.transform.parent);
			o.transform.localPosition = Vector3.zero;
			o.transform.localEulerAngles = Vector3.zero;
			o.transform.localScale = Vector3.one;
			o.SetActive(true);
			return o;
		}

		#endregion

		#region Public

		/// <summary>
		/// Needs Button set to a template that has a Text in its children and a Button component on
		/// itself.
		/// </summary>
		public virtual void CreateButtonList() {
			if(buttonActions!=null && buttonActions.Count>0){
				for(int i=0;i<buttonActions.Count;i++){
					GameObject o = CreateButton(Button);
					o.transform.GetComponentInChildren<UnityEngine.UI.Text>().text = buttonActions[i].Name;
					// Copied into a local so each click listener keeps its own entry, since a
					// lambda reading buttonActions[i] would see the shared loop variable after the
					// loop ends.
					ButtonActionBase _btnAction = buttonActions[i];
					o.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
						if (_btnAction.Action !=null){
							_btnAction.Action(null);
						}
					});
					buttonList.Add(o);

					if(!string.IsNullOrEmpty(buttonActions[i].IconPath)){
						SetButtonSprite(o,buttonActions[i].IconPath);
					}
				}
			}
		}

		/// <summary>
		/// 设置按钮的图片.
		/// </summary>
		/// <param name="_btn">Button object,not script.</param>
		/// <param name="_iconPath">Icon path.</param>
		protected virtual void SetButtonSprite(GameObject _btn,string _iconPath){
			// The RawImage is searched only under the clone's first child; if there is none, the
			// icon is skipped.
			UnityEngine.UI.RawImage img = _btn.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.RawImage>();
			if(null == img){
				return;
			}
			Texture _sprite = Resources.Load<Texture>(_iconPath);

			img.texture = _sprite;
		}

		#endregion



	}
}
