/*
 * Plain data records for interactive objects: an ID with optional type and name, and a container
 * holding a list of them.
 */
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// Serializable so Unity's JsonUtility can write and read its public fields.
    /// </summary>
    [System.Serializable]
    public class InteractObjectInfo
    {
        public string Name;
        public string ID;
        public string Type;

        public InteractObjectInfo()
        {

        }
        public InteractObjectInfo(string _id, string _type = null, string _name = null)
        {
            ID = _id;
            Type = _type;
            Name = _name;
        }
    }

    public class InteractObjectData
    {
        public List<InteractObjectInfo> IObjectInfos = new List<InteractObjectInfo>();

        public InteractObjectData()
        {

        }
    }
}
