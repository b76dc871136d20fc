/*
 * Lets the player switch background music, action music (particles) and vibration, and closes the
 * page. Awake seeds each toggle from the static flags on ApplicationContext, and each handler
 * writes the new value back to the matching flag and to prefs as 1 or 0.
 */
using Components.Asynchronous;
using Components.Contexts;
using Components.Services.Locators;
using Components.UI;
using Components.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameSetting : UIView
{
    public Button m_oCloseButton;

    public Toggle m_oBgMusicSwitch;
    public Toggle m_oActionMusicSwitch;
    public Toggle m_oVibrateSwitch;
    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;
    /// <summary>
    /// Listeners are added before isOn is assigned, so any toggle whose stored value differs from
    /// its current state fires its handler here, which stores the same value again and, for
    /// background music, starts or pauses the main camera's AudioSource.
    /// </summary>
    protected override void Awake()
    {
        m_oContext = ApplicationContext.Instance;
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();

        m_oBgMusicSwitch.onValueChanged.AddListener((value) => { BgMusicSwitchClick(value); });
        m_oActionMusicSwitch.onValueChanged.AddListener((value) => { ActionMusicSwitchClick(value); });
        m_oVibrateSwitch.onValueChanged.AddListener((value) => { VibrateSwitchClick(value); });
        m_oCloseButton.onClick.AddListener(() => { CloseButtonClick(); });

        m_oBgMusicSwitch.isOn = ApplicationContext.m_bBgMusicIsOn;
        m_oActionMusicSwitch.isOn = ApplicationContext.m_bActionMusicParticleIsOn;
        m_oVibrateSwitch.isOn = ApplicationContext.m_bVibrateIsOn;
    }
    protected override void Start()
    {

    }

    /// <summary>
    /// Acts on the AudioSource on the main camera, and both branches then record the new state, so
    /// it lasts into later sessions.
    /// </summary>
    private void BgMusicSwitchClick(bool value)
    {
        AudioSource audioSource = Camera.main.GetComponent<AudioSource>();
        if (value)
        {
            // A paused source does not report playing, so UnPause comes first and Play only
            // starts a stopped one.
            audioSource.UnPause();
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
        else
        {
            audioSource.Pause();
        }
        ApplicationContext.m_bBgMusicIsOn = value;
        PrefsTools.PutIntData(PrefsConst.PREFS_BGM_TOGGLE_KEY, (value ? 1 : 0));
    }
    private void ActionMusicSwitchClick(bool value)
    {
        ApplicationContext.m_bActionMusicParticleIsOn = value;
        PrefsTools.PutIntData(PrefsConst.PREFS_PARTICLE_TOGGLE_KEY, (value ? 1 : 0));
    }
    private void VibrateSwitchClick(bool value)
    {
        ApplicationContext.m_bVibrateIsOn = value;
        PrefsTools.PutIntData(PrefsConst.PREFS_VIBRATE_TOGGLE_KEY, (value ? 1 : 0));
    }
    /// <summary>
    /// Hides the page without destroying it, so GameView can show this same instance again.
    /// </summary>
    private void CloseButtonClick()
    {
        Hide(false);
    }

}
