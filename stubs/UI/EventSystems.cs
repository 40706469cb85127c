// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, the event system, its event data,
// the pointer-down/click/drag handler interfaces and EventTrigger. Nothing raycasts or dispatches pointer events by
// itself: a caller (or test) calls the handlers (EventTrigger.OnPointerDown, ScrollRect.OnDrag, ...) directly.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        public BaseInputModule currentInputModule { get { return m_EventSystem.currentInputModule; } }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        /// <summary>
        /// Only position and button are carried here; Unity's PointerEventData also holds the
        /// pointer id, delta, press position and raycast results.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        // Screen position of the pointer.
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    // The scene's event system; the first enabled one is EventSystem.current.
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        public static EventSystem current { get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; } }

        // The first enabled input module on this GameObject.
        public BaseInputModule currentInputModule
        {
            get
            {
                foreach (BaseInputModule module in GetComponents<BaseInputModule>())
                    if (module.IsActive()) return module;
                return null;
            }
        }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        public bool IsPointerOverGameObject(int pointerId)
        {
            BaseInputModule module = currentInputModule;
            return module != null && module.IsPointerOverGameObject(pointerId);
        }

        protected override void OnEnable() { s_EventSystems.Add(this); }
        protected override void OnDisable() { s_EventSystems.Remove(this); }
    }

    // Unity's input module: reads the pointer through its BaseInput.
    public abstract class BaseInputModule : UIBehaviour
    {
        [NonSerialized] private BaseInput m_DefaultInput;

        public BaseInput input
        {
            get
            {
                if (m_DefaultInput == null)
                {
                    m_DefaultInput = GetComponent<BaseInput>();
                    if (m_DefaultInput == null) m_DefaultInput = gameObject.AddComponent<BaseInput>();
                }
                return m_DefaultInput;
            }
        }

        // Graphics are not raycast, so no pointer is ever over a UI object (Unity's base module answer).
        public virtual bool IsPointerOverGameObject(int pointerId) { return false; }
    }

    /// <summary>
    /// Empty here, so no input is processed and IsPointerOverGameObject is always false; Unity's
    /// StandaloneInputModule reads mouse and touch each frame and reports whether the pointer is
    /// over a UI object.
    /// </summary>
    public class StandaloneInputModule : BaseInputModule { }

    // The input an input module reads: the Input class.
    public class BaseInput : UIBehaviour
    {
        public virtual Vector2 mousePosition { get { return Input.mousePosition; } }
        public virtual Vector2 mouseScrollDelta { get { return Input.mouseScrollDelta; } }
    }

    // Unity's numbering.
    public enum EventTriggerType
    {
        /// <summary>
        /// PointerUp and Scroll exist here, but this EventTrigger implements neither
        /// IPointerUpHandler nor IScrollHandler, so those entries never run; Unity's EventTrigger
        /// handles both, and its enum has more values.
        /// </summary>
        PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Scroll = 7, BeginDrag = 13, EndDrag = 14,
    }

    // Calls the callbacks of its entries whose eventID matches the event received.
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { if (m_Delegates == null) m_Delegates = new List<Entry>(); return m_Delegates; }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            for (int i = 0, imax = triggers.Count; i < imax; ++i)
            {
                Entry entry = triggers[i];
                if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
    }
}
