/*
 * Tints a UI Graphic, a MeshRenderer's material, or both, between two colours. Start stores end
 * minus start per channel, writes the start colour, then lets the base install the default action:
 * start + offset × v, or end − offset × v when reversed. Example: red (1,0,0,1) to blue (0,0,1,1)
 * at v = 0.25 gives (0.75,0,0.25,1) forward and (0.25,0,0.75,1) reversed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Animal
{
    [AddComponentMenu("Tools/Animal/ColorAnimal")]
    public class ColorAnimal : AnimalMonoBehaviour
    {
        public Color m_cStartColor;
        public Color m_cEndColor;
        private Color m_cOffsetColor;
        private Graphic m_oGrahic;
        private Material m_oMaterail;
        private Color m_cGetColor;
        
        /// <summary>
        /// Reading MeshRenderer.material gives this renderer its own material copy, so the tint
        /// doesn't reach other renderers sharing the original.
        /// </summary>
        protected override void init()
        {
            this.m_oGrahic = this.gameObject.GetComponent<Graphic>();
            MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                this.m_oMaterail = meshRenderer.material;
            }
            base.init();
        }

        protected override void Start()
        {
            this.m_cOffsetColor = this.m_cEndColor - this.m_cStartColor;
            this.Color = this.m_cStartColor;
            base.Start();
        }

        /// <summary>
        /// Writes only to the targets that exist; with neither present, nothing visible changes.
        /// </summary>
        private Color Color
        {
            set {
                this.m_cGetColor = value;
                if (this.m_oGrahic != null)
                {
                    this.m_oGrahic.color = value;
                }
                if (this.m_oMaterail != null)
                {
                    this.m_oMaterail.color = value;
                }
            }
        }

        public override AnimalBase SetCurrentAction(System.Action<float> action = null, bool reset = false)
        {
            if (action == null)
                action = (v) =>
                {
                    if (this.Animal.m_bIsReversal)
                        this.Color = this.m_cEndColor - this.m_cOffsetColor * v;
                    else
                        this.Color = this.m_cStartColor + this.m_cOffsetColor * v;
                };
            return base.SetCurrentAction(action, reset);
        }
    }
}
