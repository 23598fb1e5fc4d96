/*
 * Turns touch press and release positions from the ITouchEvent service into 3D hits. Each position
 * is raycast from the current camera, and the step is skipped while a UI element is selected. Hits
 * go to ClickDownEvent and ClickUpEvent with the hit GameObject. A release within 0.1 pixels of
 * the press also fires ClickEvent. A miss reports null, and only on release. Subclasses override
 * the handlers and OnUpdate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SELBETO.UI;

namespace SELBETO
{
	/// <summary>
	/// 射线点击类别
	/// </summary>
	public class RayCast : IRayCast
	{
		public ClickDelegate ClickEvent { get; set; }
		public ClickDelegate ClickDownEvent { get; set; }
		public ClickDelegate ClickUpEvent { get; set; }

		protected ITouchEvent touchEvent;               //触控事件接口类
		protected Vector2 deltaPos;                     //触控移动的像素距离

		protected Ray _ray;
		protected RaycastHit mHit;

		protected Vector2 touchDownPos;
		protected Vector2 touchUpPos;
		protected Collider downCollider;
		protected Collider upCollider;
		private GameObject eventObject;

		public RayCast()
		{
			// Subscribing here means the service holds this instance through these handlers from
			// construction onward.
			touchEvent = SimpleContext.Get<ITouchEvent>();
			touchEvent.TouchPressAction += TouchPress;
			touchEvent.TouchReleaseAction += TouchRelease;
		}

		protected virtual void TouchPress( object _obj )
		{
			if( touchEvent == null ) return;
			if( CameraManage.Instance.CurrentCamera == null ) return;

			if( UIUtil.GetCurrentSelectUI() != null ) { return; }

			// _obj must be a boxed Vector2 screen position; the unboxing cast throws for any other
			// type.
			Vector2 pos = (Vector2)_obj;
			touchDownPos = pos;
			_ray = CameraManage.Instance.CurrentCamera.ScreenPointToRay( pos );

			if( Physics.Raycast( _ray, out mHit ) )
			{
				downCollider = mHit.collider;
				if( UIUtil.CheckUIRayCast() == false )
				{
					if( ClickDownEvent != null )
					{
						ClickDownEvent( downCollider.gameObject );
					}
				}
			}
			else
			{
				downCollider = null;
			}
		}

		/// <summary>
		/// 触控弹起事件
		/// </summary>
		/// <param name="_obj"></param>
		protected virtual void TouchRelease( object _obj )
		{
			if( touchEvent == null ) return;
			if( CameraManage.Instance.CurrentCamera == null ) return;
			if( UIUtil.GetCurrentSelectUI() != null ) { return; }

			Vector2 pos = (Vector2)_obj;
			touchUpPos = pos;
			_ray = CameraManage.Instance.CurrentCamera.ScreenPointToRay( pos );

			if( Physics.Raycast( _ray, out mHit ) )
			{
				upCollider = mHit.collider;

				if( UIUtil.CheckUIRayCast() == false )
				{
					if( ClickUpEvent != null )
					{
						ClickUpEvent( upCollider.gameObject );
					}

					// Example: a press at (100,200) and a release at (100,200.05) are 0.05 apart,
					// so ClickEvent fires. A release at (101,200) is 1 apart, so only ClickUpEvent
					// fires.
					if( Vector2.Distance( touchUpPos, touchDownPos ) > 0.1f ) { return; }

					if( ClickEvent != null )
					{
						ClickEvent( upCollider.gameObject );
					}
				}
			}
			else
			{
				upCollider = null;

				if( ClickUpEvent != null )
				{
					ClickUpEvent( null );
				}                                 
				if( Vector2.Distance( touchUpPos, touchDownPos ) > 0.1f ) { return; }
				Debug.Log( "鼠标抬起：" + downCollider + "," + upCollider );
				if( UIUtil.CheckUIRayCast() == false )
				{
					if( ClickEvent != null )
					{
						ClickEvent( null );
					}
				}
			}
		}

		/// <summary>
		/// 给鼠标射线管理调用
		/// </summary>
		public virtual void OnUpdate() { }
	}
}
