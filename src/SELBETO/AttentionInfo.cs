using System;
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 注意检查模块数据类
    /// </summary>
    [Serializable]
    public class AttentionInfo
    {
        /// <summary>
        /// 术语的id
        /// </summary>
        public string ID;

        /// <summary>
        /// 术语的名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 术语的所属解剖结构名称（例如：成人心脏，肖像心脏，...）
        /// </summary>
        public string Belong;

        /// <summary>
        /// 表示该术语是否是正确的解剖结构
        /// </summary>
        public bool IsRight;

        /// <summary>
        /// 详细信息（正确的解剖指出正确信息，错误的解剖指出错误信息）
        /// </summary>
        public string Info;
    }

    /// <summary>
    /// Holds the entries in a field so a serializer that needs an object at the root can read or
    /// write the whole list.
    /// </summary>
    [Serializable]
    public class AttentionInfoList
    {
        /// <summary>
        /// Starts empty, so a fresh instance never has a null list.
        /// </summary>
        public List<AttentionInfo> AttentionInfos = new List<AttentionInfo>();
    }
}
