/*
 * Undoable move that records a transform's start and end world positions; Excute places it at the
 * end position and Undo back at the start.
 */
using UnityEngine;

namespace SELBETO
{
    // 移动物体的撤消操作
    public class CmdMoveObject : ControlBaseCommand
    {
        private Transform Target;
        private Vector3 InitPosition;
        private Vector3 FishPosition;
        public CmdMoveObject(Transform _target, Vector3 _init, Vector3 _finish)
        {
            Target = _target;
            InitPosition = _init;
            FishPosition = _finish;
        }

        public override void Excute()
        {
            Target.position = FishPosition;
        }

        public override void Undo()
        {
            // Unity's overloaded null comparison also matches a destroyed Transform, so Undo skips
            // objects already removed from the scene.
            if (Target == null)
            {
                return;
            }
            Target.position = InitPosition;
        }
    }
}
