/*
 * Action node that moves a named object either onto another object's world position or to
 * TargetPosition in world or local space. Both objects are looked up on each entry, and OnRun
 * applies the move and reports COMPLETE.
 */
using DG.Tweening;
using Loxodon.Framework.Localizations;
using UnityEngine;
namespace SELBETO.Flow
{
    [NodeClass("SetPosition", NodeClassAttribute.NodeType.Leaf)]
    public class SetPosition : ActionNode
    {
        /// <summary>
        /// NodeUtil.CreateNodes matches stored values by the C# field name TargetObjectName, not by
        /// this label.
        /// </summary>
        [NodeParameter("TargetObject")]
        public string TargetObjectName;
        [HideInInspector]
        public GameObject TargetObject;
        [NodeParameter("RelativeObjectName")]
        public string RelativeObjectName;
        [HideInInspector]
        public GameObject RelativeObject;
        [NodeParameter("TargetPosition")]
        public Vector3 TargetPosition;
        [NodeParameter("IsLocal")]
        public bool IsLocal = true;
        protected override void Awake()
        {
            base.Awake();
        }
        public override void OnEnter()
        {
            base.OnEnter();
            TargetObject = GetSceneObject(TargetObjectName);
            RelativeObject = GetSceneObject(RelativeObjectName);
            if (TargetObject == null || RelativeObject == null)
            {
                Debug.LogError(ID + "TargetObject&&RelativeObject，请检查");
                return;
            }

        }
        public override NodeState OnRun()
        {
            // A found RelativeObject takes priority, so TargetPosition and IsLocal matter only
            // when it is missing. Example: with IsLocal true and TargetPosition (0, 1, 0), the
            // object sits one unit above its parent's origin.
            if (RelativeObject != null)
            {
                TargetObject.transform.position = RelativeObject.transform.position;

            }
            else
            {
                if (IsLocal == false)
                {
                    TargetObject.transform.position = TargetPosition;
                }
                else
                {
                    TargetObject.transform.localPosition = TargetPosition;
                }
            }

            return NodeState.COMPLETE;
        }

    }
}
