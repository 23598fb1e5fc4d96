/*
 * Undoable show-all over a snapshot of a list: Excute shows each object, and Undo hides each one,
 * including any that were already visible.
 */
using System;

namespace SELBETO
{
    // 显示所有物体命令
    public class CmdShowAll : ControlBaseCommand
    {
        private SimpleList<IShowObjectView> clickObjList;

        public CmdShowAll(SimpleList<IShowObjectView> _list)
        {
            // An empty list leaves clickObjList null, which makes both Excute and Undo do nothing.
            if (_list.Count > 0)
            {
                clickObjList = new SimpleList<IShowObjectView>();
                for (int i = 0; i < _list.Count; i++)
                {
                    this.clickObjList.Add(_list[i]);
                }
            }
        }public override void Excute()
        {
            if (clickObjList == null || clickObjList.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < clickObjList.Count; i++)
            {
                this.clickObjList[i].Show();
            }
        }
        public override void Undo()
        {
            if (clickObjList == null)
            {
                return;
            }
            for (int i = 0; i < clickObjList.Count; i++)
            {
                this.clickObjList[i].Hide();
            }
        }
    }
}
