// Stand-in for UnityEngine.UI.Slider, Scrollbar, ScrollRect, InputField and Dropdown (Unity engine): working values and change events; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;

        private float m_Value;
        private SliderEvent m_OnValueChanged;

        public SliderEvent onValueChanged
        {
            get { OwnRuntimeState(); return m_OnValueChanged; }
            set { OwnRuntimeState(); m_OnValueChanged = value; }
        }

        protected override void CreateRuntimeState()
        {
            base.CreateRuntimeState();
            m_OnValueChanged = new SliderEvent();
        }

        /// <summary>Clamped to minValue..maxValue (rounded when wholeNumbers); a change raises onValueChanged.</summary>
        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float m_Value;
        private float m_Size = 0.2f;

        /// <summary>Scroll position 0..1.</summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, 0f, 1f); }
        }

        /// <summary>Handle size 0..1.</summary>
        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        private Scrollbar m_VerticalScrollbar;

        /// <summary>On a placeholder (an asset without its art) a child "Scrollbar Vertical" is made, as the prefab would have one.</summary>
        public Scrollbar verticalScrollbar
        {
            get
            {
                if (m_VerticalScrollbar == null && gameObject.IsPlaceholder)
                    m_VerticalScrollbar = transform.Find("Scrollbar Vertical").GetComponent<Scrollbar>();
                return m_VerticalScrollbar;
            }
            set { m_VerticalScrollbar = value; }
        }
        /// <summary>Scrolling speed; kept, the content does not move by itself.</summary>
        public Vector2 velocity { get; set; }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = "";
        private bool m_Focused;
        private SubmitEvent m_OnEndEdit;
        private OnChangeEvent m_OnValueChanged;

        public SubmitEvent onEndEdit
        {
            get { OwnRuntimeState(); return m_OnEndEdit; }
            set { OwnRuntimeState(); m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { OwnRuntimeState(); return m_OnValueChanged; }
            set { OwnRuntimeState(); m_OnValueChanged = value; }
        }

        protected override void CreateRuntimeState()
        {
            base.CreateRuntimeState();
            m_OnEndEdit = new SubmitEvent();
            m_OnValueChanged = new OnChangeEvent();
        }

        /// <summary>Setting a different text raises onValueChanged (null counts as empty).</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                onValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>True between ActivateInputField (or a press on the field) and DeactivateInputField.</summary>
        public bool isFocused
        {
            get { return m_Focused; }
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable()) m_Focused = true;
        }

        /// <summary>Ends editing: a focused field loses focus and raises onEndEdit with its text.</summary>
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }

        protected override void OnDisable()
        {
            m_Focused = false;
            base.OnDisable();
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private int m_Value;
        private DropdownEvent m_OnValueChanged;

        public DropdownEvent onValueChanged
        {
            get { OwnRuntimeState(); return m_OnValueChanged; }
            set { OwnRuntimeState(); m_OnValueChanged = value; }
        }

        protected override void CreateRuntimeState()
        {
            base.CreateRuntimeState();
            m_OnValueChanged = new DropdownEvent();
        }

        /// <summary>
        /// Index of the chosen option; a change raises onValueChanged. The options live in the
        /// missing prefab, so the index is kept as set.
        /// </summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
