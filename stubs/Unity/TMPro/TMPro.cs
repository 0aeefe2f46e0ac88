// Stand-in for TMPro (TextMeshPro): TMP_Text/TextMeshProUGUI as text values with a plain size model
// (each character half the font size wide, each line one font size high) for the preferred sizes,
// and TMP_Dropdown, whose value setter raises onValueChanged on a change.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { Left, Center }

    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.Left;
        [SerializeField] private Color32 m_faceColor = new Color32(255, 255, 255, 255);

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public void SetText(string sourceText) => text = sourceText;
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public Color32 faceColor { get => m_faceColor; set => m_faceColor = value; }

        // The width of the longest line, unwrapped.
        public float preferredWidth => GetPreferredValues(m_text, float.PositiveInfinity, float.PositiveInfinity).x;

        // The size the text takes when wrapped to width (height is not a limit: the text's own height is
        // returned).
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            float charWidth = m_fontSize * 0.5f, widest = 0f;
            var perLine = float.IsInfinity(width) || charWidth <= 0f ? int.MaxValue : Math.Max(1, (int)(width / charWidth));
            var lines = 0;
            foreach (var line in (text ?? "").Split('\n'))
            {
                var n = line.Length;
                lines += n == 0 ? 1 : (n + perLine - 1) / perLine;
                widest = Math.Max(widest, Math.Min(n, perLine) * charWidth);
            }
            return new Vector2(widest, lines * m_fontSize);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private UnityEvent<int> m_OnValueChanged = new UnityEvent<int>();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public UnityEvent<int> onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // Kept to an index of options; the event is raised on a change.
        public int value
        {
            get => m_Value;
            set
            {
                var v = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (var s in options) m_Options.Add(new OptionData { text = s });
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }
    }
}
