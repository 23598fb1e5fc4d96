/*
 * Sets up the editor: Awake registers the IZIP service, a KeyRayCast is installed as the RayCast,
 * and each frame rescales the canvas and drives the raycast.
 */
using UnityEngine;
using SELBETO;
using SELBETO.Anatomy;

/// <summary>
///  模型漫游器应用的入口
/// </summary>
public class ModelToolEditorGameInstall : AnatomyGameInstall {

	private RayCast rayCast;

	protected override void Awake(){
		base.Awake ();
		SimpleContext.Regist<IZIP>(new AssetZipMgr());
	}

	protected override void RegistRayCast (){
		SimpleContext.Regist<RayCast> (new KeyRayCast ());
		rayCast = SimpleContext.Get<RayCast> ();
		Debug.Log ("注册编辑射线"+rayCast.GetType());
	}

	protected override void Update (){
		base.Update ();

		// The scale follows the screen height relative to 1200 pixels and is clamped: a 600-pixel
		// screen gives 0.5, which is raised to 0.6, and an 1800-pixel screen gives 1.5.
		canvas.scaleFactor = Mathf.Clamp(Screen.height / 1200f, 0.6f, 2f);
		if (rayCast != null) {
			rayCast.OnUpdate ();
		}
	}


}
