// Stand-in for UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems: events with
// listeners, Button, Toggle and ToggleGroup, Image, Text, Slider, ScrollRect (normalized positions,
// virtual drag handlers), pointer events and ExecuteEvents. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();
        protected void Add(Delegate d) { listeners.Add(d); }
        protected void Remove(Delegate d) { listeners.Remove(d); }
        protected void Call(params object[] args) { foreach (var d in listeners.ToList()) d.DynamicInvoke(args); }
        public void RemoveAllListeners() { listeners.Clear(); }

        // A copy whose listeners on objects of a cloned tree point at their clones.
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var d in listeners)
                copy.listeners.Add(d.Target is Object o && map.TryGetValue(o, out Object n) ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Call(arg0); }
    }

    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { Call(arg0, arg1, arg2, arg3); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        /// <summary>
        /// The event system argument is dropped and selectedObject is a stored value here, whereas
        /// in Unity it reads and sets the event system's current selection.
        /// </summary>
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position, pressPosition, delta;
        public int pointerId = -1;
        public bool dragging;
        public Camera enterEventCamera;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);

        static IEnumerable<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return Enumerable.Empty<T>();
            return go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target).ToList();
            // An exception from a handler propagates out here, whereas Unity catches and logs it
            // and goes on with the next handler.
            foreach (var h in handlers) functor(h, eventData);
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour { }
    public class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic { public Sprite sprite; }
    public class Text : MaskableGraphic { public string text = string.Empty; }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Image image;
        /// <summary>Interactable, and no CanvasGroup above it says otherwise.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            // Every CanvasGroup up to the root counts here, whereas Unity stops at a group that
            // sets ignoreParentGroups.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                    if (!g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer clicks the button here; Unity reacts only to the left button.
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool _isOn;
        private ToggleGroup _group;

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group.toggles.Remove(this);
                _group = value;
                if (_group != null) { _group.toggles.Add(this); if (_isOn) SwitchOthersOff(); }
            }
        }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                if (!value && _group != null && !_group.allowSwitchOff && !_group.toggles.Any(t => t != this && t != null && t.isOn)) return;
                _isOn = value;
                if (value) SwitchOthersOff();
                onValueChanged.Invoke(value);
            }
        }

        private void SwitchOthersOff()
        {
            if (_group == null) return;
            foreach (var t in _group.toggles.ToList())
                if (t != this && t != null && t._isOn) { t._isOn = false; t.onValueChanged.Invoke(false); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, any pointer toggles here, whereas Unity takes only the left button.
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>
    /// A plain field here. Unity clamps the value to the slider's range and fires onValueChanged
    /// when the value changes.
    /// </summary>
    public class Slider : Selectable { public float value; }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public bool horizontal = true, vertical = true;
        public RectTransform content;
        public float horizontalNormalizedPosition, verticalNormalizedPosition = 1;
        /// <summary>Stand-in only: the pixels that a drag needs to scroll the whole content.</summary>
        public float scrollLength = 1000;
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            // Dragging moves the normalized positions directly here, with no content movement,
            // elasticity or inertia, whereas Unity moves the content and derives the positions
            // from it. A delta of 100 pixels with scrollLength 1000 lowers the position by 0.1.
            if (horizontal) horizontalNormalizedPosition = Mathf.Clamp01(horizontalNormalizedPosition - eventData.delta.x / scrollLength);
            if (vertical) verticalNormalizedPosition = Mathf.Clamp01(verticalNormalizedPosition - eventData.delta.y / scrollLength);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
