/*
 * Adds a Ctrl-held click path on top of RayCast. Each OnUpdate checks either Control key. While
 * one is held, a left press and release less than 0.5 pixels apart raycast from the current
 * camera, and unless the pointer is over UI, KeyClickEvent receives a RayHitClass on a hit or null
 * on a miss. The base touch handlers are skipped while Ctrl is held.
 */
using UnityEngine;
using System;
using SELBETO.UI;

namespace SELBETO
{
	/// <summary>
	/// 射线点击的检测类
	/// </summary>
	public class KeyRayCast : RayCast, IRayCastKeyDown
	{
		private Vector3 msDownPos;
		private bool isKeyDown;
		public Action<object> KeyClickEvent { get; set; }

		public override void OnUpdate()
		{
			isKeyDown = (Input.GetKey( KeyCode.LeftControl ) || Input.GetKey( KeyCode.RightControl ));
			if( isKeyDown )
			{
				if( Input.GetMouseButtonDown( 0 ) || Input.GetMouseButtonDown( 0 ) )
				{
					msDownPos = Input.mousePosition;
				}
				if( Input.GetMouseButtonUp( 0 ) || Input.GetMouseButtonUp( 0 ) )
				{
					if( Vector3.Distance( Input.mousePosition, msDownPos ) < 0.5f )
					{
						if( CameraManage.Instance.CurrentCamera == null ) return;
						_ray = CameraManage.Instance.CurrentCamera.ScreenPointToRay( Input.mousePosition );

						if( Physics.Raycast( _ray, out mHit ) )
						{
							upCollider = mHit.collider;

							if( UIUtil.CheckUIRayCast() == false )
							{
								if( KeyClickEvent != null )
								{
									KeyClickEvent( new RayHitClass( mHit.transform, mHit.normal, mHit.point ) );
								}
							}
						}
						else
						{
							upCollider = null;

							if( UIUtil.CheckUIRayCast() == false )
							{
								if( KeyClickEvent != null )
								{
									KeyClickEvent( null );
								}
							}

						}
					}
				}
			}
		}

		protected override void TouchPress( object _obj )
		{
			// isKeyDown is refreshed only in OnUpdate, so it holds the Ctrl state from the most
			// recent update.
			if( isKeyDown ) return;
			base.TouchPress( _obj );
		}

		protected override void TouchRelease( object _obj )
		{
			if( isKeyDown ) return;
			base.TouchRelease( _obj );
		}


	}
}
