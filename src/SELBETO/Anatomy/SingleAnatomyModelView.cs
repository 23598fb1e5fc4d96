/*
 * Manages one anatomy model transform: its visibility, opacity, position reset and disposal. The
 * constructor snapshots the local position, the local scale and the material arrays of every
 * renderer under the transform, keyed by GameObject name, and makes the transform's own
 * MeshColliders non-trigger. SetOpaque puts the saved arrays back and re-enables the colliders,
 * while SetTransparent disables the colliders. Show and Hide switch between the saved scale and
 * zero, and OnReset combines these steps to return the model to its loaded state.
 */
namespace SELBETO.Anatomy
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;


    /// <summary>
    /// 挂载到模型父节点上，管理模型的操作
    /// 包含所有该节点挂载的 解剖子模型的 操作/管理功能
    /// </summary>
    public class SingleAnatomyModelView : IAnatomyModelView, IClickObject
    {
        private Transform trans;
        /// <summary>
        /// 本体模型的材质
        /// </summary>
        private Dictionary<string, Material[]> dicMaterials = new Dictionary<string, Material[]>();
        /// <summary>
        /// 操作之前的本体模型位置
        /// </summary>
        private Vector3 initPosition;
        /// <summary>
        /// 本体模型的渲染器
        /// </summary>
        private Renderer[] meshRenderers;
        /// <summary>
        /// 本体模型的碰撞器
        /// </summary>
        private MeshCollider[] meshColliders;
        /// <summary>
        /// 其他灯光本体
        /// </summary>
        private Renderer[] otherLightRenders;
        /// <summary>
        /// 显示隐藏
        /// </summary>
        private bool mState;
        /// <summary>
        /// 透明不透明
        /// </summary>
        private bool mOpaqueState;

        private ClickTypeEnum mClickType;

        private AnatomyOperation operation;

        private Texture _diffuseTex;

        private Texture _normalTex;

        #region IAnatomyModelView
        public string ID
        {
            get
            {
                // A view whose transform has been destroyed reports a null ID instead of throwing.
                if (trans == null) return null;
                return trans.name;
            }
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
        /// <summary>
        /// 挂载到模型父节点上，管理模型的操作
        /// 包含所有该节点挂载的 解剖子模型的 操作/管理功能
        /// </summary>
        /// <param name="_trans">模型所属transform</param>
        public SingleAnatomyModelView(AnatomyOperation _operation, Transform _trans)
        {
            operation = _operation;

            trans = _trans;

            initPosition = trans.localPosition;
            meshRenderers = trans.GetComponentsInChildren<Renderer>();
            // Only colliders on this transform itself are collected and toggled, not those on its
            // children.
            meshColliders = trans.GetComponents<MeshCollider>();

            if (meshColliders.Length > 0)
            {
                foreach (var meshCollider in meshColliders)
                {
                    // Forces every collected collider to be a solid, non-trigger collider.
                    meshCollider.isTrigger = false;

                }

            }

            initPosition = trans.localPosition;
            Renderer[] renderers = trans.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                // Reading renderer.materials returns this renderer's own instances; the array kept
                // here is what SetOpaque later reassigns.
                Material[] materials = renderer.materials;
                dicMaterials[renderer.gameObject.name] = materials;
            }
            // The saved scale is what Show restores, so a model loaded at (2,2,2) returns to
            // (2,2,2) rather than to one.
            localScale = _trans.localScale;
        }
        public void Clear()
        {
            Debug.Log("清除modelview" + ID);
            // After this, SetOpaque and SetTransparent can no longer iterate these arrays. Dispose
            // runs it just before destroying the GameObject.
            meshRenderers = null;
            meshColliders = null;
            dicMaterials.Clear();
        }
        public void OnReset()
        {
            Show();
            SetNoHighlight();
            SetOpaque();
            // Position is restored last, in local space, matching initPosition, which was captured
            // from localPosition.
            trans.localPosition = initPosition;
        }
        public void SetHighlight()
        {
        }

        public void SetNoHighlight()
        {
        }

        public void SetOpaque()
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                // Renderers with no saved entry keep whatever materials they currently have.
                if (dicMaterials.ContainsKey(meshRenderers[i].gameObject.name))
                {
                    meshRenderers[i].materials = dicMaterials[meshRenderers[i].gameObject.name];
                }
            }
            for (int i = 0; i < meshColliders.Length; i++)
            {
                meshColliders[i].enabled = true;
            }
            mOpaqueState = true;
        }

        public void SetTransparent()
        {
            // Only the colliders change, so the model stops receiving physics ray hits; the flag
            // records the state for OpaqueState.
            for (int i = 0; i < meshColliders.Length; i++)
            {
                meshColliders[i].enabled = false;
            }
            mOpaqueState = false;
        }

        public void Show()
        {
            SetNoHighlight();
            SetActive(true);



        }

        private Vector3 localScale = Vector3.one;
        /// <summary>
        /// Hiding uses zero scale instead of deactivating the GameObject, so components on it keep
        /// running.
        /// </summary>
        private void SetActive(bool _flag)
        {
            if (_flag)
            {
                Trans.localScale = localScale;
            }
            else
            {
                Trans.localScale = Vector3.zero;
            }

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
            // disposedValue turns repeat Dispose calls into no-ops, so the GameObject is destroyed
            // at most once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    Debug.Log("销毁modelview" + ID);
                    Clear();
                    UnityEngine.GameObject.Destroy(trans.gameObject);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入上面的 Dispose(bool disposing) 中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


    }
}
