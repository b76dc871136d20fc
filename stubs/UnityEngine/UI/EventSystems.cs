// Part of the engine stand-in: UnityEngine.EventSystems (handler interfaces, pointer event data, UIBehaviour, ExecuteEvents).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>One pointer's state, kept from press to release (positions in screen pixels).</summary>
    public class PointerEventData
    {
        /// <summary>
        /// Internal and without parameters in this stub, so code outside this assembly cannot
        /// create pointer data; Unity's constructor is public and takes an EventSystem.
        /// </summary>
        internal PointerEventData()
        {
        }
        public Vector2 position { get; set; }
        /// <summary>Pointer motion since the last frame.</summary>
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }
        protected virtual void Start()
        {
        }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>Sends an event to the handlers of an object (active and enabled components), or of its nearest ancestor that has one.</summary>
    internal static class ExecuteEvents
    {
        static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null) return list;
            // A handler that is not a Behaviour is kept here only while its object is active in
            // the hierarchy; Unity sends to such components without that check.
            foreach (T h in go.GetComponents<T>())
                if (h is Behaviour b ? b.isActiveAndEnabled : go.activeInHierarchy) list.Add(h);
            return list;
        }

        /// <summary>Calls every handler on the object; an exception is logged. True when it had one.</summary>
        internal static bool Execute<T>(GameObject go, Action<T> f) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers)
            {
                try
                {
                    f(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        internal static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        internal static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> f) where T : class, IEventSystemHandler
        {
            GameObject h = GetEventHandler<T>(go);
            Execute(h, f);
            return h;
        }
    }
}
