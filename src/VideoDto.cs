/*
 * Serializable data holders for a video list. Each VideoInfo carries a name, a Path that is sent
 * to the player window, a Thumb path relative to streaming assets, and tags.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 视频信息
/// </summary>
[Serializable]
public class VideoInfo
{
    public string ID;
    public string Name;
    public string Path;
    public string Thumb;
    public List<string> Tag;
}

/// <summary>
/// 视频数据
/// </summary>
[Serializable]
public class VideoData
{
    public List<VideoInfo> VideoInfoList = new List<VideoInfo>();
}
