using System;
using Components.ECS;
using Components.Services;
using UnityEngine;

namespace Components.Contexts
{
    /// <summary>
    /// The application's context: its services, the canvas the views go on, the game scene's manager,
    /// and the switches the whole game reads.
    /// </summary>
    public class ApplicationContext : IDisposable
    {
        private static ApplicationContext mInstance;

        /// <summary>
        /// Created when read while null: App clears it before it reloads the scene, and the reloaded
        /// App reads it again.
        /// </summary>
        public static ApplicationContext Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ApplicationContext();
                }
                return mInstance;
            }
            set
            {
                mInstance = value;
            }
        }

        /// <summary>
        /// Design mode plays a model placed in the scene; nothing in the game turns it on.
        /// </summary>
        public static bool m_bIsDesignMode = false;
        /// <summary>
        /// The ad switch from the native side: true when ads are off.
        /// </summary>
        public static bool m_bIsAdClose;
        public static bool m_bBgMusicIsOn = true;
        public static bool m_bActionMusicParticleIsOn = true;
        public static bool m_bVibrateIsOn = true;
        /// <summary>
        /// While false the model takes no touches.
        /// </summary>
        public static bool m_bIsBlocksRaycasts = true;
        /// <summary>
        /// The layer a part is moved to while its picture is rendered for its slot.
        /// </summary>
        public static string m_sRenderObj = "RenderObj";

        private static Transform m_oTrailParticleCache;
        private static Transform m_oChartletParticleCache;
        private static Transform m_oCompleteParticleCache;

        /// <summary>
        /// The start scene's particle objects, found by name when first used after each scene load
        /// (they must be active then) and kept while they are hidden.
        /// </summary>
        public static Transform m_oTrailParticle => Find(ref m_oTrailParticleCache, "TrailParticle");
        public static Transform m_oChartletParticle => Find(ref m_oChartletParticleCache, "ChartletParticle");
        public static Transform m_oCompleteParticle => Find(ref m_oCompleteParticleCache, "CompleteParticle");

        private readonly ServiceContainer m_oContainer = new ServiceContainer();

        /// <summary>
        /// The transform of the canvas, which App gives.
        /// </summary>
        public Transform Canvas { get; set; }

        public IECSManager CurrentECS { get; set; }

        /// <summary>
        /// The sound, particle and vibration switches start from what the game settings saved, on
        /// while unset.
        /// </summary>
        public ApplicationContext()
        {
            m_bBgMusicIsOn = PrefsTools.GetIntData(PrefsConst.PREFS_BGM_TOGGLE_KEY, 1) != 0;
            m_bActionMusicParticleIsOn = PrefsTools.GetIntData(PrefsConst.PREFS_PARTICLE_TOGGLE_KEY, 1) != 0;
            m_bVibrateIsOn = PrefsTools.GetIntData(PrefsConst.PREFS_VIBRATE_TOGGLE_KEY, 1) != 0;
        }

        public IServiceContainer GetContainer()
        {
            return m_oContainer;
        }

        public T GetService<T>() where T : class
        {
            return m_oContainer.Resolve<T>();
        }

        public void Dispose()
        {
            m_oContainer.Clear();
            CurrentECS = null;
            Canvas = null;
        }

        private static Transform Find(ref Transform cache, string name)
        {
            if (cache == null)
            {
                cache = GameObject.Find(name)?.transform;
            }
            return cache;
        }
    }
}
