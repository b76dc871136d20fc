/*
 * Moves the object between two positions. Start stores end minus start, places the object at the
 * start, then lets the base install the default action: start + offset × v, or end − offset × v
 * when reversed. Example: (0,0,0) to (100,50,0) at v = 0.2 gives (20,10,0) forward and (80,40,0)
 * reversed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Animal
{
    [AddComponentMenu("Tools/Animal/PositionAnimal")]
    public class PositionAnimal : AnimalMonoBehaviour
    {
        //是否local
        public bool m_bIsLocal = true;
        //是否rect
        public bool m_bIsRectPosition;
        //开始位置
        public Vector3 m_v3StartPosition;
        //结束位置
        public Vector3 m_v3EndPosition;

        private Vector3 m_v3Offset;

        protected override void Start()
        {
            this.m_v3Offset = this.m_v3EndPosition - this.m_v3StartPosition;
            this.Position = this.m_v3StartPosition;
            base.Start();
        }

        /// <summary>
        /// m_bIsRectPosition wins over m_bIsLocal and uses anchoredPosition3D; the cast throws
        /// InvalidCastException when the transform isn't a RectTransform. Otherwise the local or
        /// world position is used.
        /// </summary>
        private Vector3 Position
        {
            get {
                if (this.m_bIsRectPosition)
                    return ((RectTransform)transform).anchoredPosition3D;
                else if (this.m_bIsLocal)
                    return this.transform.localPosition;
                else
                    return this.transform.position;
            }
            set {
                if (this.m_bIsRectPosition)
                    ((RectTransform)transform).anchoredPosition3D = value;
                else if (this.m_bIsLocal)
                    this.transform.localPosition = value;
                else
                    this.transform.position = value;
            }
        }

        public override AnimalBase SetCurrentAction(System.Action<float> action = null, bool reset = false)
        {
            if (action == null)
                action = (v) =>
                {
                    if (this.Animal.m_bIsReversal)
                        this.Position = this.m_v3EndPosition - this.m_v3Offset * v;
                    else
                        this.Position = this.m_v3StartPosition + this.m_v3Offset * v;
                };
            return base.SetCurrentAction(action, reset);
        }
    }
}
