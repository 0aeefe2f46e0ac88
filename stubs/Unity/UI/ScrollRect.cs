// Stand-in for UnityEngine.UI (Unity UI): ScrollRect. The normalized positions are its state (0 left or
// bottom, 1 right or top); when they change they move the vertical scrollbar's value to the vertical one
// and raise onValueChanged; a drag moves them by the pointer's
// delta over the room the content has to move in the viewport. No inertia: velocity is that of the
// last drag step and is zero once the drag ends.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Elastic, Clamped }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private UnityEvent<Vector2> m_OnValueChanged = new UnityEvent<Vector2>();
        private Vector2 m_Normalized = new Vector2(0f, 1f);
        private Vector2 m_Velocity;
        private bool m_Dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        public UnityEvent<Vector2> onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        public float horizontalNormalizedPosition
        {
            get => m_Normalized.x;
            set => SetNormalized(new Vector2(value, m_Normalized.y));
        }
        public float verticalNormalizedPosition
        {
            get => m_Normalized.y;
            set => SetNormalized(new Vector2(m_Normalized.x, value));
        }

        void SetNormalized(Vector2 p)
        {
            if (p.x == m_Normalized.x && p.y == m_Normalized.y) return;
            m_Normalized = p;
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.value = p.y;
            m_OnValueChanged.Invoke(p);
        }

        // How far the content can move along an axis: its size less the viewport's (or this object's).
        float Room(int axis)
        {
            if (m_Content == null) return 0f;
            var view = m_Viewport != null ? m_Viewport : transform as RectTransform;
            var c = m_Content.rect.size;
            var v = view.rect.size;
            return axis == 0 ? c.x - v.x : c.y - v.y;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = true;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging) return;
            var d = eventData.delta;
            var p = m_Normalized;
            float rx = Room(0), ry = Room(1);
            if (m_Horizontal && rx > 0f) p.x = Mathf.Clamp01(p.x - d.x / rx);
            if (m_Vertical && ry > 0f) p.y = Mathf.Clamp01(p.y - d.y / ry);
            var dt = Time.unscaledDeltaTime;
            m_Velocity = dt > 0f ? new Vector2(m_Horizontal ? d.x / dt : 0f, m_Vertical ? d.y / dt : 0f) : Vector2.zero;
            SetNormalized(p);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
        }
    }
}
