/*
 * Obsolete component form of the same bounded undo history. ExcuteCommand runs and records a
 * command, trimming the oldest beyond StackCount, and UndoCommand reverts and drops the newest.
 * Layer exposes AreaCode values as integer constants.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 命令管理
    /// </summary>
    [System.Obsolete]
    public class CommandManagerBase : MonoBehaviour
    {
        protected List<IBaseCommand> undoCommandList = new List<IBaseCommand>();

        /// <summary>
        /// Public on a MonoBehaviour, so Unity serializes it, and a value set in the Inspector
        /// replaces 50.
        /// </summary>
        public int StackCount = 50;

        /// <summary>
        /// 消息区域代码，与 AreaCode 的数值相同（ManagerCenter.Dispatch 的第一个参数）
        /// </summary>
        public static class Layer
        {
            public const int UI = (int)AreaCode.UI;
            public const int Cam = (int)AreaCode.CAMERA;
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="_cmd">Cmd.</param>
        public void ExcuteCommand(IBaseCommand _cmd)
        {
            _cmd.Excute();
            undoCommandList.Add(_cmd);

            if (this.undoCommandList.Count > StackCount)
            {
                // Only one entry is removed per call. If StackCount is lowered later, the list
                // stays at its old length under new commands and shrinks only through undo.
                undoCommandList.RemoveAt(0);
            }
        }

        /// <summary>
        /// 撤销命令
        /// </summary>
        public void UndoCommand()
        {
            if (undoCommandList.Count <= 0)
            {
                return;
            }
            IBaseCommand _undo = undoCommandList[undoCommandList.Count - 1];
            _undo.Undo();
            undoCommandList.Remove(_undo);
        }
    }
}
