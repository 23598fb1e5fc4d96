/*
 * Plain data holders: a scene object has an ID, a name and type entries, and each entry names a
 * type with lists of attribute names and attribute values.
 */
using System.Collections.Generic;

namespace SELBETO
{
    public class ObjectAttributeValue
    {
        public string ValueType;
        public string Value;
    }
    public class ObjectTypeInfo
    {
        public string Type;
        public List<string> Attribute;
        public List<object> AttributeValue;
    }
    public class SceneObjectInfo
    {
        public string ID;
        public string Name;
        public List<ObjectTypeInfo> TypeList;
    }
}
