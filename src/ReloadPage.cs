/*
 * Retry view with an icon, a title and one button that runs m_oBtnCallback when it is set.
 * InitData replaces only the parts given non-null values, so a call with just a title leaves the
 * sprite and button text as they were.
 */
using System;
using Components.Contexts;
using Components.UI;
using Components.Services.Locators;
using Components.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class ReloadPage : UIView
{
    public Image m_oIconImage;
    public Text m_oTitleText;
    public Text m_oButtonText;
    public Button m_oButton;
    public Action m_oBtnCallback;
    private ResourcesViewLocator viewLocator;
    private ApplicationContext context;
    private UIManager uiManager;
    protected override void Awake()
    {
        context = ApplicationContext.Instance;
        this.viewLocator = this.context.GetService<ResourcesViewLocator>();
        m_oButton.onClick.AddListener( () => {ClickButton(); });
    }

    public void InitData(string title = null, string buttongTitle = null,Sprite sprite = null)
    {
        if (sprite!=null)
        {
            this.m_oIconImage.sprite = sprite;
        }
        if (title != null)
        {
            this.m_oTitleText.text = title;
        }

        if (buttongTitle !=null)
        {
            this.m_oButtonText.text = buttongTitle;
        }
    }
    

    /// <summary>
    /// Logs each click, then calls the callback only if one is assigned.
    /// </summary>
    private void  ClickButton()
    {
        Log.I("ClickButton");
        if (this.m_oBtnCallback != null)
        {
            this.m_oBtnCallback();
        }
    }
}
