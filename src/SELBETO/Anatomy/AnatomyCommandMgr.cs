/*
 * Mirrors the command list's size into the anatomy view model's CmdStackCount after each execute
 * and undo, so bound UI can show how many commands are stacked.
 */
namespace SELBETO.Anatomy
{
    public class AnatomyCommandMgr : CommandManager
    {
        protected AnatomyViewModel AnatomyViewModel;

        /// <summary> 构造函数 </summary>
        public AnatomyCommandMgr(int _count) : base(_count)
        {
            StackCount = _count;

            this.AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel> ();
        }

        /// <summary> 执行命令 </summary>
        public override void Excute(IBaseCommand _cmd)
        {
            base.Excute(_cmd);
            // Read after base.Excute so the count reflects the list once the base has changed it.
            this.AnatomyViewModel.CmdStackCount.Value = this.commandList.Count;

        }

        /// <summary> 撤销 </summary>
        public override void Undo()
        {
            base.Undo();
            this.AnatomyViewModel.CmdStackCount.Value = this.commandList.Count;
        }
    }

}
