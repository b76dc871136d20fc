/*
 * Scales the object between two sizes, either localScale or a RectTransform's sizeDelta. Start
 * stores end minus start, applies the start size, then lets the base install the default action:
 * start + offset × v, or end − offset × v when reversed. Example: (1,1,1) to (2,2,1) at v = 0.5
 * gives (1.5,1.5,1).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Animal
{
    [AddComponentMenu("Tools/Animal/ScaleAnimal")]
    public class ScaleAnimal : AnimalMonoBehaviour
    {
        //目标是否是Rect
        public bool m_bIsSizeDelta;
        //开始大小
        public Vector3 m_v3StartSize = Vector3.zero;
        //结束大小
        public Vector3 m_v3EndSize = Vector3.zero;

        private Vector3 m_v3Offset = Vector3.zero;

        protected override void Start()
        {
            this.m_v3Offset = this.m_v3EndSize - this.m_v3StartSize;
            this.Size = this.m_v3StartSize;
            base.Start();
        }

        /// <summary>
        /// sizeDelta is a Vector2, so z is dropped on write and read back as 0; with both sizes
        /// left at their zero defaults, Start sets the size to zero.
        /// </summary>
        private Vector3 Size
        {
            get {
                if (this.m_bIsSizeDelta)
                    return ((RectTransform)transform).sizeDelta;
                else
                    return transform.localScale;
            }
            set {
                if (this.m_bIsSizeDelta)
                    ((RectTransform)transform).sizeDelta = value;
                else
                    transform.localScale = value;
            }
        }

        public override AnimalBase SetCurrentAction(Action<float> action = null, bool reset = false)
        {
            if (action == null)
                action = (v) =>
                {
                    if (this.Animal.m_bIsReversal)
                        this.Size = this.m_v3EndSize - this.m_v3Offset * v;
                    else
                        this.Size = this.m_v3StartSize + this.m_v3Offset * v;
                };
            return base.SetCurrentAction(action, reset);
        }
    }
}
