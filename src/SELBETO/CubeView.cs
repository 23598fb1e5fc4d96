using UnityEngine;
using UnityEngine.Events;

namespace SELBETO
{
    /// <summary>
    /// Empty component: it adds no behaviour to the object it sits on.
    /// </summary>
    public class CubeView: MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
    
        }

    }
}
