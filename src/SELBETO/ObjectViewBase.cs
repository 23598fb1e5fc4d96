/*
 * Gives view components a Dispatch that hands an event code and payload to
 * SceneObjctManager.Excute.
 */
using UnityEngine;

namespace SELBETO
{
    public abstract class ObjectViewBase : MonoBehaviour
    {
        public virtual void Dispatch(string eventCode, object message)
        {
            SceneObjctManager.Instance.Excute(eventCode, message);
        }
    }
}
