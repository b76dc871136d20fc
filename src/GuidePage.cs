/*
 * UI view whose Awake takes the application context and its resource view locator, and wires the
 * button, when one is assigned, to hide this page by calling Hide(false).
 */
using Components.Services.Locators;
using Components.UI;
using Components.Contexts;
using UnityEngine;
using UnityEngine.UI;

public class GuidePage : UIView
{
    
    public   Button m_oButton;
    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;
    private UIManager m_oUiManager;

    protected override void Awake()
    {
       m_oContext = ApplicationContext.Instance; 
       m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
       if (m_oButton != null)
       {
           m_oButton.onClick.AddListener(
               () =>
               {
                   this.Hide(false);
               }
           );
       }
         
    }

  
}
