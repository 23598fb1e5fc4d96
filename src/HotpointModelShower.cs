/*
 * Creates hotpoint marker objects, keeps an index of their views, and turns clicks into hotpoint
 * selection and highlighting. The constructor takes the shared view models and services and
 * subscribes to raycast clicks, model selection, the hotpoint list's add, remove and update
 * events, and the Forcus2Point message; Dispose undoes each of these. Hotpoints come from a ray
 * hit (CreateHotpoint) or from the loaded hotpoint table (CreateHotpoints). In both cases the view
 * goes into HotpointModelViews, whose add handler indexes it only in HOTPOINT mode, so both create
 * methods also write to the index directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELBETO;
using SELBETO.Anatomy;

	public class HotpointModelShower: IDisposable{

		protected IMessenger messager;
		protected ICameraController cameraController;
		protected RayCast rayCast;
		private GameObject EditorHotpoint;
		private SELBETO.Anatomy.AnatomyViewModel anatomyViewModel;
		private ModelToolViewModel modelToolViewModel;
		private IModelView lastSelectedHotpoint;
		private IModelView currentSelectedHotpoint;
		/// <summary>
		/// CreateHotpoint and AddHotpoint key this by view ID and CreateHotpoints keys it by object
		/// name; ClickObject looks it up by the clicked object's name.
		/// </summary>
		private Dictionary<string,IModelView> hotpointViewDic = new Dictionary<string, IModelView>();

		public HotpointModelShower(){

			modelToolViewModel = ViewModelBinder.Add<ModelToolViewModel>();
			anatomyViewModel = ViewModelBinder.Add<SELBETO.Anatomy.AnatomyViewModel>();


			EditorHotpoint = Resources.Load<GameObject> ("Markpoint/EditorHotpoint");

			messager = SimpleContext.Get<IMessenger>();
			cameraController = SimpleContext.Get<ICameraController>();
			rayCast = SimpleContext.Get<RayCast>();
			rayCast.ClickEvent += ClickObject;
			anatomyViewModel.SelectModelEvent += ClickObject;
			modelToolViewModel.HotpointModelViews.OnUpdate += UpdateHotpoint;
			modelToolViewModel.HotpointModelViews.OnAdd += AddHotpoint;
			modelToolViewModel.HotpointModelViews.OnRemove += RemoveHotpoint;
		
			messager.AddListener<string> ("Forcus2Point",Forcus2Point);

		}

		void Forcus2Point(string _id){
			if (!hotpointViewDic.ContainsKey (_id)) {
				return;
			}

			Transform move = hotpointViewDic [_id].Trans;

			cameraController.MoveToTarget (move.gameObject);
		}
			

		/// <summary>
		/// Detaches the raycast click, the view model list events, the selection event and the Forcus2Point listener.
		/// </summary>
		public void Dispose(){

			rayCast.ClickEvent -= ClickObject;
			anatomyViewModel.SelectModelEvent -= ClickObject;
			modelToolViewModel.HotpointModelViews.OnUpdate -= UpdateHotpoint;
			modelToolViewModel.HotpointModelViews.OnAdd -= AddHotpoint;
			modelToolViewModel.HotpointModelViews.OnRemove -= RemoveHotpoint;
		
			messager.RemoveListener<string> ("Forcus2Point",Forcus2Point);
		}

		/// <summary>
		/// Clears only the index; LoadModelReset in ModelToolEditorMgr disposes the views and
		/// clears the view-model lists.
		/// </summary>
		public void Reset(){
			hotpointViewDic.Clear ();
		}

		/// <summary>
		/// The marker is named hp_ followed by a time-based ID, and its up axis is aligned with the
		/// hit normal. It is placed at the hit point before being parented to the hit transform,
		/// which keeps its world position.
		/// </summary>
		public void CreateHotpoint(RayHitClass hit){
			RayHitClass rayHit = hit as RayHitClass;

			string name = "hp_" + Util.CreateIDByTime ();

			GameObject go = UnityEngine.Object.Instantiate<GameObject> (EditorHotpoint);
			go.name = name;
			go.transform.up = rayHit.Normal;
			go.transform.position = rayHit.Position;
			go.transform.parent = rayHit.HitTrans;
			Debug.Log (name);
			HotpointModelView hotpoint = new HotpointModelView(name, go.transform);
			modelToolViewModel.HotpointModelViews.Add (hotpoint);

			// This check prevents a duplicate-key exception if the ID is already indexed, for
			// example by the list's add handler.
			if (hotpointViewDic.ContainsKey (hotpoint.ID)) {
				return;
			}
			hotpointViewDic.Add (hotpoint.ID, hotpoint);
		}

		/// <summary>
		/// For each table entry, the markers are parented to the current model view whose ID equals
		/// the entry's Id, or to the current model root if none matches. Positions are local to
		/// that parent and come from strings parsed by Util.StringToVector3. Loaded hotpoints start
		/// hidden.
		/// </summary>
		public void CreateHotpoints(){
			ModelHotPointList _list =DataManager.Instance.GetTable<ModelHotPointList> ("table_HotPointInfo");
			if (_list != null) {
				foreach (var item in _list.InfoList) {

					Transform _parent =AnatomyManager.Instance.CurrentModelControl.Root.transform;
					foreach (var modelView in anatomyViewModel.CurrentModelViews) {
						if (string.Equals (modelView.ID, item.Id)) {
							_parent = modelView.Trans;
							break;
						}
					}
					Debug.Log ("创建热点数量："+item.HotPointInfos.Count);
					foreach (var info in item.HotPointInfos) {
						string name = info.Id;
						GameObject go =UnityEngine.Object.Instantiate<GameObject> (EditorHotpoint);
						go.name =name;
						go.transform.parent = _parent;
						go.transform.localPosition = Util.StringToVector3(info.Position);
						go.transform.up = Util.StringToVector3(info.Forward);

						HotpointModelView hotpoint = new HotpointModelView(name, go.transform);
						hotpoint.Hide ();
						modelToolViewModel.HotpointModelViews.Add (hotpoint);
						Debug.Log ("创建热点.......："+name);
						if (!hotpointViewDic.ContainsKey (name)) {
							hotpointViewDic.Add (name, hotpoint);
						}

						// Type and style are recorded only the first time an ID is seen. A
						// non-empty Style is parsed as a palette index, so "3" gives cached colour
						// 3 and "25" gives blue; a non-numeric Style makes int.Parse throw
						// FormatException.
						if (!modelToolViewModel.dicHotpointInfo.ContainsKey (hotpoint.ID)) {
							modelToolViewModel.dicHotpointInfo [hotpoint.ID] = new HotPointInfo ();
							modelToolViewModel.dicHotpointInfo [hotpoint.ID].Type = info.Type;
							modelToolViewModel.dicHotpointInfo [hotpoint.ID].Style = info.Style;
							if (!string.IsNullOrEmpty (info.Style)) {
								modelToolViewModel.GetHotModelView (hotpoint.ID);
								if (hotpoint != null) {
									hotpoint.SetColor (modelToolViewModel.MColorCache.GetColor (int.Parse (info.Style)));
								}
							}
						}
					}
				}
			}


		}
			
		/// <summary>
		/// Shared handler for raycast clicks and model selection, and it always clears the current
		/// selection first. A null object sets the editor type to 0 and removes the last hotpoint's
		/// highlight. A hotpoint name sets type 1, moves the highlight onto that hotpoint and makes
		/// it the only selected view. Any other object sets type 0 and leaves the previous
		/// highlight on.
		/// </summary>
		protected virtual void ClickObject(GameObject _obj){
			anatomyViewModel.CurrentSelectedModelViews.Clear ();
			Debug.Log (_obj);
			if (_obj == null) {
				modelToolViewModel.InfoEditorType.Value = 0;

				anatomyViewModel.currentSelectObject.Value = _obj;
				if (anatomyViewModel.ClickObject != null) {
					anatomyViewModel.ClickObject (_obj);
				}

				if (lastSelectedHotpoint != null) {
					lastSelectedHotpoint.SetNoHighlight ();
				}
				return;
			}

			String name = _obj.name;

			anatomyViewModel.currentSelectObject.Value = _obj;
			if (anatomyViewModel.ClickObject != null) {
				anatomyViewModel.ClickObject (_obj);
			}
			if (hotpointViewDic.ContainsKey (name)) {
				modelToolViewModel.InfoEditorType.Value = 1;
				if (lastSelectedHotpoint != null) {
					lastSelectedHotpoint.SetNoHighlight ();
				}

				currentSelectedHotpoint = hotpointViewDic [name];
				currentSelectedHotpoint.SetHighlight ();
				lastSelectedHotpoint = currentSelectedHotpoint;

				anatomyViewModel.CurrentSelectedModelViews.Add (currentSelectedHotpoint);
			} else {
				modelToolViewModel.InfoEditorType.Value = 0;

			}
				
			anatomyViewModel.currentClickObject.Value = _obj;

		}

		/// <summary>
		/// Does nothing outside HOTPOINT mode. A new ID gets default info with style "0" and type
		/// MK.
		/// </summary>
		private void AddHotpoint(IModelView modelView){
			if(modelToolViewModel.infoEditorEnumType != InfoEditorEnumType.HOTPOINT){
				return;
			}
			anatomyViewModel.CurrentModelViews.Add (modelView);
			if (hotpointViewDic.ContainsKey (modelView.ID)) {
				return;
			}
			hotpointViewDic.Add (modelView.ID, modelView);


			if (!modelToolViewModel.dicHotpointInfo.ContainsKey (modelView.ID)) {
				modelToolViewModel.dicHotpointInfo [modelView.ID] = new HotPointInfo ();
				modelToolViewModel.dicHotpointInfo [modelView.ID].Style ="0";
				modelToolViewModel.dicHotpointInfo [modelView.ID].Type =ModelToolViewModel.MK;
			}
		}

		/// <summary>
		/// The view is disposed and its relation entry dropped even when the index does not know
		/// the ID; only the index and dicHotpointInfo removals depend on the ID being indexed.
		/// </summary>
		private void RemoveHotpoint(IModelView modelView){

			anatomyViewModel.CurrentModelViews.Remove (modelView);
			modelView.Dispose ();
			modelToolViewModel.ModelRealtaionInfoDictionary.Remove (modelView.ID);
			if (!hotpointViewDic.ContainsKey (modelView.ID)) {
				return;
			}
			hotpointViewDic.Remove (modelView.ID);
			if (modelToolViewModel.dicHotpointInfo.ContainsKey (modelView.ID)) {
				modelToolViewModel.dicHotpointInfo.Remove (modelView.ID);
			}
		}
			
		private void UpdateHotpoint(IModelView _oldModelView,IModelView _newModelView){

		}
	}
