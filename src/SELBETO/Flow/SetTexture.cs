/*
 * Action node that replaces the main texture of one material on a named mesh object. Awake finds
 * the object's MeshRenderer, picks the material at MaterialIndex and loads the texture from
 * TexurePath. OnEnter then assigns the texture and completes. ExecuteInEditMode makes Awake run in
 * the editor too.
 */
using Loxodon.Framework.Localizations;
using UnityEngine;

using Loxodon.Framework.Services;
using Loxodon.Framework.Contexts;

namespace SELBETO.Flow
{
    /// <summary>
    /// 在编辑器模式下刷新，为了让纹理能显示出来
    /// </summary>
    [ExecuteInEditMode]
    [NodeClass("SetTexture", NodeClassAttribute.NodeType.Leaf)]
    public class SetTexture : ActionNode
    {
        [HideInInspector]
        public Material Mat;
        [NodeParameter("MeshObjectName")]
        public string MeshObjectName;
        [NodeParameter("MaterialIndex")]
        public int MaterialIndex = 0;

        [HideInInspector]
        public Texture Tex;
        [NodeParameter("TexurePath")]
        public string TexurePath;
        protected override void Awake()
        {
            base.Awake();
            GameObject Obj = GetSceneObject(MeshObjectName);
            if (Obj == null)
            {
                Debug.LogError(name + MeshObjectName + "未获取到！");
                return;
            }
            // renderer.materials returns this renderer's own material instances, so the change
            // does not touch the shared asset or other renderers. The object needs a MeshRenderer,
            // and MaterialIndex must be below its material count.
            Material[] mats = Obj.GetComponent<MeshRenderer>().materials;
            Mat = mats[MaterialIndex];
            Tex = NodeUtil.GetTexture(TexurePath);
        }
        public override void OnEnter()
        {
            base.OnEnter();
            if (Mat == null || Tex == null)
            {
                Debug.LogError("SetTexture参数为空！");
                return;
            }
            Mat.mainTexture = Tex;
            nodeState = NodeState.COMPLETE;
        }

        public override NodeState OnRun()
        {
            return nodeState;
        }
        public override void SetAttribute()
        {
        }
    }
}
