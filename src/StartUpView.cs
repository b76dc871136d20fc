/*
 * Startup screen that starts loading the main page in the background while a progress bar animates
 * on a fixed timer unrelated to that load. Start calls Loading, which makes the loaded MainView
 * current once both the animation and the load have finished.
 */
using System;
using Components.Asynchronous;
using Components.Contexts;
using Components.Services.Locators;
using Components.UI;
using UnityEngine.UI;
using UnityEngine;


public class StartUpView : UIView
{
    public Text m_oProgressBarText;
    public Slider m_oProgressBarSlider;
    public Text m_oTipText;

    private ApplicationContext m_oContext;
    private ResourcesViewLocator m_oViewLocator;
    private Components.UI.UIManager m_oUiManager;

    protected override void Awake()
    {
        m_oContext = ApplicationContext.Instance;
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
        m_oUiManager = m_oContext.GetService<Components.UI.UIManager>();
    }

    protected override void Start()
    {
        Loading();
    }


    public async void Loading()
    {
        // Loading begins before the animation, so both run at the same time.
        var progress = m_oViewLocator.LoadViewAsync<MainView>("Prefabs/MainPage", m_oContext.Canvas);

        try
        {
            float progressValue = 0;
            while (progressValue < 1f)
            {
                m_oProgressBarSlider.value = progressValue;
                m_oProgressBarText.text = progressValue.ToString("P");
                // A step of 0.01 every 0.02 s of realtime gives about 100 steps, roughly two
                // seconds. Each value shown has passed the < 1 check, so the bar stops just short
                // of 1.
                progressValue += 0.01f;

                await new WaitForSecondsRealtime(0.02f);
            }
        }
        finally
        {
            // Runs even if the animation throws, so the main view is still awaited and shown.
            await progress;
            m_oUiManager.CurrentView = progress.Result;
        }
    }
}
