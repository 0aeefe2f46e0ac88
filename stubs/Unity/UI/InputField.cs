// Stand-in for UnityEngine.UI (Unity UI): InputField and Dropdown. Setting text or value raises
// onValueChanged when it changes and shows it in the text/caption component; the host types into a
// field by setting text, then ends the edit by invoking onEndEdit with it.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum LineType { MultiLineNewline }

        [SerializeField] private Text m_TextComponent;
        [SerializeField] private string m_Text = "";
        [SerializeField] private LineType m_LineType;
        [SerializeField] private UnityEvent<string> m_OnValueChanged = new UnityEvent<string>();
        [SerializeField] private UnityEvent<string> m_OnEndEdit = new UnityEvent<string>();

        public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public LineType lineType { get => m_LineType; set => m_LineType = value; }
        public UnityEvent<string> onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public UnityEvent<string> onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }

        /// <summary>
        /// Unity's InputField also raises onValueChanged only on a change, but it also cuts the
        /// text to its character limit and checks it against its content type; neither happens
        /// here.
        /// </summary>
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                if (m_TextComponent != null) m_TextComponent.text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private UnityEvent<int> m_OnValueChanged = new UnityEvent<int>();

        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get => m_CaptionImage; set { m_CaptionImage = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public UnityEvent<int> onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // Kept to an index of options; the caption shows the chosen option; the event is raised on a change.
        public int value
        {
            get => m_Value;
            set
            {
                var v = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                m_OnValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (var s in options) m_Options.Add(new OptionData(s, null));
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        void RefreshShownValue()
        {
            var shown = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (m_CaptionText != null) m_CaptionText.text = shown?.text ?? "";
            if (m_CaptionImage != null) m_CaptionImage.sprite = shown?.image;
        }
    }
}
