// Part of the engine stand-in: UI graphics (Graphic, Image, Text, RectMask2D), Canvas, CanvasGroup and the screen rect of a UI object.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    /// <summary>UI objects live in screen pixels: the rect is sizeDelta (times the scales above) placed around the position by the pivot.</summary>
    internal static class UIRect
    {
        internal static Vector2 Scale(Transform t)
        {
            var s = new Vector2(1f, 1f);
            for (; t != null; t = t.parent)
            {
                Vector3 l = t.localScale;
                s.x *= l.x;
                s.y *= l.y;
            }
            return s;
        }

        internal static void Screen(RectTransform rt, out Vector2 min, out Vector2 max)
        {
            Vector2 s = Scale(rt), size = rt.sizeDelta, pivot = rt.pivot;
            Vector3 p = rt.position;
            float w = Mathf.Abs(size.x * s.x), h = Mathf.Abs(size.y * s.y);
            min = new Vector2(p.x - w * pivot.x, p.y - h * pivot.y);
            max = new Vector2(min.x + w, min.y + h);
        }

        internal static bool Contains(RectTransform rt, Vector2 point)
        {
            Screen(rt, out Vector2 min, out Vector2 max);
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>The object takes the sprite's size in pixels.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>Clips pointer hits to its rect, shrunk by padding (left, bottom, right, top).</summary>
    public class RectMask2D : UIBehaviour
    {
        public Vector4 padding;
    }
}
