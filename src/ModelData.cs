/*
 * Describes model asset paths in two forms, a serializable record with an ID and a
 * ScriptableObject holding the same path fields without it, plus a tree of ModelData nodes. Each
 * node carries an ID, an optional Index, a Name and a child list. The extension methods build that
 * tree: Create returns a new node and ignores the receiver, while every AddChild appends to the
 * receiver's ChildData and returns the receiver. Chained calls therefore add siblings:
 * root.AddChild("a").AddChild("b") gives root two direct children, not a nested chain.
 */
using System.Collections.Generic;
using SELBETO;
using UnityEngine;

[System.Serializable]
public class ModelPathInfo
{
    public string ModelID;
    /// <summary>
    /// 模型路径名称
    /// </summary>
    public string ModeRootName;
    public string ModelInfoPath;
    public string ModelAssetPath;
    public string ModelDetailInfoPath;
    public string ModelSignInfoPath;
}

/// <summary>
/// 模型读取路径信息类
/// </summary>
public class ModelBaseInfo : ScriptableObject
{
    /// <summary>
    /// 模型路径名称
    /// </summary>
    public string ModeRootName;
    /// <summary>
    /// 系统的说明信息表格路径
    /// </summary>
    public string ModelInfoPath;
    /// <summary>
    /// 模型资源地址
    /// </summary>
    public string ModelAssetPath;
    /// <summary>
    /// 模型数据结构信息地址
    /// </summary>
    public string ModelDetailInfoPath;
    /// <summary>
    /// 模型标签信息地址
    /// </summary>
    public string ModelSignInfoPath;
}

/// <summary>
/// 模型数据类
/// </summary>
[System.Serializable]
public class ModelData
{
    public string ID;
    public string Index;
    /// <summary>
    /// 模型名称
    /// </summary>
    public string Name;
    /// <summary>
    /// 子物体集合
    /// </summary>
    [SerializeField]
    public List<ModelData> ChildData;

    public ModelData(string _id)
    {
        ID = _id;
        // Both constructors create the child list, so AddChild never meets a null ChildData on
        // nodes built through them.
        ChildData = new List<ModelData>();
    }

    public ModelData(string _id, string _index)
    {
        ID = _id;
        Index = _index;
        ChildData = new List<ModelData>();
    }
}

public static class ModelDataExtension
{
    public static ModelData Create(this ModelData _md, string _id)
    {
        // Only the local parameter is reassigned and the caller's variable stays as it was, so
        // callers must use the return value.
        _md = new ModelData(_id);
        return _md;
    }

    public static ModelData Create(this ModelData _md, string _id, string _index)
    {
        _md = new ModelData(_id, _index);
        return _md;
    }

    public static ModelData AddChild(this ModelData _md, string _id)
    {
        var _m = new ModelData(_id);
        _md.ChildData.Add(_m);
        return _md;
    }

    public static ModelData AddChild(this ModelData _md, string _id, string _index)
    {
        var _m = new ModelData(_id, _index);
        _md.ChildData.Add(_m);
        return _md;
    }

    public static ModelData AddChild(this ModelData _md, ModelData _m)
    {
        // The given instance itself is added, not a copy, so adding one node under two parents
        // makes it appear in both places.
        _md.ChildData.Add(_m);
        return _md;
    }
}
