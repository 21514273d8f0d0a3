// Stands in for UnityEngine.EventSystems: EventSystem, EventTrigger, event data and the pointer handler interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6,
        Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12,
        BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is dropped here, while Unity's BaseEventData keeps it for its
        /// selection and input-module properties.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerPress { get; set; }
        public Vector2 position { get; set; }
        public int clickCount { get; set; }
        public InputButton button { get; set; }
        /// <summary>
        /// This is always null here; in Unity it is the camera of the raycaster that hit the press.
        /// </summary>
        public Camera pressEventCamera { get { return null; } }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    /// <summary>`current` is the last made event system that is active and enabled; while every one
    /// made is off, a finger reaches nothing.</summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_All = new List<EventSystem>();

        protected virtual void Awake()
        {
            s_All.Add(this);
        }

        public static EventSystem current
        {
            get
            {
                s_All.RemoveAll(e => e == null);
                // Unity lists only enabled systems and returns the first of them; here a disabled
                // one stays listed and the last one that is active wins.
                return s_All.FindLast(e => e.isActiveAndEnabled);
            }
        }

        internal static bool InputOff
        {
            get { return current == null && s_All.Count > 0; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// This only stores the object; Unity's also sends deselect and select events to the old
        /// and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }

    /// <summary>Calls its entries' callbacks for the pointer and drag events the object receives.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        // Its own list type, so that a copy made by Instantiate starts without the runtime listeners, as in Unity.
        private sealed class EntryList : List<Entry> { }

        private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { return m_Delegates ??= new EntryList(); }
            set { m_Delegates = value; }
        }

        /// <summary>
        /// Only the six pointer and drag events below ever reach this; unlike Unity's EventTrigger,
        /// entries for enter, exit, drop, scroll, select, move, submit or cancel never fire.
        /// </summary>
        private void Fire(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id && e.callback != null)
                {
                    e.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Fire(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Fire(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Fire(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Fire(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Fire(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Fire(EventTriggerType.EndDrag, eventData); }
    }
}
