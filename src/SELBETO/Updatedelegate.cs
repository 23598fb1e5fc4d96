namespace SELBETO
{
    /// <summary>
    /// 每帧更新委托（页面的 Update）
    /// </summary>
    public delegate void Updatedelegate();
}
