/*
 * Serializable tree menu node carrying an ID, a display name, a string index and its child nodes.
 */
using System.Collections.Generic;

[System.Serializable]
public class TreeMenuDataBase : IModeData
{
    List<IModeData> mChildData;
    private string mID;
    private string mName;
    private string mIndex;

    public List<IModeData> ChildData { get => mChildData; set => mChildData = value; }
    public string ID { get => mID; set => mID = value; }
    public string Name { get => mName; set => mName = value; }
    public string Index { get => mIndex; set => mIndex = value; }

    public TreeMenuDataBase(string _menuID, string _menuName)
    {
        mID = _menuID;
        mName = _menuName;
        // Children start as an empty list, so TreeMenu's Count check sees zero rather than null.
        mChildData = new List<IModeData>();
    }
}
