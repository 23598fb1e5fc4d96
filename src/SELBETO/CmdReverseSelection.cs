/*
 * Reverse-selection command whose Excute and Undo only pass through to the ControlBaseCommand base
 * behaviour.
 */
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 反选指令
    /// </summary>
    public class CmdReverseSelection : ControlBaseCommand
    {
        private List<IShowObjectView> ReverseSelectionClickObjList;

        public CmdReverseSelection()
        {
            
        }

        public override void Excute()
        {
            base.Excute();
        }

        public override void Undo()
        {
            base.Undo();
        }
    }
}
