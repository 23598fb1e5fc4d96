/*
 * A popup that shows a string in an input field: UpdateView casts its payload to string and puts
 * it in the field, and both buttons simply hide the window. Two private helpers read and write
 * modelConfigItem.dat in the streaming assets folder.
 */
using System.Collections.Generic;
using UnityEngine;
using SELBETO;
using SELBETO.UI;


[CustomUIClass ("ConfigFileNameWindow", typeof(ConfigFileNameWindow))]
public class ConfigFileNameWindow : ModelZipUIViewBase
{
	private UnityEngine.UI.InputField content;

	private List<string> totalContent = new List<string> ();
	public override void InitView ()
	{
		base.InitView ();

		content = Util.FindChildTrans (UIObject, "InputField").GetComponent <UnityEngine.UI.InputField >();

		RegistButtonEvent ("Button_ok", EventTriggerType.OnClick, (p) => {
			MonoSingleton<UIManager>.Instance.HideUI("ConfigFileNameWindow", null);

		});

		RegistButtonEvent ("Button_close", EventTriggerType.OnClick, (p) => {
			MonoSingleton<UIManager>.Instance.HideUI("ConfigFileNameWindow", null);
		});
	}
	public override void ShowView (System.Action _action = null)
	{
		base.ShowView (_action);
	}


	public override void UpdateView (object _uiData = null)
	{
		base.UpdateView (_uiData);
			// A payload that is not a string makes this cast throw InvalidCastException.
			string iniString = (string)_uiData;
			content.text = iniString;

	}

	/// <summary>
	/// Reads the config file uncompressed, shows it in the field and returns the same text.
	/// </summary>
	string ConfigContent(){
		string iniString = FileUtil.ReadFileNoCompress(UnityEngine.Application.streamingAssetsPath +"/modelConfigItem.dat");
		Debug.Log(iniString);
		content.text = iniString;
		return iniString;
	}


	/// <summary>
	/// Overwrites the file with one line per entry of totalContent; an empty list leaves the file
	/// untouched.
	/// </summary>
	void UpdateConfig (){
		if (totalContent.Count > 0) {
			System.IO.File.WriteAllLines (UnityEngine.Application.streamingAssetsPath +"/modelConfigItem.dat", totalContent.ToArray ());
		}
	}
}
