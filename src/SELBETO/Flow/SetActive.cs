/*
 * Action node that finds a scene object by name in Awake and, on each OnRun call, sets its active
 * state to IsActive and reports COMPLETE.
 */
using DG.Tweening;
using Loxodon.Framework.Localizations;
using UnityEngine;

namespace SELBETO.Flow
{
    [NodeClass("SetActive", NodeClassAttribute.NodeType.Leaf)]
    public class SetActive : ActionNode
    {
        [NodeParameter("TargetName")]
        public string TargetName;
        [HideInInspector]
        public GameObject TargetObject;
        [NodeParameter("isActive")]
        public bool IsActive;

        protected override void Awake()
        {
            base.Awake();
            TargetObject = GetSceneObject(TargetName);
            if (TargetObject == null)
            {
                Debug.LogError(ID + "TargetObject为空！请检查");
                return;
            }

        }
        public override void OnEnter()
        {
            base.OnEnter();
        }
        public override NodeState OnRun()
        {
            // The change is made in OnRun, not OnEnter; if the target was not found in Awake,
            // TargetObject is null here and this call throws.
            TargetObject.SetActive(IsActive);
            return NodeState.COMPLETE;
        }

    }
}
