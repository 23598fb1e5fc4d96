/*
 * Button subclass that, on pointer enter and exit, also tints every Image under it with the
 * button's highlighted or normal color.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELBETO
{
    public class UIButton : Button
    {
        public Image[] ChildSprites;
        protected override void Awake()
        {
            base.Awake();
            // Collected once in Awake and including an Image on the button itself; Images added
            // later are not tinted.
            ChildSprites = transform.GetComponentsInChildren<Image>();
        }
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            for (int i = 0; i < ChildSprites.Length; ++i)
                ChildSprites[i].color = colors.highlightedColor;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            for (int i = 0; i < ChildSprites.Length; ++i)
                ChildSprites[i].color = colors.normalColor;
        }
    }
}
