/*
 * Shows a popup that names a file and runs a stored confirm action when OK is pressed. The action
 * is set either by ShowView's argument or by Arg2 of a MessageData passed to UpdateView, and
 * whichever of the two runs later wins. Button_ok runs the action if one is set and then hides the
 * window, while Button_back only hides it.
 */
using UnityEngine;

using SELBETO;
using SELBETO.UI;




/// <summary>
/// 医学解剖室，询问是否删除标本  时使用
/// </summary>
[CustomUIClass ("AskDeletWindow", typeof(AskDeletWindow))]
public class AskDeletWindow : ModelZipUIViewBase
{


	/// <summary>
	/// 点击确认时的行为
	/// </summary>
	System.Action ConfirmButtonAction;
	private UnityEngine.UI.Text zipFileName;

	public override void InitView ()
	{
		base.InitView ();

		zipFileName = Util.FindChildTrans (UIObject, "Image/TextName").GetComponent <UnityEngine.UI.Text >();


		RegistButtonClickEvent ("Button_ok", (p) => {
			if(ConfirmButtonAction!=null){
				ConfirmButtonAction ();
			}
			MonoSingleton<UIManager>.Instance.HideUI("AskDeletWindow", null);
		});

		RegistButtonClickEvent ("Button_back", (p) => {
			MonoSingleton<UIManager>.Instance.HideUI("AskDeletWindow", null);
		});
	}

	public override void UpdateView (object _uiData = null)
	{
		base.UpdateView (_uiData);

		// This is an exact type match, so a subclass or another MessageData shape goes to the else
		// branch. That branch casts the raw argument to string, so any other non-string payload
		// throws InvalidCastException.
		if (UIData.GetType()==typeof(MessageData<object, System.Action >)) {

			MessageData<object,System.Action > data = UIData as MessageData<object, System.Action>;
			// Arg1 must be a string or null; any other type makes this cast throw.
			zipFileName.text =(string)data.Arg1; 
			ConfirmButtonAction = data.Arg2;

		} else {
			zipFileName.text = (string)_uiData;
		}
	}


	/// <summary>
	/// UI_SHOW hands the confirm action in as the show callback: it is kept for Button_ok, not run on show.
	/// </summary>
	public override void ShowView (System.Action _action = null)
	{
		base.ShowView (null);
		ConfirmButtonAction = _action;
	}

	public override void Dispose ()
	{
		base.Dispose ();
		// Dropping the action here means a disposed window keeps no reference to the caller's
		// delete logic.
		ConfirmButtonAction = null;
	}

}
