/*
 * Base for windows under the Common UI path, taking file and resource services from SimpleContext
 * at construction.
 */
using SELBETO;
using SELBETO.UI;

public class CommonUIBase : VRUIAnimBaseView
{
    protected IResLoad resLoad;
    protected IFileOperation ol;

    public CommonUIBase()
    {
        UIPath = "Common";
        ol = SimpleContext.Get<IFileOperation>();
        resLoad = SimpleContext.Get<IResLoad>();
    }
}
