// Part of the engine stand-in: GridLayoutGroup (lays its children out in a grid of equal cells).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Lays its active children row by row from its top-left corner (after padding), each sized to cellSize,
    /// spacing apart; columns fixed by constraintCount, or as many as fit the width (Flexible). When enabled and each frame.
    /// </summary>
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint
        {
            Flexible = 0, FixedColumnCount = 1
        }

        public RectOffset padding = new RectOffset();
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;

        protected override void OnEnable() => SetLayout();
        protected virtual void LateUpdate() => SetLayout();

        void SetLayout()
        {
            if (!(transform is RectTransform rt)) return;
            UIRect.Screen(rt, out Vector2 min, out Vector2 max);
            Vector2 s = UIRect.Scale(rt);
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                : Mathf.Max(1, Mathf.FloorToInt((rt.sizeDelta.x - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x)));
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform c)) continue;
                c.sizeDelta = cellSize;
                float left = min.x + (padding.left + (i % columns) * (cellSize.x + spacing.x)) * s.x;
                float top = max.y - (padding.top + (i / columns) * (cellSize.y + spacing.y)) * s.y;
                Vector2 cs = UIRect.Scale(c);
                c.position = new Vector3(left + cellSize.x * cs.x * c.pivot.x, top - cellSize.y * cs.y * (1 - c.pivot.y), c.position.z);
                i++;
            }
        }
    }
}
