/*
 * AnimationInfo describes one animation. AnimationListInfo is a serializable DataInfoBase list of
 * them plus a DefaultAnimation string.
 */
using EnhancedUI;
using System;
using UnityEngine;

namespace SELBETO.Anatomy
{
    [Serializable]
    public class AnimationInfo
    {
        public string Id;
        public string Name;
        public string Info;

        public string Path;
        public string Content;
    }


    [Serializable]
    public class AnimationListInfo : DataInfoBase<AnimationInfo>
    {


        public string DefaultAnimation;
    }


}
