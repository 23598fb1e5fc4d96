/*
 * Turns Unity touch input into gesture callbacks from TouchEventBase, reading the touches once per
 * Update call. One finger reports press, move and release with its delta, plus a rotation scaled
 * from that delta. Two fingers report only the direction of a pinch through the scale callback.
 * With three or more fingers, only mTouchDeltaPosition is updated.
 */
using UnityEngine;


namespace SELBETO{
	public class MultiFingerTouch : TouchEventBase {
	

		UnityEngine.Touch[] Touchses;
		private float _lastDis;

		public MultiFingerTouch(){
			OnInit();
		}

		/// <summary>
		/// The finalizer runs OnClear when the garbage collector reclaims the object.
		/// </summary>
		~MultiFingerTouch(){
			OnClear();
		}

		/// <summary>
		/// drag
		///   Touches [0].phase == TouchPhase.Moved
		///   
		/// scale
		///   Touches [0].phase == TouchPhase.Moved
		///   and 
		///   (Touches [0].position) - (Touches [1].position ) > 0f
		///   
		/// 
		/// FingerUp
		/// </summary>
		public virtual void Update() {
			Touchses = UnityEngine.Input.touches;
			if (Touchses.Length ==0) {
				return;
			}

			// Set from the first touch for every non-zero finger count, before the count-specific
			// branches run.
			mTouchDeltaPosition = Touchses[0].deltaPosition;

			//只有一个手指的时候
			if (Touchses.Length == 1) {
				/////////点下
				if (Touchses [0].phase == UnityEngine.TouchPhase.Began) {
					mTouchDown = true;
					mTouchUp = false;
					if(mTouchPressAction!=null){
						mTouchPressAction(Touchses[0].deltaPosition);

					}
				}
				/////////滑动
				if (Touchses [0].phase == UnityEngine.TouchPhase.Moved) {
					if(mTouchUpdateAction!=null){
						mTouchUpdateAction(Touchses[0].deltaPosition);
					}
					mTouchUpdate = true;
					if(mOnRotateAction!=null){
						// The rotation is the delta scaled by 0.01, so a move of (30, -10) pixels
						// reports (0.3, -0.1).
						float _Horzontal = Touchses[0].deltaPosition.x * 0.01f;
						float _Vertical =  Touchses[0].deltaPosition.y * 0.01f;
						mOnRotateAction(_Horzontal,_Vertical);
					}
					
				}
				/////////开松
				if (Touchses [0].phase == UnityEngine.TouchPhase.Ended) {
					if(mOnRotateAction!=null){
						// On release, a zero rotation is sent first, then the update callback and
						// then the release callback, in that order.
						mOnRotateAction(0f,0f);
					}
					if(mTouchUpdateAction!=null){
						mTouchUpdateAction.Invoke(Touchses[0].deltaPosition);
					}
					mTouchUp = true;
					mTouchDown = false;
					mTouchUpdate = false;

					if(mTouchReleaseAction!=null){
						mTouchReleaseAction(Touchses[0].deltaPosition);
					}

				}
			}
			
			//两个的时候
			if (Touchses.Length == 2) {
				float dis = 0.0f;
				float offest = 0.0f;
				Vector2 pos1 = Touchses[0].position;
				Vector2 pos2 = Touchses[1].position;
				if (Touchses [0].phase == UnityEngine.TouchPhase.Began && Touchses [1].phase == UnityEngine.TouchPhase.Began) {
					// Seeds the last distance only when both fingers begin in the same frame;
					// otherwise _lastDis keeps its previous value.
					_lastDis = Vector2.Distance (pos1, pos2);
					dis = Vector2.Distance (pos1, pos2);
				}
				if (Touchses [0].phase == UnityEngine.TouchPhase.Moved || Touchses [1].phase == UnityEngine.TouchPhase.Moved) {
					dis = Vector2.Distance (pos1, pos2);
					// Only the sign of the change is reported: a gap growing from 200 to 210
					// pixels gives +0.5, a shrinking gap gives -0.5, and no change sends nothing.
					float temp_offest = dis - _lastDis;
					if(Mathf.Abs(temp_offest) ==0f){
						offest = 0f;
					}else{

						if(temp_offest>0.0f){
							offest = 0.5f ;
						}else{
							offest = -0.5f ;
						}
						if(mOnScaleAction!=null){
							mOnScaleAction(offest);
						}
					}
	
	
					_lastDis = dis;
				}


				// Lifting either finger sends 0 to the scale callback.
				if (Touchses [0].phase == UnityEngine.TouchPhase.Ended || Touchses [1].phase == UnityEngine.TouchPhase.Ended) {
					if(mOnScaleAction!=null){
						mOnScaleAction(0f);
					}
				}

			}
		}
	}
}
