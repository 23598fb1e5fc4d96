namespace SELBETO
{
    /// <summary>
    /// 指令区域代码（数值同 AreaCode）：EVENT_INSTRUCTION 是 UI 区域
    /// </summary>
    public enum Command_Instrction
    {
        EVENT_INSTRUCTION = (int)AreaCode.UI
    }
}
