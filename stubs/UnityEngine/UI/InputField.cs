// Part of the stand-in for the Unity engine: InputField and Dropdown (hold their text and value and raise their events; no keyboard reaches them).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_CharacterLimit;
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        // A new text is cut to characterLimit (0 is no limit); a change raises onValueChanged.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
            public OptionData() { }
        }
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private int m_Value;
        private List<OptionData> m_Options = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }

        // Kept within the options; a change raises onValueChanged.
        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(m_Value);
            }
        }
    }
}
