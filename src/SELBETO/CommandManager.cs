/*
 * Keeps a bounded undo history. Excute runs a command and then records it, dropping the oldest
 * once more than StackCount are held, and Undo reverts and discards the newest. With StackCount 2,
 * running A, B and C leaves B and C, so A can no longer be undone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    public class CommandManager
    {
        protected SimpleList<IBaseCommand> commandList = new SimpleList<IBaseCommand>();
        protected int StackCount = 50;

        public CommandManager(int _count)
        {
            this.StackCount = _count;
        }

        public virtual void Excute(IBaseCommand _cmd)
        {
            // A command that throws here is never recorded.
            _cmd.Excute();

            commandList.Add(_cmd);

            if (this.commandList.Count > StackCount)
            {
                commandList.RemoveAt(0);
            }
        }

        public virtual void Undo()
        {
            if (commandList.Count <= 0)
            {
                return;
            }

            IBaseCommand _undo = commandList[commandList.Count - 1];
            _undo.Undo();
            commandList.Remove(_undo);
        }

        public virtual void OnReset()
        {
            commandList.Clear();
        }
    }
}
