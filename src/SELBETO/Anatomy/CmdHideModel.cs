/*
 * An undoable command that hides a set of model views and shows them again on undo, running an
 * optional callback after each step. The views are copied into the command's own list at
 * construction, so later changes to the caller's list don't affect what Excute and Undo touch.
 */
using SELBETO.Anatomy;
using System;
using UnityEngine;

namespace SELBETO.Anatomy
{
    public class CmdHideModel : IBaseCommand
    {
        private SimpleList<IAnatomyModelView> modeList = new SimpleList<IAnatomyModelView>();
        private Action<SimpleList<IAnatomyModelView>> excuteAction;
        private Action<SimpleList<IAnatomyModelView>> undoAction;

        public CmdHideModel(IAnatomyModelView _modelView)
        {
            modeList.Add(_modelView);
        }

        public CmdHideModel(SimpleList<IAnatomyModelView> _modelViewList)
        {
            for (int i = 0; i < _modelViewList.Count; i++)
            {
                modeList.Add(_modelViewList[i]);
            }
        }

        /// <summary>
        /// Each callback receives the command's own list after every view has been handled; either
        /// callback may be null.
        /// </summary>
        public CmdHideModel(SimpleList<IAnatomyModelView> _modelViewList, Action<SimpleList<IAnatomyModelView>> _excuteAction,
            Action<SimpleList<IAnatomyModelView>> _undoAction)
        {
            for (int i = 0; i < _modelViewList.Count; i++)
            {
                modeList.Add(_modelViewList[i]);
            }
            excuteAction = _excuteAction;
            undoAction = _undoAction;
        }

        public void Excute()
        {
            for (int i = 0; i < modeList.Count; i++)
            {
                modeList[i].Hide();
            }
            if (excuteAction != null)
            {
                excuteAction(modeList);
            }
        }

        /// <summary>
        /// The highlight is cleared before Show, so an undone view comes back in its original
        /// colors rather than still tinted.
        /// </summary>
        public void Undo()
        {
            for (int i = 0; i < modeList.Count; i++)
            {
                modeList[i].SetNoHighlight();
                modeList[i].Show();
            }
            if (undoAction != null)
            {
                undoAction(modeList);
            }
        }
    }
}
