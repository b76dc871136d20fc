/*
 * Test page that lists seven native-feature rows in one section and runs an AppNative call for
 * some of them when tapped. Cells are cloned from a template and carry a [section,row] pair, which
 * OnCellClick routes to Section0 by row index. The back button pops the previous view from the
 * UIManager stack and destroys this one.
 */
using System.Collections.Generic;
using Components.Contexts;
using Components.UI;
using UnityEngine;
using Components.Services.Locators;
using UnityEngine.UI;
using UnityEngine.Events;
using Components.Utilities;
using Components.Asynchronous;
using Newtonsoft.Json;

public class TestNativeView : UIView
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

		initData();
	}

	private void initData () {
		// One section of 7 rows, so rows 0 to 6 map to the switch cases in Section0; only row 6
		// hides its underline.
		m_titles = new string[1][];
		m_titles[0] = new string[]{"显示banner", "关闭banner", "显示Video", "跳转Web", "分享", "保存图片", "弹窗广告"};
		for (int i = 0; i < m_titles.Length; i++) {
			string[] oneSection = m_titles[i];
			for (int j = 0; j < oneSection.Length; j++) {
				string title = m_titles[i][j];
				//创建一个Cell
				GameObject settingCell = GameObject.Instantiate (m_oSettingCell);
				settingCell.SetActive (true);
				settingCell.transform.SetParent (m_oParentTransForm);
				SettingCell cell = settingCell.GetComponent<SettingCell> ();
				// SetParent keeps world position and scale by default, so local scale is set back
				// to 1 after reparenting.
				cell.transform.localScale = new Vector3(1f,1f,1f);
				cell.m_oText.text = title;
				if (j == oneSection.Length - 1) {
					cell.m_oUnderLine.transform.gameObject.SetActive (false);
				}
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
		m_oUiManager.CurrentView = m_oUiManager.Pop();
		DestroyImmediate(this.Owner);
	}

	//点击cell回调
	private void OnCellClick(int[] section) {
		int i = section [0];
		int j = section [1];
		if (i == 0) {
			Section0 (j);
		}
	}

	//section 0 的回调
	private void Section0(int index) {
		switch(index) {
			case 0:{ //show banner
				break;
			}
			case 1:{ //hide banner
				break;
			}
			case 2:{ //reward video
				// The result arrives through NativeBridge.videoBack; off native it is "success"
				// after a one-second wait.
				AppNative.getInstance().showRewardVideo((result)=>{
					//激励视频回调
					Debug.Log("result = " + result);
					});
				break;
			}
			case 3:{ //跳转web
				// Builds a one-key JSON object, converts it with JsonTool.StringToDiagonal and
				// logs it.
				Dictionary<string,string> dic = new Dictionary<string, string>();
				dic.Add("url", "https://www.baidu.com");
				
				string param = JsonConvert.SerializeObject(dic);
				param = JsonTool.StringToDiagonal(param);
				Debug.Log("param 2 = " + param);
				break;
			}
			case 4:{ //分享
				break;
			}
			case 5:{ //保存图片
				//截屏
				string imagePath = ScreenShot();
				//传入截屏地址
				Dictionary<string, string> dic = new Dictionary<string, string>();
				// The screenshot path is sent under the key "path", in the same converted JSON
				// form, to saveImage, whose reply goes to NativeBridge.commonBack.
				dic.Add("path", imagePath);
            	string param = JsonConvert.SerializeObject(dic);
				param = JsonTool.StringToDiagonal(param);
				AppNative.getInstance().saveImage(param, (result) => {
					//保存截屏的回调
				});
				break;
			}
			case 6:{ //弹窗广告
				Debug.Log("未添加");
				break;
			}
			default:
				break;
			
		}
	}

	private string ScreenShot() {
		// The file name is this GameObject's name plus .jpg, so repeated taps reuse one path.
		string imagePath = NativePersistent.PathForFile(this.name + ".jpg", "screenshot");
		Debug.Log(imagePath);
		// Captures the full screen; the path is returned as soon as the coroutine starts, not
		// after it ends.
		StartCoroutine(Components.Utilities.CommonUtil.DownloadScreenShot(new Rect(0, 0, Screen.width, Screen.height), imagePath));
		return imagePath;
	}

}
