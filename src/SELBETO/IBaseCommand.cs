/*
 * Command contract with Excute to apply and Undo to reverse.
 */
namespace SELBETO
{

    /// <summary>
    /// 命令基类抽象接口
    /// </summary>
    public interface IBaseCommand
    {

        void Excute();

        void Undo();
    }
}
