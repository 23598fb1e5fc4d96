/*
 * Leaf node that shows a named UI view through the VRUIManager singleton at ShowPositionTarget. It
 * passes one value, picked by objectType from the typed fields. With IsWait, the node completes
 * when the manager runs the callback; otherwise it completes right after the call.
 */
using DG.Tweening;
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 展示UI
    /// </summary>
    public class VRUIShowAction : ActionNode
    {
        public enum ObjectType
        {
            Null,
            GameObject,
            Transform,
            String,
            Float,
            Int,
            ScriptableObject
        }

        /// <summary>
        /// Selects which of the typed fields below is sent as Value when the view is shown.
        /// </summary>
        public ObjectType objectType;

        /// <summary>
        /// UIName
        /// </summary>
        public string UIViewName;

        /// <summary>
        /// 对象出现时的位置
        /// </summary>
        public GameObject ShowPositionTarget;


        /// <summary>
        /// 显示UI时附带的数据类型
        /// </summary>
        public object Value;

        public string stringValue;
        public int intValue;
        public float floatValue;
        public Transform transformValue;
        public GameObject gameObjectValue;

        [SerializeField]
        public ScriptableObject objectData;

        public override void OnEnter()
        {
            // ObjectType.Null matches no case, so Value keeps whatever it already held. Int and
            // Float values are boxed into Value.
            switch (objectType)
            {
                case ObjectType.GameObject:
                    Value = gameObjectValue;
                    break;
                case ObjectType.Transform:
                    Value = transformValue;
                    break;
                case ObjectType.Int:
                    Value = intValue;
                    break;
                case ObjectType.Float:
                    Value = floatValue;
                    break;
                case ObjectType.String:
                    Value = stringValue;
                    break;
                case ObjectType.ScriptableObject:
                    Value = objectData;
                    break;
            }

            base.OnEnter();
            if (!string.IsNullOrEmpty(UIViewName))
            {
                if (IsWait)
                {
                    MonoSingleton<VRUIManager>.Instance.ShowUIView(UIViewName, ShowPositionTarget, Value,
                        () => { nodeState = NodeState.COMPLETE; });
                }
                else
                {
                    MonoSingleton<VRUIManager>.Instance.ShowUIView(UIViewName, ShowPositionTarget, Value);
                    nodeState = NodeState.COMPLETE;
                }
            }
            else
            {
                // An empty name shows nothing and leaves nodeState at READY, so OnRun never
                // reports COMPLETE.
                Debug.LogError("UIViewName为空,请检查!");
            }
        }

        public override NodeState OnRun()
        {
            return nodeState;
        }
    }
}
