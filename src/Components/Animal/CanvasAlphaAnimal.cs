/*
 * Fades a CanvasGroup's alpha between a start and an end value. Start records the difference, sets
 * the start alpha and then lets the base install the default action, which maps a factor v to
 * start + offset × v, or end − offset × v when reversed. With start 0 and end 1, v = 0.25 gives
 * 0.25 forward and 0.75 reversed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Animal
{
    [RequireComponent(typeof(CanvasGroup))]
    [AddComponentMenu("Tools/Animal/CanvasAlphaAnimal")]
    public class CanvasAlphaAnimal : AnimalMonoBehaviour
    {
        public float m_fStartAlpha = 0f;
        public float m_fEndAlpha = 1f;
        /// <summary>
        /// Overwritten in Start with end minus start, so its inspector value is ignored.
        /// </summary>
        public float m_fOffsetAlpha = 1f;

        private CanvasGroup m_oCanvasGroup;

        protected override void init()
        {
            this.m_oCanvasGroup = this.GetComponent<CanvasGroup>();
            base.init();
        }

        private float Alpha
        {
            set {
                this.m_oCanvasGroup.alpha = value;
            }
        }

        protected override void Start()
        {
            this.m_fOffsetAlpha = this.m_fEndAlpha - this.m_fStartAlpha;
            this.Alpha = this.m_fStartAlpha;
            base.Start();
        }

        public override AnimalBase SetCurrentAction(System.Action<float> action = null, bool reset = false)
        {
            if (action == null)
                action = (v) =>
                {
                    if (this.Animal.m_bIsReversal)
                        this.Alpha = this.m_fEndAlpha - this.m_fOffsetAlpha * v;
                    else
                        this.Alpha = this.m_fStartAlpha + this.m_fOffsetAlpha * v;
                };
            return base.SetCurrentAction(action, reset);
        }
    }
}
