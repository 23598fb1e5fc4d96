/// <summary>
/// 普通标签
/// </summary>
public class SignInfoNormal : ModelSignInfo<SignInfoNormal>
{
    /// <summary>
    /// Resources path of the plain label prefab loaded by base OnInit.
    /// </summary>
    protected override string GetSignPath()
    {
        return "Bundles/Prefabs/ModelSignLabel/SignLabel";
    }
}
