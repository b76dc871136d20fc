// Part of the engine stand-in: ScrollRect (drags move the content within the view) and HorizontalLayoutGroup.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Drags move the content on the enabled axes, clamped so that it covers the view (this object's rect);
    /// no inertia. A change of the content's place or size fires onValueChanged in LateUpdate. Normalized positions:
    /// 0 is the left/bottom end, 1 the right/top end.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        /// <summary>
        /// Not read in this stub: a release always leaves the content where it is, whereas Unity
        /// keeps it moving and slowing down after release when inertia is on.
        /// </summary>
        public bool inertia = true;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged ??= new ScrollRectEvent(); set => m_OnValueChanged = value; }

        [NonSerialized] bool m_Dragging, m_HasPrev;
        [NonSerialized] Vector2 m_PointerStart, m_PrevMin, m_PrevMax, m_PrevViewMin, m_PrevViewMax;
        [NonSerialized] Vector3 m_ContentStart;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            m_PointerStart = eventData.position;
            m_ContentStart = content.position;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || content == null) return;
            Vector2 d = eventData.position - m_PointerStart;
            Vector3 p = content.position;
            content.position = new Vector3(horizontal ? m_ContentStart.x + d.x : p.x, vertical ? m_ContentStart.y + d.y : p.y, p.z);
            // The content is held inside the view at every drag step in this stub; Unity's default
            // Elastic movement lets it overshoot the edges and springs it back after release.
            Clamp();
        }

        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            if (!m_Dragging) Clamp();
            Bounds(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax);
            if (m_HasPrev && cMin == m_PrevMin && cMax == m_PrevMax && vMin == m_PrevViewMin && vMax == m_PrevViewMax) return;
            m_HasPrev = true;
            m_PrevMin = cMin; m_PrevMax = cMax; m_PrevViewMin = vMin; m_PrevViewMax = vMax;
            onValueChanged.Invoke(normalizedPosition);
        }

        /// <summary>
        /// Read-only in this stub; Unity's normalizedPosition also has a setter.
        /// </summary>
        public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        /// <summary>Screen bounds of the content (grown to the view's size about its pivot when smaller) and of the view.</summary>
        void Bounds(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax)
        {
            UIRect.Screen((RectTransform)transform, out vMin, out vMax);
            UIRect.Screen(content, out cMin, out cMax);
            for (int i = 0; i < 2; i++)
            {
                float excess = (vMax[i] - vMin[i]) - (cMax[i] - cMin[i]);
                if (excess > 0)
                {
                    cMin[i] -= excess * content.pivot[i];
                    cMax[i] += excess * (1 - content.pivot[i]);
                }
            }
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0f;
            Bounds(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax);
            float hidden = (cMax[axis] - cMin[axis]) - (vMax[axis] - vMin[axis]);
            if (hidden <= 0.001f) return vMin[axis] > cMin[axis] ? 1f : 0f;
            return (vMin[axis] - cMin[axis]) / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            Bounds(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax);
            float hidden = (cMax[axis] - cMin[axis]) - (vMax[axis] - vMin[axis]);
            Vector3 p = content.position;
            p[axis] += vMin[axis] - value * hidden - cMin[axis];
            content.position = p;
        }

        void Clamp()
        {
            Bounds(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax);
            Vector3 p = content.position, q = p;
            if (horizontal)
            {
                if (vMin.x - cMin.x < -0.001f) q.x += vMin.x - cMin.x;
                else if (vMax.x - cMax.x > 0.001f) q.x += vMax.x - cMax.x;
            }
            if (vertical)
            {
                if (vMax.y - cMax.y > 0.001f) q.y += vMax.y - cMax.y;
                else if (vMin.y - cMin.y < -0.001f) q.y += vMin.y - cMin.y;
            }
            if (q != p) content.position = q;
        }
    }

    /// <summary>Lays its active children in a row from its left edge (plus padding), spacing apart, centred vertically; when enabled and each frame.</summary>
    public class HorizontalLayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public float spacing;

        protected override void OnEnable() => SetLayoutHorizontal();
        protected virtual void LateUpdate() => SetLayoutHorizontal();

        public void SetLayoutHorizontal()
        {
            if (!(transform is RectTransform rt)) return;
            UIRect.Screen(rt, out Vector2 min, out Vector2 max);
            Vector2 s = UIRect.Scale(rt);
            // Children are always centred vertically and never resized in this stub; Unity's
            // HorizontalLayoutGroup places them by childAlignment, which defaults to the upper
            // left.
            float x = min.x + padding.left * s.x, y = (min.y + padding.bottom * s.y + max.y - padding.top * s.y) / 2;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform c)) continue;
                float w = c.sizeDelta.x * s.x, h = c.sizeDelta.y * s.y;
                c.position = new Vector3(x + w * c.pivot.x, y + h * (c.pivot.y - 0.5f), c.position.z);
                x += w + spacing * s.x;
            }
        }
    }
}
