// Part of the engine stand-in: Input (the host's pointer as mouse and one touch, the back key) and the pointer dispatch to UI handlers and mouse messages.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Only Escape is defined in this stub, with Unity's value; Unity's KeyCode lists every key,
    /// and GetKeyDown here is false for anything but Escape.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27
    }
    /// <summary>
    /// This stub has no Canceled phase, so a touch always ends with Ended; Unity's TouchPhase also
    /// has Canceled.
    /// </summary>
    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// The host queues pointer events (EngineHost.Click, Drag, MouseDown...); each frame applies one of them. A press is the
    /// left mouse button and touch 0 together. UI events go to the topmost raycast-target Graphic under the pointer (or to
    /// the object the host names) and bubble to parents as in Unity's input module; then the mouse messages go to the
    /// nearest collider's object (its Rigidbody's object when it has one).
    /// </summary>
    public static class Input
    {
        internal enum Kind
        {
            Down, Move, Up, Click, Back
        }
        struct Event
        {
            public Kind kind; public Vector2 pos; public GameObject target;
        }

        const float DragThreshold = 10f;
        static readonly Queue<Event> s_Queue = new Queue<Event>();
        static Vector2 s_Pos;
        static bool s_Held, s_Back, s_Touching, s_HostTarget;
        static Touch s_Touch;
        static PointerEventData s_Data;
        static GameObject s_MouseTarget;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => s_Pos;
        public static int touchCount => s_Touching ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !s_Touching) throw new ArgumentException("Index out of bounds.");
            return s_Touch;
        }
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && s_Back;
        /// <summary>The host has no wheel or axes.</summary>
        public static float GetAxis(string axisName) => 0f;

        internal static void Enqueue(Kind kind, Vector2 pos, GameObject target = null)
        {
            lock (s_Queue) s_Queue.Enqueue(new Event { kind = kind, pos = pos, target = target });
        }

        internal static void ResetState()
        {
            lock (s_Queue) s_Queue.Clear();
            s_Pos = Vector2.zero;
            s_Held = s_Back = s_Touching = s_HostTarget = false;
            s_Data = null;
            s_MouseTarget = null;
            multiTouchEnabled = true;
        }

        internal static void EndFrame()
        {
            s_Back = false;
            if (!s_Held) s_Touching = false;
        }

        internal static void BeginFrame()
        {
            Event e;
            lock (s_Queue)
            {
                if (s_Queue.Count == 0)
                {
                    if (s_Held)
                    {
                        SetTouch(TouchPhase.Stationary, Vector2.zero);
                        Mouse("OnMouseDrag");
                    }
                    return;
                }
                e = s_Queue.Dequeue();
            }
            Vector2 d = e.pos - s_Pos;
            switch (e.kind)
            {
                case Kind.Back:
                    s_Back = true;
                    break;
                case Kind.Click:
                    s_Pos = e.pos;
                    Press(e.pos, e.target);
                    Release(e.pos, e.target);
                    break;
                case Kind.Down:
                    if (s_Held) break;
                    s_Pos = e.pos;
                    s_Held = true;
                    s_HostTarget = e.target != null;
                    SetTouch(TouchPhase.Began, Vector2.zero);
                    Press(e.pos, e.target);
                    s_MouseTarget = s_HostTarget ? null : Raycast3D(e.pos);
                    Mouse("OnMouseDown");
                    break;
                case Kind.Move:
                    s_Pos = e.pos;
                    if (!s_Held) break;
                    SetTouch(d == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved, d);
                    Move(e.pos);
                    Mouse("OnMouseDrag");
                    break;
                case Kind.Up:
                    if (!s_Held) break;
                    s_Pos = e.pos;
                    s_Held = false;
                    SetTouch(TouchPhase.Ended, d);
                    // A release away from the last point moves there first (the last drag step), then releases.
                    if (d != Vector2.zero) Move(e.pos); else s_Data.delta = Vector2.zero;
                    Release(e.pos, null);
                    Mouse("OnMouseUp");
                    s_MouseTarget = null;
                    break;
            }
        }

        /// <summary>
        /// The delta argument is ignored, and Touch here has only position and phase; Unity's touch
        /// also reports the movement since the last frame as deltaPosition, and carries fingerId
        /// and tapCount.
        /// </summary>
        static void SetTouch(TouchPhase phase, Vector2 delta)
        {
            s_Touching = true;
            s_Touch = new Touch { position = s_Pos, phase = phase };
        }

        /// <summary>
        /// Only OnMouseDown, OnMouseDrag and OnMouseUp are ever sent through this method; Unity
        /// also sends OnMouseUpAsButton, OnMouseEnter, OnMouseOver and OnMouseExit.
        /// </summary>
        static void Mouse(string message)
        {
            if (s_MouseTarget != null) s_MouseTarget.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
        }

        static GameObject Raycast3D(Vector2 pos)
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(pos), Mathf.Infinity, cam.cullingMask & Physics.DefaultRaycastLayers);
            if (hits.Length == 0) return null;
            return hits[0].rigidbody != null ? hits[0].rigidbody.gameObject : hits[0].collider.gameObject;
        }

        // ---- UI: as Unity's touch input module (press, drag past a threshold, release, click) ----

        static void Press(Vector2 pos, GameObject target)
        {
            var d = s_Data = new PointerEventData { position = pos, pressPosition = pos, eligibleForClick = true };
            GameObject over = target != null ? target : HitTest(pos);
            EnterExit(over);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(d));
            d.pointerPress = pressed != null ? pressed : ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
        }

        static void Move(Vector2 pos)
        {
            PointerEventData d = s_Data;
            d.delta = pos - d.position;
            d.position = pos;
            EnterExit(HitTest(pos));
            if (d.pointerDrag == null || d.delta == Vector2.zero) return;
            if (!d.dragging && (pos - d.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                ExecuteEvents.Execute<IBeginDragHandler>(d.pointerDrag, h => h.OnBeginDrag(d));
                d.dragging = true;
            }
            if (!d.dragging) return;
            if (d.pointerPress != d.pointerDrag)
            {
                d.eligibleForClick = false;
                d.pointerPress = null;
            }
            ExecuteEvents.Execute<IDragHandler>(d.pointerDrag, h => h.OnDrag(d));
        }

        /// <summary>
        /// No pointer-up, drop or initialize-potential-drag events are sent in this stub; Unity's
        /// input module sends OnPointerUp to the pressed object and OnDrop to the drop handler
        /// under the release.
        /// </summary>
        static void Release(Vector2 pos, GameObject target)
        {
            PointerEventData d = s_Data;
            GameObject over = target != null ? target : HitTest(pos);
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (click != null && d.pointerPress == click && d.eligibleForClick)
                ExecuteEvents.Execute<IPointerClickHandler>(click, h => h.OnPointerClick(d));
            d.eligibleForClick = false;
            d.pointerPress = null;
            if (d.pointerDrag != null && d.dragging) ExecuteEvents.Execute<IEndDragHandler>(d.pointerDrag, h => h.OnEndDrag(d));
            d.dragging = false;
            d.pointerDrag = null;
            EnterExit(null);
        }

        /// <summary>Exit to the old object and its parents up to the common one, enter to the new ones.</summary>
        static void EnterExit(GameObject over)
        {
            PointerEventData d = s_Data;
            GameObject old = d.pointerEnter;
            if (old == over) return;
            var oldChain = new HashSet<Transform>();
            var newChain = new HashSet<Transform>();
            for (Transform t = old != null ? old.transform : null; t != null; t = t.parent) oldChain.Add(t);
            for (Transform t = over != null ? over.transform : null; t != null; t = t.parent) newChain.Add(t);
            for (Transform t = old != null ? old.transform : null; t != null && !newChain.Contains(t); t = t.parent)
                ExecuteEvents.Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(d));
            d.pointerEnter = over;
            for (Transform t = over != null ? over.transform : null; t != null && !oldChain.Contains(t); t = t.parent)
                ExecuteEvents.Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(d));
        }

        /// <summary>The topmost enabled raycast-target Graphic holding the point: later in hierarchy order draws on top.</summary>
        internal static GameObject HitTest(Vector2 pos)
        {
            // Every root is searched in hierarchy order, and no Canvas or GraphicRaycaster is
            // needed; in Unity only graphics under a canvas with a GraphicRaycaster take pointer
            // hits, ordered by canvas and depth.
            GameObject hit = null;
            foreach (GameObject root in EngineHost.AllRoots()) Visit(root.transform, pos, ref hit);
            return hit;
        }

        static void Visit(Transform t, Vector2 pos, ref GameObject hit)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf) return;
            var rt = t as RectTransform;
            RectMask2D mask = go.GetComponent<RectMask2D>();
            if (rt != null && mask != null && mask.enabled)
            {
                UIRect.Screen(rt, out Vector2 min, out Vector2 max);
                Vector2 s = UIRect.Scale(rt);
                Vector4 p = mask.padding;
                if (pos.x < min.x + p.x * s.x || pos.x > max.x - p.z * s.x || pos.y < min.y + p.y * s.y || pos.y > max.y - p.w * s.y) return;
            }
            if (rt != null && UIRect.Contains(rt, pos))
                foreach (Graphic g in go.GetComponents<Graphic>())
                    if (g.enabled && g.raycastTarget)
                    {
                        hit = go;
                        break;
                    }
            foreach (Transform child in t) Visit(child, pos, ref hit);
        }
    }
}
