using UnityEngine;

namespace SELBETO
{
	/// <summary>
	/// 射线检测相交的结果体
	/// </summary>
	public class RayHitClass
	{
		/// <summary>
		/// 物体的变换组件
		/// </summary>
		public Transform HitTrans;

		/// <summary>
		/// 射线相交点的法向量
		/// </summary>
		public Vector3 Normal;

		/// <summary>
		/// 射线相交点
		/// </summary>
		public Vector3 Position;

		/// <summary>
		/// RayHitClass 构造函数方法
		/// </summary>
		/// <param name="hitTrans">与射线相交的Transform</param>
		/// <param name="normal">射线相交点的法向量</param>
		/// <param name="position">射线相交点</param>
		public RayHitClass( Transform hitTrans, Vector3 normal, Vector3 position )
		{
			// Holds its own copy of the hit normal and point, so listeners keep them after mHit is
			// overwritten by later casts.
			HitTrans = hitTrans;
			Normal = normal;
			Position = position;
		}

	}

}
