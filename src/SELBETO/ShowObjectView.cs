/*
 * Visual side of a part that has a MeshCollider. Start collects the material instances of this
 * object and its children. Highlighting swaps their shader to a scanline shader and back to
 * Standard. Transparency gives every renderer the Xray material and later restores the saved
 * arrays by object name. Hiding turns renderers and colliders off rather than deactivating the
 * GameObject. Each override checks the state flag first, then calls the base to flip it and fire
 * its callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    public class ShowObjectView : ShowObjectViewBase
    {
        private IShowObjectView parentView;

        /// <summary>
        /// Found by name in Awake; Shader.Find returns null for a shader that is not included in
        /// the build.
        /// </summary>
        private Shader highLightShader;
        private Shader normalShader;

        private Material highlightMat;

      

        /// <summary>
        /// Flat list of every material instance collected in Start; highlighting works on these.
        /// </summary>
        private List<Material> materials = new List<Material>();

        /// <summary>
        /// Original material arrays keyed by object name, used to undo transparency.
        /// </summary>
        private Dictionary<string, Material[]> dicMaterials = new Dictionary<string, Material[]>();


        private Vector3 initialPosition;

        private Material XrayMaterial;

        /// <summary>
        /// Renderers include children, but colliders come from this object only.
        /// </summary>
        private Renderer[] meshRenderers;

        private MeshCollider[] meshColliders;

        private Texture _diffuseTex;

        private Texture _normalTex;


        protected override void Awake()
        {
            base.Awake();

            meshRenderers = gameObject.GetComponentsInChildren<Renderer>();
            meshColliders = gameObject.GetComponents<MeshCollider>();
            if (meshColliders.Length > 0)
            {
                for (int i = 0; i < meshColliders.Length; i++)
                {
                    meshColliders[i].isTrigger = false;
                }
            }
            // Captured in Awake, which for parts built by the loader runs when the controller is
            // added, before SetParent; OnReset writes it back as a local position.
            initialPosition = trans.localPosition;

            // Parts start out visible.
            mState = true;

            highLightShader = Shader.Find("Scanline Highlight/Diffuse Bump");
            normalShader = Shader.Find("Standard");

            XrayMaterial = Resources.Load<Material>("Materials/Xray");

            if (trans.parent != null)
            {
                parentView = trans.parent.GetComponent<IShowObjectView>();
            }

           
        }

        protected override void Start()
        {
            base.Start();
            // Reading Renderer.materials gives each renderer its own instances, so shader swaps
            // touch only this part. Entries are keyed by object name, and only the first renderer
            // with a given name is stored.
            var parentRenderers = GetComponentsInChildren<Renderer>();

            for (int i = 0; i < parentRenderers.Length; i++)
            {
                var item = parentRenderers[i];
                var parentMats = item.materials;
                if (!dicMaterials.ContainsKey(item.gameObject.name))
                {
                    dicMaterials.Add(item.gameObject.name, parentMats);
                }
                for (int j = 0; j < parentMats.Length; j++)
                {
                    materials.Add(parentMats[j]);
                }
            }
            
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            materials.Clear();
            dicMaterials.Clear();

            HideSignLabel();
        }

        public override void DisplayHighLight()
        {
            // Returns if the part is already selected; the base call sets the flag. Each
            // material's textures are read before the shader swap, so the highlight shader gets
            // the same main and bump textures and an empty line texture.
            if (mSelectState)
            {
                return;
            }
            base.DisplayHighLight();
            for (int i = 0; i < materials.Count; i++)
            {
                _diffuseTex = materials[i].mainTexture;
                _normalTex = null;
                if (materials[i].HasProperty("_BumpTex"))
                {
                    _normalTex = materials[i].GetTexture("_BumpTex");
                }

                materials[i].shader = highLightShader;
                materials[i].SetTexture("_MainTex", _diffuseTex);
                materials[i].SetTexture("_BumpTex", _normalTex);
                materials[i].SetTexture("_LineTex", null);
            }
        }

       

        public override void DisplayNormal()
        {
            // Every collected material goes back to Standard, whatever shader it had before
            // highlighting.
            if (!mSelectState)
            {
                return;
            }
            base.DisplayNormal();
            Debug.Log(mSelectState.ToString()+"_"+Name + "设置shader DisplayNormal");
            for (int i = 0; i < materials.Count; i++)
            {
                materials[i].shader = normalShader;
            }

           


        }

        public override void Show()
        {
            if (mState)
            {
                return;
            }
            base.Show();
            // Visibility toggles renderers, children's included, and this object's colliders, so
            // the scripts on the GameObject keep running.
            SetActive(true);
        }

        public override void Hide()
        {
            if (!mState)
            {
                return;
            }
            // base.Hide already calls DisplayNormal, which dispatches to this class's override.
            // The later DisplayNormal call therefore finds the flag false and returns.
            base.Hide();
            SetActive(false);

            HideSignLabel();

            DisplayNormal();
           

            
        }

        public override void SetTransparent()
        {
            if (mTransparentState)
            {
                return;
            }
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                // Each renderer gets a new array of the same length, every slot holding the one
                // Xray material.
                var sharedMaterials= new Material[meshRenderers[i].materials.Length];
                for (int j = 0; j < sharedMaterials.Length; j++)
                {
                    sharedMaterials[j] = XrayMaterial;
                   
                }
                meshRenderers[i].materials = sharedMaterials;
            }
            mTransparentState = true;
            if (mTransparentChanged != null)
            {
                mTransparentChanged(mTransparentState);
            }

        }

        public override void SetNoTransparent()
        {
            if (!mTransparentState)
            {
                return;
            }
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                // Arrays are restored by name. Children that share a name all get the first one's
                // array, and renderers with no saved entry keep the Xray material.
                if (dicMaterials.ContainsKey(meshRenderers[i].gameObject.name))
                {
                    meshRenderers[i].materials = dicMaterials[meshRenderers[i].gameObject.name];
                }
            }
            mTransparentState = false;
            if (mTransparentChanged != null)
            {
                mTransparentChanged(mTransparentState);
            }
        }

        public override void OnReset()
        {
            // Restores the position first; the base reset then hides the label, shows the part,
            // removes the highlight and undoes transparency.
            trans.localPosition = initialPosition;
            base.OnReset();
        }



        private void SetActive(bool _flag)
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].enabled = _flag;
            }

            for (int i = 0; i < meshColliders.Length; i++)
            {
                meshColliders[i].enabled = _flag;
            }
        }

      

    }
}
