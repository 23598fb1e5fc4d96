/*
 * Undoable highlight of one object view: Excute highlights it, and Undo returns it to normal
 * display unless no object was given.
 */
namespace SELBETO
{
    public class CmdHighLight : ControlBaseCommand
    {
        public IShowObjectView CmdObject;
        public CmdHighLight(IShowObjectView _obj)
        {
            CmdObject = _obj;
        }

        public override void Excute()
        {
            CmdObject.DisplayHighLight();
        }

        public override void Undo()
        {
            if (CmdObject == null)
            {
                return;
            }
            CmdObject.DisplayNormal();
        }
    }
}
