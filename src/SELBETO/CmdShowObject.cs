/*
 * Undoable show of one or several hidden objects that keeps the caller's hidden-objects list in
 * step. Excute shows them and removes them from that list; Undo hides them and adds them back.
 */
using System;
using System.Collections.Generic;

namespace SELBETO
{
    // 显示物体撤消操作
    public class CmdShowObject : ControlBaseCommand
    {
        private SimpleList<IShowObjectView> selectedObjects;
        private SimpleList<IShowObjectView> hideObjects;

        public CmdShowObject(IShowObjectView _obj, SimpleList<IShowObjectView> _hideObjects)
        {
            selectedObjects = new SimpleList<IShowObjectView>();
            selectedObjects.Add(_obj);
            hideObjects = _hideObjects;
        }

        public CmdShowObject(SimpleList<IShowObjectView> _selectedObjects, SimpleList<IShowObjectView> _hideObjects)
        {
            // Copies the selection so later changes to the caller's list do not alter which
            // objects this command affects.
            selectedObjects = new SimpleList<IShowObjectView>();
            for (int i = 0; i < _selectedObjects.Count; i++)
            {
                selectedObjects.Add(_selectedObjects[i]);
            }
            hideObjects = _hideObjects;
        }

        public override void Excute()
        {
            if (selectedObjects == null || selectedObjects.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < selectedObjects.Count; i++)
            {
                IShowObjectView io = selectedObjects[i];
                io.Show();
                hideObjects.Remove(io);
            }
        }

        public override void Undo()
        {
            if (selectedObjects == null)
            {
                return;
            }
            for (int i = 0; i < selectedObjects.Count; i++)
            {
                IShowObjectView io = selectedObjects[i];
                io.Hide();
                hideObjects.Add(io);
            }

            // After one Undo the command is spent: selectedObjects becomes null, so any later
            // Excute or Undo returns at once.
            selectedObjects.Clear();
            selectedObjects = null;
        }
    }
}
