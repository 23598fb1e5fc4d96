/*
 * Undoable commands that move objects between visible and hidden while keeping a caller-owned
 * hidden-objects list in step. CmdHideObject hides one object or a multi-selection;
 * CmdHideOtherObject shows a given set of objects and adds them to its hidden list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    // 隐藏物体引起的撤消操作
    public class CmdHideObject : ControlBaseCommand
    {
        // 多选状态下的物体集合
        private SimpleList<IShowObjectView> multiSelectObjects;

        /// <summary>
        /// Private copy of the objects to hide, so Excute can remove them from multiSelectObjects
        /// without changing the list it iterates.
        /// </summary>
        private SimpleList<IShowObjectView> selectedObjects;
        /// <summary>
        /// Shared list owned by the caller; Excute appends to it and Undo removes from it.
        /// </summary>
        private SimpleList<IShowObjectView> hideObjects;

        public CmdHideObject(IShowObjectView _obj, SimpleList<IShowObjectView> _hideObjects)
        {
            selectedObjects = new SimpleList<IShowObjectView>();
            selectedObjects.Add(_obj);
            hideObjects = _hideObjects;
        }

        public CmdHideObject(SimpleList<IShowObjectView> _selectedObjects, SimpleList<IShowObjectView> _hideObjects)
        {
            // Keeps a reference to the live multi-selection so Excute can drop each hidden object
            // from it.
            multiSelectObjects = _selectedObjects;
            selectedObjects = new SimpleList<IShowObjectView>();
            for (int i = 0; i < _selectedObjects.Count; i++)
            {
                IShowObjectView io = _selectedObjects[i];
                selectedObjects.Add(io);
            }

            hideObjects = _hideObjects;
        }

        public override void Excute()
        {
            for (int i = 0; i < selectedObjects.Count; i++)
            {
                IShowObjectView io = selectedObjects[i];
                io.Hide();

                // Only the multi-select constructor sets multiSelectObjects; the single-object
                // form leaves it null.
                if (multiSelectObjects != null)
                {
                    multiSelectObjects.Remove(io);
                }

                Debug.Log("隐藏" + io.ID);
                hideObjects.Add(io);
            }
        }

        /// <summary>
        /// Shows the objects again and removes them from hideObjects; they are not put back into
        /// the multi-selection.
        /// </summary>
        public override void Undo()
        {
            if (selectedObjects == null)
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
    }

    // 隐藏其他物体
    public class CmdHideOtherObject : ControlBaseCommand
    {
        private List<IShowObjectView> hideObjects;
        private List<IShowObjectView> otherObject;

        /// <summary>
        /// Stores both lists by reference, so later changes made by the caller change what Excute
        /// and Undo act on.
        /// </summary>
        public CmdHideOtherObject(List<IShowObjectView> _otherObj, List<IShowObjectView> _hideObjects)
        {
            otherObject = _otherObj;
            hideObjects = _hideObjects;
        }

        public override void Excute()
        {
            foreach (IShowObjectView io in otherObject)
            {
                io.Show();
                hideObjects.Add(io);
            }
        }

        public override void Undo()
        {
            if (otherObject == null)
            {
                return;
            }
            foreach (IShowObjectView io in otherObject)
            {
                io.Hide();
                hideObjects.Remove(io);
            }
        }
    }
}
