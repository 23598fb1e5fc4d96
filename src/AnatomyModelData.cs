using System.Collections.Generic;
using UnityEngine;
using SELBETO;

/// <summary>
/// Mutable static defaults shared across the process. Changing one affects every reader.
/// </summary>
public class ViewCameraInfo
{
    public static Vector3 Position = new Vector3(0.3f, 0.6f, 0.227f);
    public static float Distance = 12f;
    public static float X = 3.5f;
    public static float Y = -15f;
}

/// <summary>
/// Same camera values as the camera fields of ViewData, without the model and object lists.
/// </summary>
[System.Serializable]
public class CameraViewInfo
{
    public float PosX;
    public float PosY;
    public float PosZ;

    public float Distance;
    public float AngleX;
    public float AngleY;
}

/// <summary>
/// 单个视图数据信息
/// </summary>
[System.Serializable]
public class ViewData
{
    /// <summary>
    /// 模型ID
    /// </summary>
    public string modelID;

    /// <summary>
    /// 相机 X坐标
    /// </summary>
    public float CamPosX;
    /// <summary>
    /// 相机 Y坐标
    /// </summary>
    public float CamPosY;
    /// <summary>
    /// 相机 Z坐标
    /// </summary>
    public float CamPosZ;
    /// <summary>
    /// 相机距离
    /// </summary>
    public float CamDistance;
    /// <summary>
    /// 相机 X角度
    /// </summary>
    public float CamAngleX;
    /// <summary>
    /// 相机 Y角度
    /// </summary>
    public float CamAngleY;

    /// <summary>
    /// 该视图显示的物体名称
    /// </summary>
    public string ShowObjects;
    /// <summary>
    /// 该视图隐藏的物体名称
    /// </summary>
    public string HideObjects;
    /// <summary>
    /// 该视图选中的物体名称
    /// </summary>
    public string SelectObjects;

}

/// <summary>
/// 模型视图数据
/// </summary>
[System.Serializable]
public class ModelViewData : ThumbInfoData
{
    /// <summary>
    /// 模型视图信息集合
    /// </summary>
    [SerializeField]
    public List<ViewData> ViewDataList;

    public ModelViewData()
    {
        // Created here so AddViewData and both removals work without a null check.
        ViewDataList = new List<ViewData>();
    }

    public void AddViewData(ViewData _viewData)
    {
        ViewDataList.Add(_viewData);
    }

    public void RemoveViewData(ViewData _viewData)
    {
        // Removes the first entry with the same reference and does nothing if there is none.
        ViewDataList.Remove(_viewData);
    }

    public void RemoveViewData(int _index)
    {
        // Throws ArgumentOutOfRangeException when _index is outside the list.
        ViewDataList.RemoveAt(_index);
    }

}
