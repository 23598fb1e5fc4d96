/*
 * Turns TouchScript pointer and gesture events into the touch state fields and callbacks of
 * TouchEventBase. OnInit, run from the constructor, creates a persistent object carrying a
 * full-screen layer and two screen transform gestures, then subscribes to them and to the
 * TouchManager pointer events. OnClear destroys that object and removes the same handlers. Pointer
 * events update the position and press flags, one-finger drags feed OnRotateAction, and two or
 * more fingers feed OnMoveAction and OnScaleAction, with zeros sent when a gesture ends.
 */
using UnityEngine;

namespace SELBETO
{
	using System;
	using TouchScript;
	using TouchScript.Gestures.TransformGestures;
	using TouchScript.Layers;

	// 初始化生成手势
	public class TouchScriptEvent : TouchEventBase
	{
		private GameObject fingerToucher;

		private ScreenTransformGesture TwoFingerMoveGesture, ManipulationGesture;
		public TouchScriptEvent()
		{
			OnInit();
		}

		~TouchScriptEvent()
		{
			OnClear();
		}


		public override void OnInit()
		{
			// DontDestroyOnLoad keeps the gestures alive across scene loads, so the object lasts
			// until OnClear destroys it.
			fingerToucher = new GameObject("Finger Toucher");
			GameObject.DontDestroyOnLoad(fingerToucher);
			FullscreenLayer fstl = fingerToucher.AddComponent<FullscreenLayer>();
			// The full-screen layer tied to the main camera lets the gestures receive pointers
			// anywhere on the screen.
			fstl.Type = FullscreenLayer.LayerType.MainCamera;

			TwoFingerMoveGesture = fingerToucher.AddComponent<ScreenTransformGesture>();
			// This gesture takes two to ten fingers, while the one below takes exactly one and
			// only translates, so a single-finger drag and a multi-finger gesture reach different
			// handlers.
			TwoFingerMoveGesture.MinPointers = 2;
			TwoFingerMoveGesture.MaxPointers = 10;
			ManipulationGesture =	fingerToucher.AddComponent<ScreenTransformGesture>();
			ManipulationGesture.MinPointers = 1;
			ManipulationGesture.MaxPointers = 1;
			ManipulationGesture.Type = TransformGesture.TransformType.Translation;
			TwoFingerMoveGesture.Transformed	+= twoFingerTransformHandler;
			TwoFingerMoveGesture.TransformCompleted	+= twoFingerTransformHandlerEnd;
			
			ManipulationGesture.Transformed	+= manipulationTransformedHandler;
			ManipulationGesture.TransformCompleted	+= manipulationTransformedHandlerEnd;
			
			// Pointer events are subscribed only when a TouchManager instance already exists at
			// this point.
			if (TouchManager.Instance != null)
			{
				TouchManager.Instance.PointersPressed	+= pointersPressedHandler;
				TouchManager.Instance.PointersUpdated	+= pointersUpdatedHandler;
				TouchManager.Instance.PointersReleased	+= pointersReleasedHandler;
				TouchManager.Instance.PointersRemoved	+= pointersRemovedHandler;
				TouchManager.Instance.PointersCancelled	+= pointersCancelledHandler;
			}
		}

		private void pointersPressedHandler(object sender, PointerEventArgs e)
		{
			mTouchDown = true;
			// Each pointer handler reads only the first pointer in the event.
			mTouchPosition = e.Pointers[0].Position;
			if (mTouchPressAction != null)
				mTouchPressAction(e.Pointers[0].Position);
		}

		private void pointersUpdatedHandler(object sender, PointerEventArgs e)
		{
			mTouchUp = false;
			// An update clears both the down and up flags, so each stays set only until the next
			// pointer movement.
			mTouchDown = false;
			mTouchPosition = e.Pointers[0].Position;
			mTouchUpdate = true;
			
			if (mTouchUpdateAction != null)
				mTouchUpdateAction(e.Pointers[0].Position);
		}

