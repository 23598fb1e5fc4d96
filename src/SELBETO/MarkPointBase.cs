/*
 * Abstract owner of a set of mark points under a root transform. The constructor stores the root
 * and hot-point list and then calls the subclass OnCreate. Subclass field initializers already
 * exist at that point, but subclass constructor bodies run after it.
 */
using System.Collections.Generic;
using SELBETO.Anatomy;
using UnityEngine;

namespace SELBETO
{
	/// <summary>
	/// 标注点基类
	/// </summary>
	public abstract class MarkPointBase : System.IDisposable
	{
		/// <summary>
		/// 标注点根节点
		/// </summary>
		protected Transform root;
		protected List<HotPointInfo> hotPointInfos;

		public MarkPointBase( Transform _root, List<HotPointInfo> hotPointInfos )
		{
			root = _root;
			this.hotPointInfos = hotPointInfos;
			OnCreate();
		}

		//析构函数
		~MarkPointBase()
		{
			// The finalizer passes false, so Clear runs only through an explicit Dispose.
			Dispose( false );
		}

		/// <summary>
		/// 释放清理代码
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			System.GC.SuppressFinalize( this );
		}

		private void Dispose( bool disposing )
		{
			if ( disposing )
			{
				Clear();
			}
		}

		/// <summary>
		/// 清理
		/// </summary>
		public abstract void Clear();

		/// <summary>
		/// 每帧刷新
		/// </summary>
		public abstract void OnUpdate();

		protected abstract void OnCreate();


	}
}
