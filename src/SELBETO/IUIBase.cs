namespace SELBETO
{
    /// <summary>
    /// UI框架基础接口
    /// </summary>
    public interface IUIBase<TParam> {



        /// <summary>
        /// UI创建接口
        /// </summary>
        void OnCreate();


        /// <summary>
        /// UI显示接口
        /// </summary>
        void OnShow();

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="param"></param>
        void SetParam(TParam param);

        /// <summary>
        /// UI隐藏
        /// </summary>
        void OnHide();

        /// <summary>
        /// UI移除
        /// </summary>
        void OnRemove();

        /// <summary>
        /// Update
        /// </summary>
        void OnUpdate();


    }
}
