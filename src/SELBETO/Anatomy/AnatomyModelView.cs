/*
 * Wraps one model Transform so commands can hide, show, highlight and see through it, and then
 * restore it. The constructor records the start position and scale, each renderer's material array
 * by GameObject name, and a flat list of all materials with their starting _Color. AddOtherLight
 * appends more renderers to the same tables. SetHighlight and SetNoHighlight walk the flat list by
 * index against the saved colors, SetTransparent swaps renderer materials for the shared Xray
 * material, and SetOpaque puts the saved arrays back. OnReset undoes all of these, and Dispose
 * clears the tables and destroys the GameObject.
 */
using Loxodon.Framework.Commands;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 用于展示部分解剖模型
    /// </summary>
    public class AnatomyModelView : IAnatomyModelView
    {
        /// <summary>
        /// Name of the wrapped Transform, or null when there is none; Clear and Dispose use it in
        /// their log lines.
        /// </summary>
        public string ID
        {
            get
            {
                if (trans == null)
                {
                    return null;
                }
                return trans.name;
            }
        }

        public Transform Trans
        {
            get
            {
                return trans;
            }
        }

        /// <summary>
        /// False at start and after Hide, true after Show; only SetActive writes it.
        /// </summary>
        public bool State
        {
            get
            {
                return mState;
            }
        }

        /// <summary>
        /// SetOpaque sets this to true and SetTransparent sets it to false; it starts false even
        /// though a new view still shows its own materials.
        /// </summary>
        public bool OpaqueState
        {
            get
            {
                return mOpaqueState;
            }
        }

        public bool HightlightState
        {
            get
            {
                return mHighlightState;
            }
        }

        public ClickTypeEnum ClickType { get => mClickType;
            set => mClickType = value; }

        AnatomyOperation operation;
        private Transform trans;

        /// <summary>
        /// Every material of every registered renderer, in registration order; index j here matches
        /// index j of colors, and SetNoHighlight depends on that.
        /// </summary>
        private List<Material> materials = new List<Material>();
        /// <summary>
        /// Original material arrays keyed by renderer GameObject name; SetOpaque reads them back
        /// after SetTransparent has replaced them.
        /// </summary>
        private Dictionary<string, Material[]> dicMaterials = new Dictionary<string, Material[]>();
        private Vector3 initPosition;
        /// <summary>
        /// Shared by all views; it is loaded from Resources by the first construction that finds it
        /// null.
        /// </summary>
        public static Material XrayMat;
        private Texture _diffuseTex;
        private Texture _normalTex;

        #region 模型属性
        private Renderer[] meshRenderers;
        private MeshCollider[] meshColliders;
        private Renderer[] otherLightRenders;
        private bool mState = false;
        private bool mOpaqueState = false;
        private bool mHighlightState = false;
        ClickTypeEnum mClickType;
        #endregion
        /// <summary>
        /// Scale captured at construction; hiding scales to zero, so SetActive(true) restores this
        /// value.
        /// </summary>
        Vector3 localScale = Vector3.one;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="_trans">显示对象</param>
        public AnatomyModelView(AnatomyOperation _operation, Transform _trans)
        {
            operation = _operation;
            trans = _trans;

            // OnReset moves the model back to this local position.
            initPosition = trans.localPosition;
            //设置模型属性
            meshRenderers = trans.GetComponentsInChildren<Renderer>();
            // Only colliders on the root Transform itself, not on its children; these are the ones
            // that SetOpaque and SetTransparent enable and disable.
            meshColliders = trans.GetComponents<MeshCollider>();
            if (meshColliders.Length > 0)
            {
                for (int i = 0; i < meshColliders.Length; i++)
                {
                    meshColliders[i].isTrigger = false;
                }
            }
            initPosition = trans.localPosition;

            if (XrayMat == null)
            {
                XrayMat = Resources.Load<Material>("Materials/Xray");
            }
            Renderer[] renders = trans.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renders.Length; i++)
            {
                // Renderer.materials hands back this renderer's own material instances, so the
                // SetColor calls made later change this model only.
                var mats = renders[i].materials;
                // Keys are GameObject names, so of two renderers with the same name under one model
                // only the first is registered.
                if (!dicMaterials.ContainsKey(renders[i].gameObject.name))
                {
                    dicMaterials.Add(renders[i].gameObject.name, mats);
                }
                for (int j = 0; j < mats.Length; j++)
                {
                    materials.Add(mats[j]);
                    // Starting _Color of each material, appended in the same order as materials so
                    // that SetNoHighlight can restore by index.
                    colors.Add(mats[j].GetColor("_Color"));
                }
            }
            localScale = _trans.localScale;
        }

        /// <summary>
        /// Registers the renderers of an extra light object so highlighting tints them too. Unlike
        /// the constructor, a renderer whose name is already registered adds none of its materials.
        /// Each call replaces otherLightRenders.
        /// </summary>
        public void AddOtherLight(AnatomyModelLight otherLight)
        {
            otherLightRenders = otherLight.renderers;
            if (otherLightRenders != null)
            {
                for (int i = 0; i < otherLightRenders.Length; i++)
                {
                    Debug.Log("==================" + otherLightRenders[i].gameObject);
                    var mats = otherLightRenders[i].materials;
                    if (!dicMaterials.ContainsKey(otherLightRenders[i].gameObject.name))
                    {
                        dicMaterials.Add(otherLightRenders[i].gameObject.name, mats);
                        for (int j = 0; j < mats.Length; j++)
                        {
                            materials.Add(mats[j]);
                            colors.Add(mats[j].GetColor("_Color"));
                        }
                    }                    
                }
            }           
        }

        /// <summary>
        /// Drops the renderer and collider arrays and empties the material tables; Dispose calls
        /// this before it destroys the GameObject.
        /// </summary>
        public void Clear()
        {
            Debug.Log("清除modelview"+ID);
            meshRenderers = null;
            meshColliders = null;
            materials.Clear();
            dicMaterials.Clear();
        }

        /// <summary>
        /// Show restores the scale and colors, SetOpaque brings back the saved materials and
        /// re-enables the colliders, and then the start local position is set again.
        /// </summary>
        public void OnReset()
        {
            Show();
            SetNoHighlight();
            SetOpaque();
            trans.localPosition = initPosition;
        }

        private SimpleList<Color> colors = new SimpleList<Color>();
        /// <summary>
        /// Tints every material yellow but keeps its alpha, so see-through parts stay see-through;
        /// a fully clear material gets alpha 0.22 so it shows, e.g. alpha 0 gives (1,1,0,0.22) and
        /// alpha 0.5 gives (1,1,0,0.5).
        /// </summary>
        public void SetHighlight()
        {
            mHighlightState = true;
            Debug.Log("高亮显示" + trans.name);
            for (int j = 0; j < materials.Count; j++)
            {
                float alpha = materials[j].color.a;
                if (alpha == 0)
                {
                    alpha = 0.22f;
                }
                materials[j].SetColor("_Color", new Color(1f, 1f, 0f, alpha));
            }
        }

        /// <summary>
        /// Writes each starting color back by index, so it needs materials and colors to have the
        /// same order and length.
        /// </summary>
        public void SetNoHighlight()
        {
            mHighlightState = false;
            Debug.Log("取消高亮");
            for (int j = 0; j < materials.Count; j++)
            {
                materials[j].SetColor("_Color", colors[j]);
            }
        }

        /// <summary>
        /// A renderer whose name has no saved array keeps its current materials. Two renderers with
        /// the same name both get the first one's array.
        /// </summary>
        public void SetOpaque()
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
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

        /// <summary>
        /// Gives each renderer a new array of the same length filled with XrayMat, so the submesh
        /// count is kept; the colliders are disabled so the see-through part takes no raycast hits.
        /// </summary>
        public void SetTransparent()
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                Material[] materials = new Material[meshRenderers[i].materials.Length];
                for (int j = 0; j < materials.Length; j++)
                {
                    materials[j] = XrayMat;
                    Debug.Log(XrayMat);
                }
                meshRenderers[i].materials = materials;
            }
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

        /// <summary>
        /// Hides by scaling to zero rather than deactivating the GameObject, so the object and its
        /// components stay active.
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
        /// <summary>
        /// Makes a second Dispose do nothing, so there is no second Clear or Destroy.
        /// </summary>
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// Only the disposing path clears the view and destroys its GameObject; the other path just
        /// marks the view as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Debug.Log("销毁modelview" + ID);
                    this.Clear();
                    GameObject.Destroy(this.trans.gameObject);
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
