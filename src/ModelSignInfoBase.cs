/*
 * Defines the shared life cycle of a model sign label and the serializable records it is built
 * from. OnInit loads the prefab from Resources at the path the subclass supplies, parents and
 * places it from a SignLabel, copies its ID and Name, and hooks OnClick to a trigger component on
 * every collider. SignLabel stores position and angle as two-decimal strings, parsed back to
 * vectors when a label is placed. SignLabelInfo groups the labels of one model, and SignInfoData
 * lists those groups.
 */
using System.Collections.Generic;
using UnityEngine;
using SELBETO;

/// <summary>
/// 模型标签基类
/// </summary>
public abstract class ModelSignInfoBase : ISignLabel, System.IDisposable
{
    protected string mID;
    protected string mName;
    protected GameObject signObject;
    protected Transform mParent;

    /// <summary>
    /// 标签预制体路径
    /// </summary>
    protected abstract string GetSignPath();
    public abstract void OnUpdate();
    public abstract void OnClick(object _eventData = null);
    public abstract void DisplayNormal();
    public abstract void DisplayHighLight();

    public string ID
    {
        get { return mID; }
        set { mID = value; }
    }

    public string Name
    {
        get { return mName; }
        set { mName = value; }
    }

    public virtual void OnInit(Transform _parent, SignLabel _info)
    {
        mParent = _parent;
        // Resources.Load returns null for a wrong path, and Instantiate then throws before any
        // field is set.
        signObject = Object.Instantiate<GameObject>(Resources.Load<GameObject>(GetSignPath()));
        signObject.transform.SetParent(mParent);
        // Position and angle are local, so the label follows _parent when it moves.
        signObject.transform.localPosition = _info.GetPosition();
        signObject.transform.localEulerAngles = _info.GetAgle();
        mID = _info.ID;
        mName = _info.Name;

        Collider[] colliders = signObject.GetComponentsInChildren<Collider>();
        // A prefab without colliders gets no click hook, although mID and mName are already set.
        if (colliders.Length == 0) return;

        for (int i = 0; i < colliders.Length; i++)
        {
            ITriggerEvent _trigger = colliders[i].gameObject.AddComponent<ObjectTriggerEvent>();
            _trigger.OnClick += OnClick;
        }
    }

    public virtual void Dispose()
    {
        Object.Destroy(signObject);
    }
}

/// <summary>
/// 单个标签数据
/// </summary>
[System.Serializable]
public class SignLabel
{
    public string ID;
    public string Name;
    public string Pos_X;
    public string Pos_Y;
    public string Pos_Z;
    public string Angle_X;
    public string Angle_Y;
    public string Angle_Z;

    public SignLabel(string _id, string _name, Vector3 _pos, Vector3 _angle)
    {
        ID = _id;
        Name = _name;
        // Values are rounded to two decimals, so 1.234 is stored as "1.23" and read back as 1.23.
        Pos_X = _pos.x.ToString("f2");
        Pos_Y = _pos.y.ToString("f2");
        Pos_Z = _pos.z.ToString("f2");
        Angle_X = _angle.x.ToString("f2");
        Angle_Y = _angle.y.ToString("f2");
        Angle_Z = _angle.z.ToString("f2");
    }

    public Vector3 GetPosition()
    {
        Vector3 _pos = Vector3.zero;
        // float.Parse throws on null or non-numeric text, so every one of the six string fields
        // must hold a number.
        _pos.x = float.Parse(Pos_X);
        _pos.y = float.Parse(Pos_Y);
        _pos.z = float.Parse(Pos_Z);
        return _pos;
    }

    public Vector3 GetAgle()
    {
        Vector3 _angle = Vector3.zero;
        _angle.x = float.Parse(Angle_X);
        _angle.y = float.Parse(Angle_Y);
        _angle.z = float.Parse(Angle_Z);
        return _angle;
    }
}

/// <summary>
/// 模型的标签集合
/// </summary>
[System.Serializable]
public class SignLabelInfo
{
    public string ID;
    public string Type;
    [SerializeField]
    public List<SignLabel> SignLabelList;

    public SignLabelInfo(string _id)
    {
        ID = _id;
        SignLabelList = new List<SignLabel>();
    }
}

public class SignInfoData
{
    [SerializeField]
    public List<SignLabelInfo> SignLabelInfoList = new List<SignLabelInfo>();
}
