/*
 * Undoable command that makes a set of object views opaque. Undo makes every one of them
 * transparent, whatever each looked like before Excute ran.
 */
using System.Collections.Generic;

namespace SELBETO
{
    //为所选物体设置成不透明
    public class CmdNoTransparent : ControlBaseCommand
    {
        private List<IShowObjectView> noTansparentObjects = new List<IShowObjectView>();

        /// <summary>
        /// Copies the given list element by element, so later changes by the caller do not affect
        /// this command.
        /// </summary>
        public CmdNoTransparent(List<IShowObjectView> _objects)
        {
            foreach (IShowObjectView item in _objects)
            {
                noTansparentObjects.Add(item);
            }
        }
        public CmdNoTransparent(IShowObjectView _object)
        {
            if (!noTansparentObjects.Contains(_object))
            {
                noTansparentObjects.Add(_object);
            }
        }
        public override void Excute()
        {
            foreach (IShowObjectView io in noTansparentObjects)
            {
                io.SetNoTransparent();
            }
        }
        public override void Undo()
        {
            if (noTansparentObjects == null)
            {
                return;
            }
            foreach (IShowObjectView io in noTansparentObjects)
            {
                io.SetTransparent();
            }
        }
    }
}
