namespace SELBETO
{
    /// <summary>
    /// 状态接口（StateManager 驱动）
    /// </summary>
    public interface IState
    {
        void OnEnter();

        void OnUpdate();

        void OnExit();
    }
}
