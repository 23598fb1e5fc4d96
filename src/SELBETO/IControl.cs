/// <summary>
/// 控制对象标记接口 (base of the global-namespace ISceneObject in ObjectControlBase.cs).
/// </summary>
public interface IControl
{
}
