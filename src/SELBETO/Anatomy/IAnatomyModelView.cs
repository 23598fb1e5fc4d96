/*
 * Extends the model view contract with clearing, resetting, and switching between transparent and
 * opaque display.
 */
namespace SELBETO
{
    /// <summary>
    /// 解剖模型视图接口：在模型视图上增加透明、复位与清除
    /// </summary>
    public interface IAnatomyModelView : IModelView
    {
        void Clear();

        void OnReset();

        void SetTransparent();

        void SetOpaque();
    }
}
