namespace SELBETO
{
    /// <summary>
    /// 加载本地模型的方式
    /// </summary>
    public enum LOADPATHWAY
    {
        sdcard  //从存储卡加载（路径加 file:/// 前缀）
    }
}
