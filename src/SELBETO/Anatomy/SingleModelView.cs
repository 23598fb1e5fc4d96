/*
 * Minimal IAnatomyModelView that holds only the transform and operation it was built with.
 * Highlight, opacity, show and reset calls do nothing. Hide only sets the internal state flag, and
 * Dispose logs the ID and destroys the transform's GameObject once.
 */
using System;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 挂载到模型父节点上，管理模型的操作
    /// 包含所有该节点挂载的 解剖子模型的 操作/管理功能
    /// </summary>
    public class SingleModelView : IAnatomyModelView
    {

        private Transform trans;
        /// <summary>
        /// 组成整体的所有textrue包含
        /// </summary>
        private Renderer[] meshRenderers;



        private MeshCollider[] meshColliders;

        private bool mState;


        private bool mOpaqueState;
        private ClickTypeEnum mClickType;

        private AnatomyOperation operation;



        #region IAnatomyModelView
        public string ID
        {
            // Reads the transform name directly, so it needs a live transform; Dispose calls it
            // while logging, before the destroy.
            get { return trans.name; }
        }

        public Transform Trans { get { return trans; } }

        public bool State { get { return mState; } }

        public bool OpaqueState { get => mOpaqueState; }

        public ClickTypeEnum ClickType
        {
            get
            {
                return mClickType;
            }

            set
            {
                mClickType = value;
            }
        }


        #endregion
        /*构造函数*/
        public SingleModelView(AnatomyOperation _operation, Transform _trans)
        {
            operation = _operation;

            trans = _trans;
        }

        public void Clear()
        {
        }

        public void OnReset()
        {
        }


        public void SetHighlight()
        {

        }

        public void SetNoHighlight()
        {
        }

        public void SetOpaque()
        {
        }

        public void SetTransparent()
        {

        }

        public void Show()
        {
        }


        /// <summary>
        /// Only records the flag; the transform's scale and active state are left as they are.
        /// </summary>
        private void SetActive(bool _flag)
        {
            mState = _flag;
        }

        public void Hide()
        {
            SetActive(false);

        }




        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The guard makes a second Dispose a no-op, so the GameObject is destroyed only on the
            // first call.
            if (!disposedValue)
            {
                if (disposing)
                {
                    Debug.Log("销毁modelview" + ID);
                    Clear();
                    // Clear is empty here, so disposal amounts to logging and destroying the
                    // GameObject.
                    UnityEngine.GameObject.Destroy(trans.gameObject);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入上面的 Dispose(bool disposing) 中。
            Dispose(true);
            // Calls the disposing path first; this class declares no finalizer for
            // SuppressFinalize to skip.
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
