/*
 * Leaf node that asks the VRUIManager singleton to hide the UI view named UIViewName. It completes
 * at once, or, with IsWait, when the manager runs the supplied callback.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// VRUIShowAction配套使用,隐藏UI
    /// </summary>
    public class VRUIHideAction : ActionNode
    {
        /// <summary>
        /// UIName
        /// </summary>
        public string UIViewName;

        public override void OnEnter()
        {
            base.OnEnter();
            
            if (!string.IsNullOrEmpty(UIViewName))
            {
                if (IsWait)
                {
                    MonoSingleton<VRUIManager>.Instance.HideUIView(UIViewName, () => { nodeState = NodeState.COMPLETE; });
                }
                else
                {
                    MonoSingleton<VRUIManager>.Instance.HideUIView(UIViewName);
                    nodeState = NodeState.COMPLETE;
                }
            }
            else
            {
                // With no name, nothing is hidden and nodeState stays READY, so the node does not
                // complete on its own.
                Debug.LogError("UIViewName为空,请检查!");
            }
        }

        public override NodeState OnRun()
        {
            return nodeState;
        }
    }
}
