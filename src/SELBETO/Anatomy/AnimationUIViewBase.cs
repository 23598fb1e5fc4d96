/*
 * Base for anatomy animation views. It loads from "Anatomy/Windows" and defaults to a Normal view
 * with UIPierceType.None, which subclasses may override.
 */
using SELBETO.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    public class AnimationUIViewBase : SELBETO.UI.UIViewBase
    {
        public AnimationUIViewBase()
        {
            UIPath = "Anatomy/Windows";
            UIDisType.mUIViewType = UIViewType.Normal;
            UIDisType.mUIViewMode = UIViewMode.Normal;
            UIDisType.mUIPierceType = UIPierceType.None;
        }
    }
}
