// Part of the engine stand-in: VerticalLayoutGroup (lays its children out in a column).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Lays its active children one under another from its top-left corner (after padding), each with its own height;
    /// when enabled and each frame.
    /// </summary>
    public class VerticalLayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();

        protected override void OnEnable()
        {
            SetLayoutVertical();
        }

        protected virtual void LateUpdate()
        {
            SetLayoutVertical();
        }

        public void SetLayoutVertical()
        {
            if (!(transform is RectTransform oRect))
            {
                return;
            }
            UIRect.Screen(oRect, out Vector2 vMin, out Vector2 vMax);
            Vector2 vScale = UIRect.Scale(oRect);
            float fLeft = vMin.x + padding.left * vScale.x;
            float fTop = vMax.y - padding.top * vScale.y;
            foreach (Transform oChild in transform)
            {
                if (!oChild.gameObject.activeSelf || !(oChild is RectTransform oCell))
                {
                    continue;
                }
                Vector2 vCellScale = UIRect.Scale(oCell);
                float fWidth = oCell.sizeDelta.x * vCellScale.x;
                float fHeight = oCell.sizeDelta.y * vCellScale.y;
                oCell.position = new Vector3(fLeft + fWidth * oCell.pivot.x, fTop - fHeight * (1 - oCell.pivot.y), oCell.position.z);
                fTop -= fHeight;
            }
        }
    }
}
