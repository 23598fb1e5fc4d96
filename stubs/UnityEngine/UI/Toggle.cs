// Stand-in for UnityEngine.UI.Toggle and ToggleGroup (Unity engine): working on/off state, onValueChanged and one-on-at-a-time groups.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;
        private ToggleEvent m_OnValueChanged;

        public ToggleEvent onValueChanged
        {
            get { OwnRuntimeState(); return m_OnValueChanged; }
            set { OwnRuntimeState(); m_OnValueChanged = value; }
        }

        protected override void CreateRuntimeState()
        {
            base.CreateRuntimeState();
            m_OnValueChanged = new ToggleEvent();
        }

        /// <summary>Setting a new value raises onValueChanged; turning on turns the rest of the group off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        /// <summary>Joins the group (leaving the old one); an on toggle turns the group's others off.</summary>
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this, true);
                }
            }
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            // In an active group that must keep one toggle on, the last one on stays on.
            if (!value && InActiveGroup() && !m_Group.allowSwitchOff && !m_Group.AnyTogglesOn(this)) return;
            m_IsOn = value;
            if (value && InActiveGroup()) m_Group.NotifyToggleOn(this, sendCallback);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        private bool InActiveGroup()
        {
            return m_Group != null && m_Group.IsActive() && IsActive();
        }

        /// <summary>A left click flips the toggle while it is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null) m_Group.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        /// <summary>When false, the last toggle on cannot be turned off by clicking or setting it.</summary>
        public bool allowSwitchOff;

        private List<Toggle> m_Toggles;

        // The registered toggles (active members), this component's own list.
        private List<Toggle> Toggles
        {
            get { OwnRuntimeState(); return m_Toggles; }
        }

        protected override void CreateRuntimeState()
        {
            base.CreateRuntimeState();
            m_Toggles = new List<Toggle>();
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (toggle != null && !Toggles.Contains(toggle)) Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        /// <summary>Turns every other member off.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in Toggles.ToArray())
            {
                if (t == toggle || t == null) continue;
                t.Set(false, sendCallback);
            }
        }

        internal bool AnyTogglesOn(Toggle except)
        {
            foreach (Toggle t in Toggles)
            {
                if (t != null && t != except && t.isOn) return true;
            }
            return false;
        }

        /// <summary>Turns every member off (allowed even when allowSwitchOff is false).</summary>
        public void SetAllTogglesOff()
        {
            bool keep = allowSwitchOff;
            allowSwitchOff = true;
            try
            {
                foreach (Toggle t in Toggles.ToArray())
                {
                    if (t != null) t.isOn = false;
                }
            }
            finally
            {
                allowSwitchOff = keep;
            }
        }
    }
}
