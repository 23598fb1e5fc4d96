namespace SELBETO
{
    /// <summary>
    /// 模型视图的点击类型. The code keeps it on the views but reads no value of it.
    /// </summary>
    public enum ClickTypeEnum
    {
    }
}
