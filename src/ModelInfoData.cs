using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 每个模型的详细信息
/// </summary>
[System.Serializable]
public class ModelInfo
{
    /// <summary>
    /// Images has no initializer, so it is null on a ModelInfo created with new until something
    /// assigns it.
    /// </summary>
    [SerializeField]
    public List<string> Images;

    /// <summary>
    /// 模型名称
    /// </summary>
    [SerializeField]
    public string Name = "";
    [SerializeField]
    public string ID = "";

    /// <summary>
    /// 英语名称
    /// </summary>
    [SerializeField]
    public string EnName = "";

    /// <summary>
    /// 英文语音
    /// </summary>
    [SerializeField]
    public string EnAudio = "";
    /// <summary>
    /// 视频名称
    /// </summary>
    [SerializeField]
    public string Video = "";
    /// <summary>
    /// 模型简介
    /// </summary>
    [SerializeField]
    [TextArea]
    public string Info = "";
}

/// <summary>
/// 模型说明数据信息类
/// </summary>
[System.Serializable]
public class ModelInfoData
{
    /// <summary>
    /// 模型说明数据集合
    /// </summary>
    [SerializeField]
    public List<ModelInfo> ModelInfoList = new List<ModelInfo>();
}

/// <summary>
/// 模型说明数据,存储在单实例中,适用于运行状态下
/// </summary>
[System.Serializable]
public class ModelInfoDataScript : ScriptableObject
{
    /// <summary>
    /// Holds the same list shape as ModelInfoData, but inside an asset. It has no initializer
    /// either.
    /// </summary>
    public List<ModelInfo> ModelInfoList;
}
