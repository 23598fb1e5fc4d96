/*
 * An undoable command that gives a set of model views the see-through look and restores their
 * opaque materials on undo, running an optional callback after each step. The views are copied
 * into the command's own list at construction, so the caller's list can change afterwards without
 * effect.
 */
using SELBETO.Anatomy;
using System;
using UnityEngine;

namespace SELBETO.Anatomy
{
    public class CmdTransparent : IBaseCommand
    {
        private Action<SimpleList<IAnatomyModelView>> excuteAction;
        private Action<SimpleList<IAnatomyModelView>> undoAction;

        private SimpleList<IAnatomyModelView> modeList = new SimpleList<IAnatomyModelView>();
        public CmdTransparent(IAnatomyModelView _modelView)
        {
            modeList.Add(_modelView);
        }

        public CmdTransparent(SimpleList<IAnatomyModelView> _modelViewList)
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
        public CmdTransparent(SimpleList<IAnatomyModelView> _modelViewList, Action<SimpleList<IAnatomyModelView>> _excuteAction,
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
                modeList[i].SetTransparent();
            }
            if (excuteAction != null)
            {
                excuteAction(modeList);
            }
        }

        /// <summary>
        /// SetNoHighlight runs before SetOpaque because, for AnatomyModelView, a highlight tint
        /// sits on the original materials rather than on XrayMat; without it, the restored
        /// materials would come back yellow.
        /// </summary>
        public void Undo()
        {
            for (int i = 0; i < modeList.Count; i++)
            {
                modeList[i].SetNoHighlight();
                modeList[i].SetOpaque();
            }
            if (undoAction != null)
            {
                undoAction(modeList);
            }
        }


    }
}
