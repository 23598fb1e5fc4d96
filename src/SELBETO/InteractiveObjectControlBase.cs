/*
 * Base behaviour for clickable scene objects. In Awake, an object that has a MeshCollider gets an
 * ObjectTriggerEvent component, and its click, press and release callbacks are routed to the
 * virtual handlers only while this behaviour is enabled. A left-button press records the pointer
 * and object positions and dispatches CAM_LOCK to the camera manager. The matching release records
 * the end positions and dispatches CAM_UNLOCK. Subclasses override the handlers; objects without a
 * MeshCollider never receive them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELBETO
{
	public class InteractiveObjectControlBase : MonoBehaviour
	{

		protected Transform trans;            //物体自身Transform
		protected ITriggerEvent objectEvent;  //触控事件

		protected bool isMsDown;    //是否鼠标按下
		protected bool isDrag;      //鼠标按下运动
		protected Vector3 msDownPos; //鼠标按下点
		protected Vector3 msUpPos;   //鼠标抬起点
		protected Vector2 msDPos = Vector2.zero;  //鼠标按下时的像素坐标
		protected Vector2 msUPos = Vector2.zero;  //鼠标抬起时的像素坐标

		protected virtual void Awake()
		{
			trans = transform;
			// Only a MeshCollider triggers this setup; with any other collider objectEvent stays
			// null and every subscribe and unsubscribe below is skipped.
			if( gameObject.GetComponent<MeshCollider>() != null )
			{
				objectEvent = gameObject.AddComponent<ObjectTriggerEvent>();
			}
		}

		protected virtual void OnEnable()
		{
			if( objectEvent == null ) return;
			objectEvent.OnClick += Click;
			objectEvent.OnClickDown += ClickDown;
			objectEvent.OnClickUp += ClickUp;
		}

		protected virtual void OnDisable()
		{
			if( objectEvent == null ) return;
			objectEvent.OnClick -= Click;
			objectEvent.OnClickDown -= ClickDown;
			objectEvent.OnClickUp -= ClickUp;
		}

		protected virtual void OnDestroy()
		{
			if( objectEvent == null ) return;
			objectEvent.OnClick -= Click;
			objectEvent.OnClickDown -= ClickDown;
			objectEvent.OnClickUp -= ClickUp;
		}

		/// <summary>
		/// 物体被点击
		/// </summary>
		/// <param name="_eventData">_eventData.</param>
		protected virtual void Click( object _eventData = null ) { }

		/// <summary>
		/// 物体点击按下
		/// </summary>
		/// <param name="eventData">Event data.</param>
		protected virtual void ClickDown( object eventData = null )
		{
			PointerEventData pDate = eventData as PointerEventData;
			if( pDate.button == PointerEventData.InputButton.Left )
			{
				msDPos = pDate.position;
				isMsDown = true;
				// The lock sent here is released only by CAM_UNLOCK in ClickUp, so a left press
				// and its release are expected to arrive as a pair.
				ManagerCenter.Dispatch( ConcreteManagerType.MANAGER_CAMERA, "CAM_LOCK" );
				msDownPos = trans.position;
			}
		}

		/// <summary>
		/// 物体点击抬起
		/// </summary>
		/// <param name="eventData">Event data.</param>
		protected virtual void ClickUp( object eventData = null )
		{
			PointerEventData pDate = eventData as PointerEventData;
			if( pDate.button == PointerEventData.InputButton.Left )
			{
				msUPos = pDate.position;
				float distance = Vector2.Distance( msUPos, msDPos );

				isMsDown = false;
				ManagerCenter.Dispatch( ConcreteManagerType.MANAGER_CAMERA, "CAM_UNLOCK" );
				msUpPos = trans.position;
			}
		}

	}
}
