/*
 * Drags a RectTransform inside its parent by following the pointer. OnBeginDrag records the offset
 * between the pointer's local point and the target's anchored position. OnDrag then places the
 * target at the pointer minus that offset, clamped by Range.
 */
using UnityEngine;

namespace SELBETO{
	public class DragUI {
		private bool mIsDraging = false;

		/// <summary>
		/// 作为坐标参考。偏移范围也是在此。
		/// </summary>
		public Vector2 Range;
		public bool IsDraging{
			get{ return mIsDraging; }
		}

		#region  偏移处理

		protected Vector2 CheckPos(Vector2 _pos){
			return CheckPos(_pos.x,_pos.y);
		}

		/// <summary>
		/// Clamps each axis to [-Range, Range]; with Range (100, 50), the point (130, -60) becomes
		/// (100, -50).
		/// </summary>
		protected Vector2 CheckPos(float x,float y){
			if(x<-1*Range.x){
				x = -1*Range.x;
			}else if(x>Range.x){
				x = Range.x;
			}
			if(y>Range.y){
				y=Range.y;
			}else if(y<-1*Range.y){
				y=-1*Range.y;
			}
			return new Vector2(x,y);
		}
		/// <summary>
		/// Applies the same clamp as CheckPos and returns the result with z set to 0.
		/// </summary>
		protected Vector3 GetPos3d(float x,float y){
			if(x<-1*Range.x){
				x = -1*Range.x;
			}else if(x>Range.x){
				x = Range.x;
			}
			if(y>Range.y){
				y=Range.y;
			}else if(y<-1*Range.y){
				y=-1*Range.y;
			}
			return new Vector3(x,y,0);
		}

		#endregion

	 

		#region  拖拽处理

		Vector2 dragOffset = Vector2.zero;

		public void OnBeginDrag(RectTransform _parent,RectTransform _target,EventData _p)
		{
			//根据Canvas对象的模式，或者使用ScreenPointToLocalPointInRectangle()或者使用 RectTransformUtility.ScreenPointToWorldPointInRectangle()计算鼠标在Canvas中的世界坐标:
			Vector2 localPos = _target.localPosition;
			if(RectTransformUtility.ScreenPointToLocalPointInRectangle(_parent,(_p.Eventdata  as UnityEngine.EventSystems.PointerEventData).position,(_p.Eventdata  as UnityEngine.EventSystems.PointerEventData).pressEventCamera,out localPos)){
				// Keeping this offset stops the target from jumping so that its anchor point sits
				// under the pointer when the drag starts.
				dragOffset = localPos - _target.anchoredPosition;
			}
		}

		#endregion

		public void OnDrag(RectTransform _parent,RectTransform _target,EventData _p){
			// Set on the first drag event; OnEndDrag does not reset it.
			mIsDraging = true;
			//这个是用于计算鼠标坐标到node坐标的偏移的
			Vector2 localPos = _target.localPosition;
			if(RectTransformUtility.ScreenPointToLocalPointInRectangle(_parent,(_p.Eventdata  as UnityEngine.EventSystems.PointerEventData).position,(_p.Eventdata  as UnityEngine.EventSystems.PointerEventData).pressEventCamera,out localPos)){
				// Subtracting the stored offset moves the target by the pointer's motion, and
				// CheckPos keeps it within ±Range on each axis.
				_target.anchoredPosition = CheckPos(localPos - dragOffset);
			}
		}

		public void OnEndDrag() {
			
		}
	}
}
