/*
 * Shows an account management page with two rows cloned from a template cell, and opens a sub-page
 * for the row that is tapped. Opening a sub-page loads its prefab onto the context canvas, makes
 * it the current view and pushes this view onto the UIManager stack. That lets the sub-page's own
 * back handler Pop back to this page. The back button here pops the previous view and destroys
 * this page's Owner.
 */
using UnityEngine;
using UnityEngine.UI;
using Components.UI;
using Components.Services.Locators;
using Components.Contexts;

/// <summary>
/// 账号管理页面
/// </summary>
public class AccountManagerView : UIView
{
    public Button m_oBackBtn;
    public GameObject m_oSettingCell;
    public GameObject m_oSettingCellSpace;
    public Transform m_oParentTransForm;
    private AccountMoreView m_oAccountMorePage;
    private AccountPasswordView m_oAccountPasswordPage;

    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;
    private UIManager m_oUiManager;
    private string[] m_titles;

    protected override void Awake()
    {   
        m_oContext = ApplicationContext.Instance;
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
        m_oUiManager = m_oContext.GetService<UIManager>();

        m_oBackBtn.onClick.AddListener(() => { ClickBack(); });

        initData();
    }

    /// <summary>
    /// Row order matters: section[1] equals the index into m_titles, and OnCellClick maps 0 to the
    /// password page and 1 to the more page.
    /// </summary>
    void initData()
    {
        m_titles = new string[] { "修改密码", "更多" };
        for (int i = 0; i < m_titles.Length; i ++)
        {
            string title = m_titles[i];
            Debug.Log("title = " + m_titles[i]);
            GameObject go = GameObject.Instantiate(m_oSettingCell);
            go.SetActive(true);
            go.transform.SetParent(m_oParentTransForm);
            SettingCell cell = go.GetComponent<SettingCell>();
            cell.m_oText.text = title;
            // Only the last row loses its underline, so with two titles row 1 is drawn without a
            // divider.
            if (i == m_titles.Length - 1)
            {
                cell.m_oUnderLine.transform.gameObject.SetActive(false);
            }
            cell.section = new int[2] { 0, i };
            cell.AddListener(OnCellClick);
        }
    }

    protected override void Start()
    {

    }

    /// <summary>
    /// Restores whatever view was pushed when this page was opened, then destroys this page
    /// immediately.
    /// </summary>
    void ClickBack()
    {
        Debug.Log("i = ");
        m_oUiManager.CurrentView = m_oUiManager.Pop();
        DestroyImmediate(Owner);
    }

    //修改密码，更多
    void OnCellClick(int[] section)
    {
        // Only section[1] picks the page, because section[0] is always 0 for these rows; any other
        // index does nothing.
        int j = section[1];
        Debug.Log("i = " + section[0]);
        Debug.Log("j = " + section[1]);
        if (j == 0)
        {
            // A new page instance is loaded on every tap, and the field keeps only the latest one.
            m_oAccountPasswordPage = m_oViewLocator.LoadView<AccountPasswordView>("Prefabs/Setting/AccountPasswordPage", m_oContext.Canvas);
            m_oUiManager.CurrentView = m_oAccountPasswordPage;
            // Pushing this view after switching is what lets the sub-page's back button Pop to
            // this page.
            m_oUiManager.Push(this);
        }else if (j == 1)
        {
            m_oAccountMorePage = m_oViewLocator.LoadView<AccountMoreView>("Prefabs/Setting/AccountMorePage", m_oContext.Canvas);
            m_oUiManager.CurrentView = m_oAccountMorePage;
            m_oUiManager.Push(this);
        }
    }

    
}
