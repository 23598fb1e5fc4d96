namespace SELBETO
{
	/// <summary>
	/// 模块基类接口
	/// </summary>
	public interface IModuleBase
	{

        /// <summary>
        /// 模块间通过广播方式进行通信。详见Messenger类。
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="Message"></param>
        void Excute (string eventCode,object Message);
	}
}
