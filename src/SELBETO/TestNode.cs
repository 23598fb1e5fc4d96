using UnityEngine;

namespace SELBETO
{
    public class TestNode : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            UIEventListener.AddListener(this.gameObject, EventTriggerType.OnClick, (obj) =>
            {
                // Clicking this object sends "NODE_SEND_MSSAGE" to area 2. The code must match the
                // receiver's spelling exactly.
                ManagerCenter.Dispatch(2, "NODE_SEND_MSSAGE", "TEST");
            });
        }
    }
}
