/*
 * Shows one canvas button per hot point over the 3D view. OnCreate finds the canvas tagged
 * MarkLabel, adds an instance for each point and stores the point's world position as the root
 * position plus its Position offset. Each OnUpdate casts a ray from the main camera toward every
 * stored position. When the ray hits any collider, the point is projected onto the canvas;
 * otherwise the button is moved to (10000, 10000).
 */
using System;
using System.Collections.Generic;
using SELBETO.UI;
using SELBETO.Anatomy;
using UnityEngine;

namespace SELBETO
{
	public class MarkPointUIButton : MarkPointBase
	{
		private GameObject mCanvasObject;
		private Canvas canvas;
		//主摄像机
		private Camera mainCam;
		//标注点原型
		private GameObject markObject;
		private RaycastHit hit;
		//所有的标注点子物体
		private List<GameObject> markObjects = new List<GameObject>();
		//所有的标注点子物体position
		private List<Vector3> markObjectPos = new List<Vector3>();

		public MarkPointUIButton( Transform _root, List<HotPointInfo> hotPointInfoList ) : base( _root, hotPointInfoList )
		{
			mainCam = Camera.main;
		}

		public override void Clear()
		{
			foreach( GameObject markObj in markObjects )
			{
				GameObject.Destroy( markObj );
			}
			markObjectPos.Clear();
			markObjects.Clear();
		}

		public override void OnUpdate()
		{
			for( int i = 0; i < markObjects.Count; i++ )
			{
				Debug.DrawLine( mainCam.transform.position, markObjectPos[i] );
				Vector3 pos = markObjectPos[i] - mainCam.transform.position;

				if( Physics.Raycast( mainCam.transform.position, pos.normalized, out hit ) )
				{
					if( hit.collider != null )
					{
						// canvas is assigned in OnCreate and mainCam in the constructor; both have
						// to be set before the first update.
						markObjects[i].transform.localPosition = UIUtil.WorldToUI( canvas, mainCam, markObjectPos[i] );
					}
					else
					{
						markObjects[i].transform.localPosition = new Vector3( 10000, 10000, 0 );
					}
				}
				else
				{
					markObjects[i].transform.localPosition = new Vector3( 10000, 10000, 0 );
				}

			}
		}

		protected override void OnCreate()
		{
			mCanvasObject = GameObject.FindGameObjectWithTag( "MarkLabel" );

			Debug.Log( mCanvasObject );

			// Without the tagged canvas no buttons are created, so both lists stay empty and
			// OnUpdate does nothing.
			if( mCanvasObject == null ) { return; }
			canvas = mCanvasObject.GetComponent<Canvas>();
			markObject = Resources.Load<GameObject>( "Markpoint/MarkpointUIButton" );

			foreach( HotPointInfo hotPointInfo in hotPointInfos )
			{
				GameObject obj = GameObject.Instantiate( markObject );
				UIUtil.AddChildForCanvas( mCanvasObject, obj );
				obj.name = hotPointInfo.Id;
				// This position is captured once and applies neither root rotation nor root scale,
				// so later changes to root are not followed.
				markObjectPos.Add( root.position + StringToVector3( hotPointInfo.Position ) );
				markObjects.Add( obj );
			}
		}

		/// <summary>
		/// Expects "x,y,z" with optional parentheses. Fewer than three parts throws, and
		/// numbers are parsed with the invariant culture.
		/// </summary>
		private Vector3 StringToVector3( string _posStr )
		{
			_posStr = _posStr.Replace( "(", "" ).Replace( ")", "" );
			string[] posStrs = _posStr.Split( ',' );

			Vector3 pos = Vector3.zero;
			pos.x = float.Parse( posStrs[0], System.Globalization.CultureInfo.InvariantCulture );
			pos.y = float.Parse( posStrs[1], System.Globalization.CultureInfo.InvariantCulture );
			pos.z = float.Parse( posStrs[2], System.Globalization.CultureInfo.InvariantCulture );

			return pos;
		}
	}
}
