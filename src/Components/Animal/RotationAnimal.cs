/*
 * Turns the object between two Euler angles, in local or world space. Start sets the start
 * rotation; the default action slerps between the two rotations, swapping the endpoints when
 * reversed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Animal
{
    [AddComponentMenu("Tools/Animal/RotationAnimal")]
    public class RotationAnimal : AnimalMonoBehaviour
    {
        //是否local
        public bool m_bIsLocal;
        //开始角度
        public Vector3 m_v3StartAngle;
        //结束角度
        public Vector3 m_v3EndAngle;

        protected override void Start()
        {
            this.Rotate = Quaternion.Euler(this.m_v3StartAngle);
            base.Start();
        }

        public Quaternion Rotate
        {
            set {
                if (this.m_bIsLocal)
                    this.transform.localRotation = value;
                else
                    this.transform.rotation = value;
            }
        }

        public override AnimalBase SetCurrentAction(System.Action<float> action = null, bool reset = false)
        {
            if (action == null)
                action = (v) =>
                {
                    // Slerp follows the shortest arc, so start (0,0,0) and end (0,360,0) give no
                    // turn, and end (0,270,0) turns 90 degrees backwards rather than 270 forwards.
                    if (this.Animal.m_bIsReversal)
                        this.Rotate = Quaternion.Slerp(Quaternion.Euler(this.m_v3EndAngle), Quaternion.Euler(this.m_v3StartAngle), v);
                    else
                        this.Rotate = Quaternion.Slerp(Quaternion.Euler(this.m_v3StartAngle), Quaternion.Euler(this.m_v3EndAngle), v);
                };
            return base.SetCurrentAction(action, reset);
        }
    }
}
