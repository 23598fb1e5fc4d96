/*
 * Scene object that binds SPHERE_MOVE after registering. Excute unboxes the payload as a Vector3,
 * throwing on any other type, and sets the world position to it unchanged.
 */
using UnityEngine;

namespace SELBETO
{
    public class SphereCommand
    {
        public const string SPHERE_MOVE = "SPHERE_MOVE";
    }

    public class SphereController : ObjectControlBase
    {
        public override void OnInit()
        {
            base.OnInit();
            Bind(new string[] { SphereCommand.SPHERE_MOVE });
        }

        public override void Excute(string eventCode, object message)
        {
            if (eventCode == SphereCommand.SPHERE_MOVE)
            {
                Vector3 pos = (Vector3)message;
                Move(pos);
            }
        }

        public void Move(Vector3 _data)
        {
            transform.position = _data * 1f;
        }

    }
}
