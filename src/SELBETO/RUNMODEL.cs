namespace SELBETO
{
    /// <summary>
    /// 运行模式
    /// </summary>
    public enum RUNMODEL
    {
        /// <summary>
        /// NULL is 0, so a default-initialised RUNMODEL reads as not set.
        /// </summary>
        NULL,   //未设置
        VR,     //三维模式
        AR      //增强现实模式
    }
}
