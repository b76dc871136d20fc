/*
 * Settings page that builds its list of cells in Awake from three hardcoded sections and navigates
 * through the shared UIManager stack. Each cell is cloned from a template, stores its
 * [section,row] pair, and reports clicks to OnCellClick, which only acts on the account-management
 * row. Opening that page pushes this view; the back button pops the previous view and destroys
 * this one.
 */
using Components.Contexts;
using Components.UI;
using UnityEngine;
using Components.Services.Locators;
using UnityEngine.UI;
using UnityEngine.Events;
using Components.Utilities;
using Components.Asynchronous;
using Newtonsoft.Json;

public class SettingView1 : UIView
{
	public Button 				   m_oBackBtn;
	public GameObject 			   m_oSettingCell;		 		//item
	public GameObject 			   m_oSettingCellSpace;		    //分割线item
	public Transform 			   m_oParentTransForm;

	private AccountManagerView	     m_oAccountManagerPage;
	private ResourcesViewLocator     m_oViewLocator;
	private ApplicationContext  	 m_oContext;
	private UIManager				 m_oUiManager;
	private string[][]				 m_titles;
	
	protected override void Awake ()
	{
		m_oContext = ApplicationContext.Instance;
		m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
		m_oUiManager = m_oContext.GetService<UIManager>();

		m_oBackBtn.onClick.AddListener (delegate {
			ClickBack();
		});

		// Runs after the services are cached and the back button is wired, so a cell can be
		// clicked as soon as it exists.
		initData();

	}

	private void initData () {
		// Section 0 has 2 rows, section 1 has 4 and section 2 has 1: that is 7 cells and 3 spacers
		// in all, added in order under m_oParentTransForm.
		m_titles = new string[3][];
		m_titles[0] = new string[]{"个人信息", "账号管理"};
		m_titles[1] = new string[]{"隐私协议", "服务条款", "关于我们", "意见反馈"};
		m_titles[2] = new string[]{"切换账号"};

		for (int i = 0; i < m_titles.Length; i++) {
			string[] oneSection = m_titles[i];
			for (int j = 0; j < oneSection.Length; j++) {
				string title = m_titles[i][j];
				Debug.Log("title = "+ m_titles[i][j]);
				//创建一个Cell
				GameObject settingCell = GameObject.Instantiate (m_oSettingCell);
				settingCell.SetActive (true);
				settingCell.transform.SetParent (m_oParentTransForm);
				SettingCell cell = settingCell.GetComponent<SettingCell> ();
				cell.m_oText.text = title;
				// The last row of each section hides its underline, for example row 3 in section
				// 1, because a spacer follows it.
				if (j == oneSection.Length - 1) {
					cell.m_oUnderLine.transform.gameObject.SetActive (false);
				}
				// OnCellClick receives this pair, so clicks are routed by position and not by
				// title text.
				cell.section = new int[2]{i,j};
				cell.AddListener (OnCellClick);
			}

			//创建一个Space
			GameObject settingSpace = GameObject.Instantiate (m_oSettingCellSpace);
			settingSpace.SetActive (true);
			settingSpace.transform.SetParent (m_oParentTransForm);
		}
	}

	protected override void Start()
	{
	}

	private void ClickBack() {
		// The popped view is made current before this GameObject is destroyed.
		m_oUiManager.CurrentView = m_oUiManager.Pop();
		DestroyImmediate(this.Owner);
	}

	//点击cell回调
	private void OnCellClick(int[] section) {
		int i = section [0];
		int j = section [1];
		Debug.Log ("i = " + section[0]);
		Debug.Log ("j = " + section[1]);
		if (i == 0) {
			Section0 (j);
		}
	}

	//section 0 的回调
	private void Section0(int j) {
		//账号管理
		if (j == 1) {
			// Only row 1 of section 0 acts. The new page becomes current and this view is pushed,
			// so a Pop from that page returns here.
			m_oAccountManagerPage = m_oViewLocator.LoadView<AccountManagerView> ("Prefabs/Setting/AccountManagerPage", m_oContext.Canvas);
			m_oUiManager.CurrentView = m_oAccountManagerPage;
			m_oUiManager.Push (this);
		}
	}
	
}
