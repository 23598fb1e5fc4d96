/*
 * A scene base that takes a progress bar and a resource loader from SimpleContext. It creates
 * GameObjects on demand and records them in dynamicAddObject so UnloadScene can destroy them.
 * Progress reported through mOnProgress, including progress from LoadBundles, is passed on to the
 * progress bar. UnloadScene clears the UI and scene objects, calls the base unload, and then
 * resets the bar to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELBETO;



namespace SELBETO
{
	[System.Obsolete("已弃用，请使用PSceneBase")]
	public class EyeSceneBase : SceneBase
	{
		protected IResLoad resLoad;
		protected IProgressBar progressBar;
		protected List<GameObject> dynamicAddObject = new List<GameObject>();  
		public EyeSceneBase() : base()
		{
			progressBar = SimpleContext.Get<IProgressBar>();
			// Passes each progress value to the bar, reading the progressBar field at the moment
			// it runs.
			mOnProgress = (o) =>{  
				progressBar.Progress=o;
			};

			resLoad = SimpleContext.Get<IResLoad>();
		}


		#region Scene

		public override void Dispose()
		{
			base.Dispose ();
			dynamicAddObject = null;
		}

		/// <summary>
		/// 卸载场景，在切换场景的时候，调用此处，此处的调用一定要放在加载前面！
		/// </summary>
		
		public override void UnloadScene()
		{	
			//　UI的东西
			ManagerCenter.Dispatch (CommandManagerBase.Layer.UI, "UI_CLEAR", null);
			SceneObjctManager.Instance.Clear ();
			// Tracked objects are destroyed before base.UnloadScene runs, and the list is then
			// emptied so a later unload does not destroy them again.
			foreach (GameObject item in dynamicAddObject) {
				GameObject.Destroy (item);
			}
				dynamicAddObject.Clear ();
			base.UnloadScene ();
			if (progressBar == null) {
				return;
			}
			progressBar.Progress = 0;
		}

		public void ActiveProgressBar(bool _isVisible){
			if (progressBar == null) {
				return;
			}
			if(_isVisible){
				progressBar.Show();
			}else{
				progressBar.Hide();
			}
		}






		#endregion

		#region  GameObjectController


		/// <summary>
		/// Gives each tagged object one ObjectControlBase, adding it only where none exists; a null
		/// list from GameUtil is skipped.
		/// </summary>
		protected void SetGameControllerObject(string _tag = "GameController"){
			List<GameObject> list = GameUtil.GetObjectListByTag (_tag);
			if (list != null) {
				foreach (var item in list) {
					if (item.GetComponent<ObjectControlBase> () == null) {
						item.AddComponent<ObjectControlBase> ();
					}
				}
			}
		}

		#endregion


		#region  create gameobject

		public void DestroyObject(GameObject _obj)
		{
			GameObject.Destroy (_obj);
		}

		protected virtual void SetCamera(string _targetName)
		{
		}


		public GameObject CreateNullObject(string _name)
		{
			GameObject go = new GameObject (_name);
			dynamicAddObject.Add (go);
			return go;
		}
		public GameObject CreateNullObject<T>(string _name)
		{
			System.Type type = typeof(T);
			GameObject go = new GameObject(_name);
			go.AddComponent (type);
			dynamicAddObject.Add (go);
			return go;
		}

		public GameObject CreateObject(string _type,string _path = null){
			// Resolves the type by name with Type.GetType; an unknown name returns null and
			// creates nothing.
			System.Type type = System.Type.GetType (_type);
			if (type == null) {
				return null;
			}
			GameObject go = CreateObject (type, _path);
			if (go != null) {
				dynamicAddObject.Add (go);
			}

			return go;
		}

		public GameObject CreateObject(System.Type _type,string _path=null)
		{
			GameObject go = null;
			// A null path builds an empty object named "_GameObject " plus the type name and adds
			// the component, while an empty string returns null.
			if (_path == null) {
				 go = new GameObject ("_GameObject " + _type.ToString());
				 go.AddComponent (_type);
				dynamicAddObject.Add (go);
				return go;
			}
			if (string.IsNullOrEmpty (_path)) {
				return null;
			}

			// A loaded object gets the component only if it does not already have one of that
			// type.
			go = resLoad.LoadGameObject(_path); 
			if (go != null) {
				if(null==go.GetComponent(_type)){
					go.AddComponent (_type);
				}
			}
			dynamicAddObject.Add (go);

			return go;
		}

		public GameObject CreateObject<T>(string _path=null)
		{
			System.Type type = typeof(T);
			GameObject go = CreateObject (type, _path);
			if (go != null) {
				dynamicAddObject.Add (go);
			}
			return go;
		}


		#endregion

    

		#region Assets

		protected IEnumerator LoadBundles(params string[] _names){
			// Yields the loader's bundle loading, so the calling coroutine waits until it
			// finishes; OnProgress is passed in for progress reports.
			yield return resLoad.LoadAssetBundles(_names,OnProgress);
		}

		protected void UnloadBundles(){
			resLoad.RemoveAllAssetBundle();
		}

		#endregion



	}	
}
