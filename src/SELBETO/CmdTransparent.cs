/*
 * Undoable command that makes a set of object views transparent, the counterpart of
 * CmdNoTransparent. Undo makes each of them opaque regardless of its earlier state.
 */
using System.Collections.Generic;

namespace SELBETO
{
    //为所选物体设置成透明
    public class CmdTransparent : ControlBaseCommand
    {
        private List<IShowObjectView> tansparentObjects = new List<IShowObjectView>();
        /// <summary>
        /// Copies the caller's list element by element, so later changes to it leave this command
        /// unaffected.
        /// </summary>
        public CmdTransparent(List<IShowObjectView> _objects)
        {
            foreach (IShowObjectView item in _objects)
            {
                tansparentObjects.Add(item);
            }
        }
        public CmdTransparent(IShowObjectView _object)
        {
            if (!tansparentObjects.Contains(_object))
            {
                tansparentObjects.Add(_object);
            }
        }
        public override void Excute()
        {
            foreach (IShowObjectView io in tansparentObjects)
            {
                io.SetTransparent();
            }
        }

        public override void Undo()
        {
            if (tansparentObjects == null)
            {
                return;
            }
            foreach (IShowObjectView io in tansparentObjects)
            {
                io.SetNoTransparent();
            }
        }
    }
}
