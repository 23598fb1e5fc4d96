/// <summary>
/// 更改信息编辑器类型
/// </summary>
public enum InfoEditorEnumType {
    /// <summary>
    /// Chooses which kind of info the editor changes, either ordinary or hot point.
    /// </summary>
    NORMAL,
    HOTPOINT
}
