/*
 * String constants for UI event codes, each equal to its own name, including 3D variants of the
 * initial, show, hide and update codes. The class carries CodeClass, and the tagged constants pass
 * the constant as both CodeParameter arguments.
 */
using UnityEngine;

namespace SELBETO
{
    [CodeClass("UIEventCode", typeof(UIEventCode))]
    public class UIEventCode
    {
        [CodeParameter(UI_SHOW, UI_SHOW)]
        public const string UI_SHOW = "UI_SHOW";
        [CodeParameter(UI_HIDE, UI_HIDE)]
        public const string UI_HIDE = "UI_HIDE";
        [CodeParameter(UI_UPDATE, UI_UPDATE)]
        public const string UI_UPDATE = "UI_UPDATE";
        [CodeParameter(UI_CLEAR, UI_CLEAR)]
        public const string UI_CLEAR = "UI_CLEAR";
        [CodeParameter(UI_INITIAL, UI_INITIAL)]
        public const string UI_INITIAL = "UI_INITIAL";
        

        /// <summary>
        /// Unlike every other constant in this class, UI_MODE has no CodeParameter attribute.
        /// </summary>
        public const string UI_MODE = "UI_MODE";

        [CodeParameter(UI_INITIAL_3D, UI_INITIAL_3D)]
        public const string UI_INITIAL_3D = "UI_INITIAL_3D";
        [CodeParameter(UI_SHOW_3D, UI_SHOW_3D)]
        public const string UI_SHOW_3D = "UI_SHOW_3D";
        [CodeParameter(UI_HIDE_3D, UI_HIDE_3D)]
        public const string UI_HIDE_3D = "UI_HIDE_3D";
     
        [CodeParameter(UI_UPDATE_3D, UI_UPDATE_3D)]
        public const string UI_UPDATE_3D = "UI_UPDATE_3D";

        public UIEventCode() { }
        
    }
}
