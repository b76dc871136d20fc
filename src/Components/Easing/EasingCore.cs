using System;
using UnityEngine;

namespace Components.Easing
{
    /// <summary>
    /// The easing functions: each maps a progress t in [0, 1] to the eased value, 0 at 0 and 1 at 1.
    /// </summary>
    public static class EasingCore
    {
        public static Func<float, float> Get(Ease ease)
        {
            switch (ease)
            {
                case Ease.OutElastic:
                    return OutElastic;
                default:
                    return Linear;
            }
        }

        private static float Linear(float t)
        {
            return t;
        }

        /// <summary>
        /// Overshoots and settles on 1 with a decaying oscillation.
        /// </summary>
        private static float OutElastic(float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            const float c4 = 2f * Mathf.PI / 3f;
            return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * c4) + 1f;
        }
    }
}
