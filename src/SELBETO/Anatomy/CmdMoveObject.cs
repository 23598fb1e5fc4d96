/*
 * An undoable command that sets a Transform's world position to end on Excute and back to start on
 * Undo. It never reads the current position, so the caller must capture start before the move.
 */
using SELBETO.Anatomy;
using UnityEngine;

namespace SELBETO.Anatomy
{
    public class CmdMoveObject : IBaseCommand
    {
        private Transform modeTrans;
        private Vector3 start;
        private Vector3 end;

        public CmdMoveObject(Transform _model, Vector3 _start, Vector3 _end)
        {
            modeTrans = _model;
            start = _start;
            end = _end;
        }

        public void Excute()
        {
            modeTrans.position = end;
        }

        public void Undo()
        {
            modeTrans.position = start;
        }
    }
}
