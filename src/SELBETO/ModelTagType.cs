namespace SELBETO
{
    /// <summary>
    /// 模型标签类型. AnatomyViewModel holds one; no value of it is read.
    /// </summary>
    public enum ModelTagType
    {
    }
}
