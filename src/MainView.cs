/*
 * Root view with two tabs. Awake loads the home and mine pages into m_oMainContent, shows home,
 * hides mine, and registers itself with UIManager as both the main and the current view. Each
 * toggle change sets its page's visibility and swaps both tab title sprites between their selected
 * and normal pairs. Native back asks for exit confirmation through a native dialog.
 */
using Components.UI;
using Components.Services.Locators;
using Components.Contexts;

using UnityEngine;
using UnityEngine.UI;

public class MainView : UIView
{

    public Toggle m_oHomeToggle;
    public Toggle m_oMineToggle;
    public Sprite m_oHomeTitleSelected;
    public Sprite m_oHomeTitleNormal;
    public Sprite m_oMineTitleSelected;
    public Sprite m_oMineTitleNormal;
    public GameObject m_oMainContent;

    //页面
    private HomeView m_oHomePage;
    private MineView m_oMinePage;
    private UIView m_oActiveView;

    private UIManager uiManager;
    private ApplicationContext context;
    private ResourcesViewLocator viewLocator;

    protected override void Awake()
    {
        context = ApplicationContext.Instance;
        this.viewLocator = Components.Contexts.ApplicationContext.Instance.GetService<ResourcesViewLocator>();
        this.uiManager = context.GetService<UIManager>();
        m_oHomePage = viewLocator.LoadView<HomeView>("Prefabs/HomePage", m_oMainContent.transform);
        m_oMinePage = viewLocator.LoadView<MineView>("Prefabs/MinePage", m_oMainContent.transform);
        this.m_oHomeToggle.onValueChanged.AddListener((bool value) => { TabChange(m_oHomeToggle, value); });
        this.m_oMineToggle.onValueChanged.AddListener((bool value) => { TabChange(m_oMineToggle, value); });

        m_oHomePage.Show(false);
        m_oMinePage.Hide(false);
        m_oActiveView = m_oHomePage;

        this.uiManager.MainView = this;
        this.uiManager.CurrentView = this;
    }

    protected override void Start()
    {
    }
    

    /// <summary>
    /// Runs for both on and off changes, and SetTitle runs in either case, marking the passed
    /// toggle's title as selected.
    /// </summary>
    private void TabChange(Toggle toggle, bool value)
    {
        if (toggle == m_oHomeToggle)
        {
            m_oHomePage.Visibility = value;
        }
        else if (toggle == m_oMineToggle)
        {
            m_oMinePage.Visibility = value;
        }
        SetTitle(toggle);
    }

    private void SetTitle(Toggle toggle)
    {
        if (toggle == m_oHomeToggle)
        {
            var image1 = m_oHomeToggle.transform.Find("Title").GetComponent<Image>();
            image1.sprite = m_oHomeTitleSelected;
            image1.SetNativeSize();
            
            var image2 = m_oMineToggle.transform.Find("Title").GetComponent<Image>();
            image2.sprite = m_oMineTitleNormal;
            image2.SetNativeSize();
        }
        else if (toggle == m_oMineToggle)
        {
            var image1 = m_oHomeToggle.transform.Find("Title").GetComponent<Image>();
            image1.sprite = m_oHomeTitleNormal;
            image1.SetNativeSize();
            
            var image2 = m_oMineToggle.transform.Find("Title").GetComponent<Image>();
            image2.sprite = m_oMineTitleSelected;
            image2.SetNativeSize();
        }
    }
    
    protected override void OnNativeBack(ViewType viewType)
    {
        // The app quits only when the dialog returns "left"; any other result leaves it running.
        AppNative.getInstance().showNativeDialog(NDlgUtils.GetExitAppDlg(), extraData => {
            if ("left".Equals(extraData))
            {
                Application.Quit();
            }}, null);
    }

}
