/*
 * Progress display with Info text and a Progress value, shown and hidden explicitly.
 */
namespace SELBETO
{
    /// <summary>
    /// 进度条控制器
    /// </summary>
    public interface IProgressBar
    {
        string Info { get; set; }

        float Progress { get; set; }

        void Show();

        void Hide();
    }
}