		private void pointersReleasedHandler(object sender, PointerEventArgs e)
		{
			mTouchUp = true;
			mTouchPosition = e.Pointers[0].Position;
			if (mTouchReleaseAction != null)
				mTouchReleaseAction(e.Pointers[0].Position);
		}
		
		private void pointersRemovedHandler(object sender, PointerEventArgs e)
		{
			mTouchPosition = e.Pointers[0].Position;
		}
		
		private void pointersCancelledHandler(object sender, PointerEventArgs e)
		{
			Debug.Log("取消");
		}
		
		public override void OnClear()
		{
			if (fingerToucher != null)
				GameObject.Destroy(fingerToucher);
			
			TwoFingerMoveGesture.Transformed	-= twoFingerTransformHandler;
			TwoFingerMoveGesture.TransformCompleted	-= twoFingerTransformHandlerEnd;
			ManipulationGesture.Transformed	-= manipulationTransformedHandler;
			ManipulationGesture.TransformCompleted	-= manipulationTransformedHandlerEnd;
			
			if (TouchManager.Instance != null)
			{
				TouchManager.Instance.PointersPressed	-= pointersPressedHandler;
				TouchManager.Instance.PointersUpdated	-= pointersUpdatedHandler;
				TouchManager.Instance.PointersReleased	-= pointersReleasedHandler;
				TouchManager.Instance.PointersRemoved	-= pointersRemovedHandler;
				TouchManager.Instance.PointersCancelled	-= pointersCancelledHandler;
			}
		}
		
		private void manipulationTransformedHandler(object sender, EventArgs e)
		{
			mTouchDeltaPosition = ManipulationGesture.DeltaPosition;
			if (OnRotateAction != null)
			{
				// The drag is scaled by 0.05 before being passed on as rotation, so a delta of
				// (10, -4) gives (0.5, -0.2).
				float deltax = ManipulationGesture.DeltaPosition.x * 0.05f;
				float deltay = ManipulationGesture.DeltaPosition.y * 0.05f;
				OnRotateAction(deltax, deltay);
			}
				

		}
		
		private void manipulationTransformedHandlerEnd(object sender, EventArgs e)
		{
			// Sending zero deltas when the drag ends lets listeners stop any motion driven by the
			// last values.
			mTouchDeltaPosition = Vector2.zero;
			if (OnRotateAction != null)
				OnRotateAction(0f, 0f);
		}
		private float deltascale = 0;
		private void twoFingerTransformHandler(object sender, EventArgs e)
		{
			mTouchDeltaPosition = TwoFingerMoveGesture.DeltaPosition;
			
			//lastscale 大于下一次 代表小于1缩小，1放大
			if (Mathf.Abs(TwoFingerMoveGesture.DeltaScale - 1) <= 0.01f)
			{
				// Pan is sent only when this frame's DeltaScale is within 0.01 of 1 (no zoom), so
				// a pinch does not also pan.
				if (OnMoveAction != null)
				{
					// Pan uses a smaller factor of 0.03, so a delta of (10, -4) gives (0.3,
					// -0.12).
					float deltax = TwoFingerMoveGesture.DeltaPosition.x * 0.03f;
					float deltay = TwoFingerMoveGesture.DeltaPosition.y * 0.03f;
					OnMoveAction(deltax, deltay);
				}
			}
			
			if (OnScaleAction != null)
			{
				// The scale change is sent as a signed offset from 1, times 1.5, so a DeltaScale
				// of 1.02 gives 0.03 and 0.98 gives -0.03; it is sent every frame, including pure
				// pans where it is near zero.
				OnScaleAction((TwoFingerMoveGesture.DeltaScale-1) * 1.5f);
				deltascale = TwoFingerMoveGesture.DeltaScale;
			}

		}
		
		private void twoFingerTransformHandlerEnd(object sender, EventArgs e)
		{
			// Only the move callback gets zeros here; no zero scale is sent when the two-finger
			// gesture ends.
			mTouchDeltaPosition = Vector2.zero;
			if (OnMoveAction != null)
				OnMoveAction(0f,0f);
		}
	}
}
