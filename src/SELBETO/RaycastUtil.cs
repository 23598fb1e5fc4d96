using UnityEngine;

namespace SELBETO {
	/// <summary>
	/// 光线射线检测
	/// </summary>
	public class RaycastUtil {
		/// <summary>
		/// 检测层级遮罩
		/// </summary>
		private LayerMask LayerMask;
		/// <summary>
		/// Overwritten on every cast, so Hit always reflects the latest call, including a miss.
		/// </summary>
		private RaycastHit mHit;

        /// <summary>
        /// 碰撞进入
        /// </summary>
        public delegate void RaycastEvent(Collider collider);

		public event RaycastEvent OnRaycastEnter;

		/// <summary>
		/// 碰撞退出
		/// </summary>
		public event RaycastEvent OnRaycastExit;

		/// <summary>
		/// 碰撞时
		/// </summary>
		public event RaycastEvent OnRaycastStay;

		/// <summary>
		/// Enter fires once per run of hits and Stay on every hit; isExit keeps Exit from firing
		/// twice in a row.
		/// </summary>
		private bool isEnter = false;
		private bool isExit = false;
		private Collider lastCollider = null;
		/// <summary>
		/// 碰撞到的物体
		/// </summary>
		public RaycastHit Hit {
            get { return mHit; }
        }

		/// <summary>
		/// 获取当前物体碰撞信息
		/// </summary>
		/// <returns></returns>
		[System.Obsolete]
		public RaycastHit GetHit() {
            return mHit;
        }

		/// <summary>
		/// 光线射线检测
		/// </summary>
		/// <param name="_origin">射线的起点</param>
		/// <param name="_direction">射线的方向</param>
		/// <param name="_distance">射线投射的最大距离 可选</param>
		/// <param name="_layerMask">投射射线时要使用的物理层的遮罩 可选</param>
		public void UpdateRaycast(Vector3 _origin,Vector3 _direction,float _distance= 100,int _layerMask = 1) {
			if (Physics.Raycast(_origin,_direction, out mHit, _distance, _layerMask)) {
				// After a collider switch, Exit fires for the old collider and isEnter is cleared, so the
				// new collider's Enter comes before its first Stay.
				if (mHit.collider != lastCollider && lastCollider != null) {
					isEnter = false; isExit = false;
					OnRaycastExit?.Invoke(lastCollider);
				}
				if (!isEnter) { isEnter = true; isExit = false; OnRaycastEnter?.Invoke(mHit.collider); }
				OnRaycastStay?.Invoke(mHit.collider);
				lastCollider = mHit.collider;
			} else {
				// On a miss, Exit fires once for the last collider; isExit blocks repeats until
				// another hit.
				if (lastCollider!=mHit.collider &&!isExit) { isExit = true; isEnter = false; OnRaycastExit?.Invoke(lastCollider); lastCollider = null; }
			}
		}
	
		/// <summary>
		/// 光线射线检测
		/// </summary>
		/// <param name="ray">从屏幕发射的射线</param>
		/// <param name="_distance">射线投射的最大距离 可选</param>
		/// <param name="_layerMask">投射射线时要使用的物理层的遮罩 可选</param>
		public bool UpdateRaycast(Ray ray,float _distance = 100,int _layerMask = 1) {
			if (Physics.Raycast(ray,out mHit,_distance,_layerMask)) {
				if (mHit.collider != lastCollider && lastCollider != null) {
					isEnter = false; isExit = false;
					OnRaycastExit?.Invoke(lastCollider);
				}
				if (!isEnter) { isEnter = true; isExit = false; OnRaycastEnter?.Invoke(mHit.collider); }
				OnRaycastStay?.Invoke(mHit.collider);
				lastCollider = mHit.collider;
				// Besides raising the events, this overload reports whether anything was hit.
				return true;
			} else {
				if (lastCollider!=mHit.collider &&!isExit) { isExit = true; isEnter = false; OnRaycastExit?.Invoke(lastCollider); lastCollider = null; }
				return false;
			}
		}
	}
}
