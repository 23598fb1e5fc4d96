/*
 * Base view that points each derived UI at the ObjectShower UI path.
 */
using SELBETO;

[CustomUIClass("ObjectShowerUIBase", typeof(ObjectShowerUIBase))]
public class ObjectShowerUIBase : SELBETO.UI.UIViewBase
{
    public ObjectShowerUIBase()
    {
        UIPath = "ObjectShower";
    }
}
