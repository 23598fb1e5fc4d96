// Stand-in for UnityEngine.UI.Selectable, ColorBlock and Button (Unity engine): working interactable state and click event; colours are kept, not drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }

        // The colours a new Selectable starts with.
        internal static ColorBlock Initial()
        {
            ColorBlock c = new ColorBlock();
            c.normalColor = new Color(1f, 1f, 1f, 1f);
            c.highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f);
            c.pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f);
            c.disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f);
            c.colorMultiplier = 1f;
            return c;
        }
    }

    public class Selectable : UIBehaviour,
        IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
    {
        private bool m_Interactable = true;
        private ColorBlock m_Colors = ColorBlock.Initial();
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        /// <summary>
        /// The graphic the colours apply to: the Graphic on the same object unless set. On a
        /// placeholder (an asset without its art) an Image is added, as the prefab would have one.
        /// </summary>
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                    if (m_TargetGraphic == null && gameObject.IsPlaceholder) m_TargetGraphic = GetComponent<Image>();
                }
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        /// <summary>True when the control takes input.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        // Hover and press only change the tint in Unity; nothing is drawn here.
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }

        /// <summary>A left press selects the control (when it takes input).</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerUp(PointerEventData eventData) { }

        public virtual void OnSelect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick;

        public ButtonClickedEvent onClick
        {
            get { OwnRuntimeState(); return m_OnClick; }
            set { OwnRuntimeState(); m_OnClick = value; }
        }

        protected override void CreateRuntimeState()
        {
            base.CreateRuntimeState();
            m_OnClick = new ButtonClickedEvent();
        }

        /// <summary>A left click raises onClick while the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }
}
