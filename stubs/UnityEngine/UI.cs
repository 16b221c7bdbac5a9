// Stand-in for Unity's uGUI (UnityEngine.UI) and UnityEngine.Events as the game calls them:
// Button (interactable, onClick), Toggle and ToggleGroup (turning one on turns the others off; a
// disabled toggle leaves its group), Slider (clamped to min/max, onValueChanged), Image, Text,
// InputField and the layout components. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke() { foreach (var call in m_Calls.ToList()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var call in m_Calls.ToList()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        ToggleGroup m_Group;
        bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Unlike uGUI's Toggle, this setter has no allowSwitchOff rule: turning off the
                // last toggle that is on in a group leaves the group with none on, where uGUI by
                // default keeps that toggle on.
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_IsOn && m_Group != null && isActiveAndEnabled) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && isActiveAndEnabled)
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn) newGroup.NotifyToggleOn(this);
            }
        }

        void OnEnable() { SetToggleGroup(m_Group, false); }
        void OnDisable() { SetToggleGroup(null, false); }
    }

    public class ToggleGroup : MonoBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();

        internal void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        internal void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in m_Toggles.ToList()) if (other != toggle) other.isOn = false;
        }

        public bool AnyTogglesOn() { return m_Toggles.Any(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t.isOn); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; } = new SliderEvent();

        float m_Min, m_Max = 1f, m_Value;

        public float minValue { get { return m_Min; } set { m_Min = value; Set(m_Value); } }
        public float maxValue { get { return m_Max; } set { m_Max = value; Set(m_Value); } }
        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            var newValue = Mathf.Clamp(input, m_Min, m_Max);
            if (m_Value == newValue) return;
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        public Text textComponent { get; set; }

        public string text
        {
            get { return m_Text; }
            // Setting text here only stores it and copies it to textComponent; uGUI's InputField
            // also raises onValueChanged and applies its character limit and validation.
            set
            {
                m_Text = value ?? "";
                if (textComponent != null) textComponent.text = m_Text;
            }
        }
    }

    /// <summary>
    /// These layout components arrange and size nothing in this stub, unlike uGUI's.
    /// </summary>
    public class VerticalLayoutGroup : MonoBehaviour { }

    public class ContentSizeFitter : MonoBehaviour { }
}
