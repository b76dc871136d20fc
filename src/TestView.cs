/*
 * Self-stacking test page. Each tap on the test button loads another TestView, numbers it one
 * higher and pushes the current page onto the UIManager stack; the return button pops back and
 * destroys the top page. The page number sets both the label and a background color cycled from a
 * ten-entry table.
 */
using Components.Contexts;
using Components.UI;
using UnityEngine;
using Components.Services.Locators;
using UnityEngine.UI;
using UnityEngine.Events;
using Components.Utilities;
using Components.Asynchronous;
using UnityEngine.Serialization;

public class TestView : UIView
{
    public Button m_oTestButton;
    public Button m_oReturnButton;
    public Text m_oContent;

    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;

    /// <summary>
    /// Starts at 1, so a page shows number 1 until PageCount is set.
    /// </summary>
    private int m_oCount = 1;
    /// <summary>
    /// Ten RGBA colors, each written as 0 to 255 components divided by 255; PageCount picks one by
    /// count modulo 10.
    /// </summary>
    private Color[] m_oBgColor = new Color[]
    {
        new Color(255f / 255, 255f / 255, 255f / 255, 255f / 255),
        new Color(255f / 255, 0f / 255, 255f / 255, 255f / 255),
        new Color(0f / 255, 0f / 255, 0f / 255, 255f / 255),
        new Color(00f / 255, 0f / 255, 255f / 255, 255f / 255),
        new Color(00f / 255, 128f / 255, 255f / 255, 255f / 255),
        new Color(00f / 255, 255f / 255, 0f / 255, 255f / 255),
        new Color(153f / 255, 76f / 255, 127f / 255, 255f / 255),
        new Color(0f / 255, 255f / 255, 127f / 255, 255f / 255),
        new Color(00f / 255, 76f / 255, 127f / 255, 255f / 255),
        new Color(25f / 255, 229f / 255, 204f / 255, 255f / 255),
    };
    private Components.UI.UIManager m_oUiManager ;
    protected override void Awake()
    {
        // The width is fixed at 720, and the height is the screen height times
        // CommonUtil.GetSCreenScale.
        GetComponent<RectTransform>().sizeDelta
            = new Vector2(720f, 
                CommonUtil.GetSCreenScale() * Screen.height);
        m_oContext = ApplicationContext.Instance;
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
        m_oUiManager = m_oContext.GetService<Components.UI.UIManager>();
        m_oTestButton.onClick.AddListener(delegate {
            TestButtonClick();
        });
        m_oReturnButton.onClick.AddListener (delegate {
            ReturnButtonClick();
        });
    }


    protected override void Start()
    {
    }

    public int PageCount
    {
        get { return m_oCount; }
        set
        {
            m_oCount = value;
            m_oContent.text = "测试页面" + m_oCount;
            // Example: PageCount 12 uses index 2 and PageCount 11 uses index 1, so the colors
            // repeat every ten pages.
            Owner.GetComponent<Image>().color = m_oBgColor[m_oCount % 10];
        }
    }

    private void TestButtonClick()
    {
        TestView m_oView = m_oViewLocator.LoadView<TestView>("Prefabs/TestPage", m_oContext.Canvas);
        // Setting PageCount on the newly loaded view updates its text and color at once.
        m_oView.PageCount = PageCount + 1;
        m_oUiManager.CurrentView = m_oView;

        // Pushed after the new view becomes current, so a Pop on the new page returns this one.
        m_oUiManager.Push(this);
        
    }

    private void ReturnButtonClick()
    {
        //回退一个页面
        m_oUiManager.CurrentView = m_oUiManager.Pop();
        // Destroyed right after the popped view becomes current, so the UIManager never points at
        // this page.
        DestroyImmediate(Owner);
    }


}
