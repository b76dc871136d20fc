// Part of the engine stand-in: UI controls (Button, Toggle, ToggleGroup, Slider, InputField).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick ??= new ButtonClickedEvent(); set => m_OnClick = value; }

        /// <summary>
        /// Any pointer button clicks here and there is no interactable check, unlike Unity, which
        /// ignores non-left buttons and buttons that are not interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive()) onClick.Invoke();
        }
    }

    public class Toggle : UIBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleGroup group;
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged { get => m_OnValueChanged ??= new ToggleEvent(); set => m_OnValueChanged = value; }

        /// <summary>A change fires onValueChanged; in a group the last toggle on stays on.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (group != null && group.isActiveAndEnabled && IsActive() && (m_IsOn || !group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        List<Toggle> Toggles()
        {
            var list = new List<Toggle>();
            foreach (Toggle t in FindObjectsOfType<Toggle>()) if (t.group == this && t.IsActive()) list.Add(t);
            return list;
        }

        internal bool AnyTogglesOn() => Toggles().Exists(t => t.isOn);

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles()) if (t != toggle) t.isOn = false;
        }

        /// <summary>One toggle on, and never more than one.</summary>
        protected override void Start()
        {
            List<Toggle> toggles = Toggles();
            if (toggles.Count > 0 && !AnyTogglesOn()) toggles[0].isOn = true;
            Toggle first = toggles.Find(t => t.isOn);
            foreach (Toggle t in toggles) if (t != first) t.isOn = false;
        }
    }

    public class Slider : UIBehaviour
    {
        [SerializeField] float m_Value;
        /// <summary>
        /// Here the value is always clamped to 0..1 and a change raises no event, unlike Unity,
        /// where the range is minValue..maxValue and a change invokes onValueChanged.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class InputField : UIBehaviour
    {
    }
}
