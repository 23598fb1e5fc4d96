/*
 * Declares a mark point controller that is set up from a hot point list, then shown by type,
 * hidden or cleared.
 */
using SELBETO.Anatomy;

namespace SELBETO
{
    /// <summary>
    /// 定位点（标记点）控制器接口
    /// </summary>
    public interface IMarkPointCtrl
    {
        void Initialize(ModelHotPointList _modelHotPointList);

        void SetPointState(string _id);

        void ClearMarkEffect();

        void Clear();

        void Hide();

        void ShowByType(string _type);

        void Update();
    }
}
