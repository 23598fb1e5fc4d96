/*
 * ThumbData is one thumbnail entry. ThumbListInfo is a serializable DataInfoBase list of them and
 * adds no fields.
 */
using EnhancedUI;
using System;
using UnityEngine;

namespace SELBETO.Anatomy
{
    [Serializable]
    public class ThumbData
    {
        public string Id;
        public string Name;
        public string Info;
        public string Path;
        public string Content;
    }


    [Serializable]
    public class ThumbListInfo : DataInfoBase<ThumbData>
    {

    }
}
