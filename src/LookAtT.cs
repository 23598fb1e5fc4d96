using UnityEngine;

[ExecuteInEditMode]
public class LookAtT : MonoBehaviour
{
    public Transform target;
    // Use this for initialization
    void Start()
    {
        // This replaces any target set in the inspector. With no parent, target stays null and
        // Update does nothing.
        target = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}
