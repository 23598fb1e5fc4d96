/*
 * For each hot point, builds a stretched root marker and a separately parented circle button under
 * the shared root, places both from the point's Position and Forward strings, and keeps them in
 * parallel lists. Each OnUpdate turns every button toward the main camera, scales it by camera
 * distance clamped to 0.5–1.5, and pushes it out along its marker's direction. Trigger callbacks
 * enlarge the button on hover and press, and on release they publish it as the current selection.
 */
using System;
using System.Collections.Generic;
using SELBETO.Anatomy;
using UnityEngine;

namespace SELBETO
{
	public class MarkPointCircleButton : MarkPointBase
	{
		private float offset = 1f;//标注点方向偏移量
		private Camera mainCam;
		private Transform mainCamTrans;

		/// <summary>
		/// All four lists are appended together in OnCreate, so index i is the same hot point in
		/// each; OnUpdate depends on markObjects and markRootObjects staying aligned.
		/// </summary>
		private SimpleList<Transform> markObjects = new SimpleList<Transform>();
		private SimpleList<Transform> markRootObjects = new SimpleList<Transform>();
		private SimpleList<Vector3> markObjectsForward = new SimpleList<Vector3>();
		private SimpleList<Vector3> markObjectsPosition = new SimpleList<Vector3>();
		private GameObject markObject;
		private GameObject markRootObject;
		private AnatomyViewModel anatomyVM;

		public MarkPointCircleButton( Transform _root, List<HotPointInfo> hotPointInfos )
			: base( _root, hotPointInfos )
		{
			// This runs after OnCreate, because the base constructor calls OnCreate first, so
			// OnCreate cannot use mainCam.
			mainCam = Camera.main;
			mainCamTrans = mainCam.transform;
		}

		public override void Clear()
		{
			for( int i = 0; i < markObjects.Count; i++ )
			{
				GameObject.Destroy( markObjects[i].gameObject );
			}
			for( int i = 0; i < markRootObjects.Count; i++ )
			{
				GameObject.Destroy( markRootObjects[i].gameObject );
			}
			markObjects.Clear();
			markRootObjects.Clear();
			markObjectsForward.Clear();
			markObjectsPosition.Clear();

			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		public override void OnUpdate()
		{
			for( int i = 0; i < markObjects.Count; i++ )
			{
				markObjects[i].LookAt( mainCam.transform );
				float distance = Vector3.Distance( markObjects[i].position, mainCamTrans.position );
				// Example: at 3 units the clamp gives 1.5, so the button gets scale 1.5, an offset
				// of 0.045 and a marker z-scale of 22.5. At 0.2 units the clamp gives 0.5, 0.015
				// and 7.5.
				distance = Mathf.Clamp( distance, 0.5f, 1.5f );
				Vector3 scale = new Vector3( distance, distance, distance );

				markObjects[i].localScale = scale;

				Vector3 dir = markRootObjects[i].forward;
				// Both objects share the parent root, so the marker's local rotation applied to
				// forward gives the offset in that same local space.
				markObjects[i].localPosition = markRootObjects[i].localPosition + markRootObjects[i].localRotation *
				Vector3.forward * 0.03f * distance;
				markRootObjects[i].localScale = new Vector3( 1, 1, distance * 15 );
			}
		}

		protected override void OnCreate()
		{
			anatomyVM = ViewModelBinder.Get<AnatomyViewModel>();
			foreach( HotPointInfo hotPointInfo in hotPointInfos )
			{
				string rootPath = "Markpoint/" + hotPointInfo.Style + "/CircleButtonRoot";
				string path = "Markpoint/" + hotPointInfo.Style + "/CircleButton";

				markRootObject = Resources.Load<GameObject>( rootPath );
				markObject = Resources.Load<GameObject>( path );

				GameObject rootObject = GameObject.Instantiate( markRootObject );
				GameObject markRoot = new GameObject();
				GameObject markChild = GameObject.Instantiate( markObject );

				markChild.transform.parent = markRoot.transform;
				markChild.transform.localEulerAngles = Vector3.zero;
				markChild.transform.localPosition = Vector3.zero;

				var evt = markChild.AddComponent<ObjectTriggerEvent>();
				markChild.name = hotPointInfo.Id;
				markRoot.transform.parent = root;
				rootObject.transform.parent = root;

				//计算标注点的方向
				var dir = Quaternion.identity * Util.StringToVector3( hotPointInfo.Forward ) * 0.03f;

				markRoot.transform.localPosition = Util.StringToVector3( hotPointInfo.Position ) + dir;

				rootObject.transform.forward = Util.StringToVector3( hotPointInfo.Forward );
				rootObject.transform.localPosition = Util.StringToVector3( hotPointInfo.Position );
				rootObject.transform.localScale = new Vector3( 1, 1, 15 );

				markObjects.Add( markRoot.transform );
				markRootObjects.Add( rootObject.transform );
				markObjectsForward.Add( Util.StringToVector3( hotPointInfo.Forward ) );
				markObjectsPosition.Add( Util.StringToVector3( hotPointInfo.Position ) );

				( (ITriggerEvent)evt ).OnEnter = ( object o ) =>
				{
					markChild.transform.localScale = Vector3.one * 1.5f;
				};

				( (ITriggerEvent)evt ).OnClickDown = ( object o ) =>
				{
					markChild.transform.localScale = Vector3.one * 1.2f;
				};

				( (ITriggerEvent)evt ).OnClickUp = ( object o ) =>
				{
					// Selection is published on release, not on press, and the value is the child,
					// whose name is the hot point Id.
					anatomyVM.currentSelectObject.Value = markChild;
					markChild.transform.localScale = Vector3.one * 1.5f;
				};

				( (ITriggerEvent)evt ).OnExit = ( object o ) =>
				{
					markChild.transform.localScale = Vector3.one * 1.0f;
				}; ;
			}
		}
	}
}
