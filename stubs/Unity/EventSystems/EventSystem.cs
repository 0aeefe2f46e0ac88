// Stand-in for UnityEngine.EventSystems (Unity engine): UIBehaviour, the event system, the event data
// and the pointer and drag handler interfaces that the host's touches and the game's own code call.
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    // The one event system: made blank on first use (and again after a scene clean-up destroyed it),
    // kept across scene loads. The game runs coroutines on it.
    public class EventSystem : UIBehaviour
    {
        static EventSystem made;
        public static EventSystem current
        {
            get
            {
                if (made == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    made = go.AddComponent<EventSystem>();
                }
                return made;
            }
        }
        // No pointer hovers over the UI here: the host taps by path, not by screen position.
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }

    public enum EventTriggerType { PointerDown, PointerUp }

    // Calls the callbacks of its entries whose eventID matches the pointer event it receives.
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public class Entry
        {
            public EventTriggerType eventID;
            public UnityEvent<BaseEventData> callback = new UnityEvent<BaseEventData>();
        }

        [SerializeField] private System.Collections.Generic.List<Entry> m_Delegates = new System.Collections.Generic.List<Entry>();
        public System.Collections.Generic.List<Entry> triggers { get => m_Delegates; set => m_Delegates = value; }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in m_Delegates.ToArray())
                if (entry.eventID == id) entry.callback.Invoke(eventData);
        }
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag((PointerEventData)e);

        // Calls the handler on root, or else on its nearest parent that has one (on each of that
        // object's active handler components); returns the object that handled it, or null.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction)
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                var go = t.gameObject;
                if (!go.activeInHierarchy) continue;
                var handled = false;
                foreach (var c in go.GetComponents<Component>())
                {
                    if (!(c is T handler) || (c is Behaviour b && !b.enabled)) continue;
                    callbackFunction(handler, eventData);
                    handled = true;
                }
                if (handled) return go;
            }
            return null;
        }
    }
}
