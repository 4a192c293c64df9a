// Stand-in for Unity's ExecuteEvents (UnityEngine.EventSystems): sends an event to the handlers on one object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public static class ExecuteEvents {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        private static readonly EventFunction<IPointerDownHandler> s_PointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        private static readonly EventFunction<IPointerUpHandler> s_PointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        private static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        private static readonly EventFunction<IBeginDragHandler> s_BeginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        private static readonly EventFunction<IDragHandler> s_DragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        private static readonly EventFunction<IEndDragHandler> s_EndDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDownHandler; } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUpHandler; } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClickHandler; } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return s_BeginDragHandler; } }
        public static EventFunction<IDragHandler> dragHandler { get { return s_DragHandler; } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return s_EndDragHandler; } }

        // Calls every component of the object that implements T and is enabled (a Behaviour on an active object,
        // or any other component). Returns whether one was called. A handler's exception is logged, as Unity does.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
            if (target == null) return false;
            var handlers = new List<T>();
            foreach (Component c in target.GetComponents<Component>()) {
                if (c is T && ShouldSendTo(c)) handlers.Add((T)(object)c);
            }
            foreach (T handler in handlers) {
                try {
                    functor(handler, eventData);
                } catch (Exception e) {
                    Debug.LogError(e.ToString());
                }
            }
            return handlers.Count > 0;
        }

        // The object itself or its nearest parent that has a handler for T, or null.
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent) {
                foreach (Component c in t.gameObject.GetComponents<Component>()) {
                    if (c is T && ShouldSendTo(c)) return t.gameObject;
                }
            }
            return null;
        }

        private static bool ShouldSendTo(Component c) {
            if (c == null) return false;
            Behaviour b = c as Behaviour;
            return b == null || (b.enabled && b.gameObject.activeInHierarchy);
        }
    }
}
