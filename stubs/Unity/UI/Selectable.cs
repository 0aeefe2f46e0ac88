// Stand-in for UnityEngine.UI (Unity UI): the controls the player touches (Selectable, Button, Toggle and
// ToggleGroup, Slider, Scrollbar). The host taps a Button by invoking onClick when it is active and
// interactable, and a Toggle by setting isOn; setters raise the events the game listens to.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public enum Transition { ColorTint, SpriteSwap }

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private Image m_Image;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Transition transition { get => m_Transition; set => m_Transition = value; }
        public Image image { get => m_Image; set => m_Image = value; }

        // Its own flag, and every CanvasGroup above it up to one that ignores its parents' groups.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public class Button : Selectable
    {
        [SerializeField] private UnityEvent m_OnClick = new UnityEvent();
        public UnityEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool m_IsOn;
        // Not filled as scene data: a toggle is in no group until one is given.
        private ToggleGroup m_Group;
        [SerializeField] private UnityEvent<bool> m_OnValueChanged = new UnityEvent<bool>();

        public UnityEvent<bool> onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group = value;
                if (m_IsOn && value != null) value.TurnOthersOff(this);
            }
        }

        // Turning one toggle of a group on turns the group's others off (each raising its event) before
        // this one's event is raised.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.TurnOthersOff(this);
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    // Its toggles are the active, enabled Toggles whose group is this one.
    public class ToggleGroup : UIBehaviour
    {
        IEnumerable<Toggle> Toggles => FindObjectsOfType<Toggle>().Where(t => t.group == this);

        internal void TurnOthersOff(Toggle on)
        {
            foreach (var t in Toggles.ToList())
                if (t != on) t.isOn = false;
        }

        public IEnumerable<Toggle> ActiveToggles() => Toggles.Where(t => t.isOn).ToList();
        public bool AnyTogglesOn() => Toggles.Any(t => t.isOn);
        public void SetAllTogglesOff()
        {
            foreach (var t in Toggles.ToList()) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();

        public UnityEvent<float> onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        // Kept within [minValue, maxValue] and rounded when wholeNumbers; the event is raised on a change.
        void Set(float v)
        {
            v = Mathf.Clamp(v, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }
}
