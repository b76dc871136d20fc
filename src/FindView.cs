/*
 * Screen with no behaviour of its own: Awake only resolves the application context and the
 * resources view locator, and Start is empty.
 */
using Components.Contexts;
using Components.Services.Locators;
using Components.UI;
using Components.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class FindView : UIView
{
    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;

    protected override void Awake()
    {
        m_oContext = ApplicationContext.Instance;
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
    }

    protected override void Start()
    {
    }
}
