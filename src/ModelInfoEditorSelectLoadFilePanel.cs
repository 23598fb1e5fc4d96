/*
 * A panel with two load choices, and both close the panel afterwards. Button_loadInfo asks the
 * IZIP service for a folder and, if one was chosen, loads it through AnatomyManager.
 * Button_loadZip asks for a file, keeps only its file name, and opens ReadZipAssetWindow with that
 * name when it contains ".zip".
 */
using UnityEngine;

using SELBETO;
using SELBETO.UI;
using SELBETO.Anatomy;

[CustomUIClass("ModelInfoEditorSelectLoadFilePanel", typeof(ModelInfoEditorSelectLoadFilePanel))]
public class ModelInfoEditorSelectLoadFilePanel : ModelZipUIViewBase
{
	public override void InitView ()
	{
		base.InitView ();

		RegistButtonClickEvent ("Button_loadInfo", (p) => {
			string selectZipPath = SimpleContext.Get<IZIP>().SelectZipFolder();

			if(!string.IsNullOrEmpty(selectZipPath)){
				MonoSingleton<AnatomyManager>.Instance.Load(selectZipPath);
			}
			
			MonoSingleton<UIManager>.Instance.HideUI("ModelInfoEditorSelectLoadFilePanel", null);
		});

		RegistButtonClickEvent ("Button_loadZip", (p) => {
			string selectUnzipPath = System.IO.Path.GetFileName(SimpleContext.Get<IZIP>().SelectUnzipFile());
			if (selectUnzipPath.Contains (".zip")) {
				ManagerCenter.Dispatch (MANID.MAN_COMMON, "UI_SHOW", new MessageData<object, object>("ReadZipAssetWindow",selectUnzipPath));
			}
			MonoSingleton<UIManager>.Instance.HideUI("ModelInfoEditorSelectLoadFilePanel", null);
		});

	}


}
