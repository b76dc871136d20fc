/*
 * Drives a profile page with the user's avatar, ID and nickname, plus two tabbed, paged grids of
 * pictures: in progress and finished. Tab changes, edit notifications and scrolling to the bottom
 * all go through LoadData. LoadData posts a paged request, and on success replaces or extends the
 * current tab's list and calls UpdateData to lay out reusable item views. m_index, the two page
 * counters, the no-more-data flags and m_bIsLoading are shared by all of these paths. An overlay
 * on the context canvas shows "no data" or "load failed" messages and follows this view's enable
 * state. Login and settings results from the native side update the stored user data and either
 * refresh the header or reload the scene.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Components.UI;
using Components.Services.Locators;
using Components.Contexts;
using Components.Utilities;
using Newtonsoft.Json;

/// <summary>
/// 我的页面
/// </summary>
public class MineView : UIView
{
    public Button m_oSettingBtn;
    public Button m_oLoginBtn;
    public GameObject m_oAvatarBtn;
    public Text m_oNickname;
    public Text m_oID;
    public GameObject m_oToggleObj;
    public GameObject m_oDoingListContainer;
    public GameObject m_oFinishListContainer;

    // 正在进行 完成
    private int m_index = -1;
    /// <summary>
    /// The in-progress list; page 1 replaces it and later pages append to it.
    /// </summary>
    private List<PicData> m_doingList;
    private List<PicData> m_FinishList;

    /// <summary>
    /// These are the next page numbers to request for each tab. Each starts at 1 and is advanced
    /// only after a successful response, so page 2 means the first page has just arrived.
    /// </summary>
    private int m_doingPage = 1;
    private int m_FinishPage = 1;

    //ui
    public Button m_oTestBtn;

    //new ui prefab
    public SettingView m_oSettingPage;
    public TestNativeView m_oTestNativePage;

    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;
    private UIManager m_oUiManager;

    private ReloadPage m_oReloadPage;

    /// <summary>
    /// The grid has two items per row, and each row is this many units tall; ResetContain uses it
    /// to size the container.
    /// </summary>
    private float rowHeight = 402;
    /// <summary>
    /// This is the tab label color when the tab is not selected; the selected label uses white.
    /// </summary>
    private Color normalColor = new Color(200f / 255, 144f / 255, 22f / 255, 1);
    private Color selectedColor = new Color(1f, 1f, 1f, 1f);

    public ScrollRect m_oDoingScroll;
    public ScrollRect m_oFinishScroll;

    /// <summary>
    /// The order here matters. Services must be resolved before InitData, because InitData reaches
    /// LoadData, which uses the view locator.
    /// </summary>
    protected override void Awake()
    {
        m_oContext = ApplicationContext.Instance;
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
        //btn
        m_oSettingBtn.onClick.AddListener(() => { ClickSetting(); });
        m_oLoginBtn.onClick.AddListener(() => { ClickLogin(); });
        m_oAvatarBtn.GetComponent<Button>().onClick.AddListener(() => { ClickAvatar(); });
        m_oUiManager = m_oContext.GetService<UIManager>();
        Toggle[] toggles = m_oToggleObj.transform.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggles.Length; i++)
        {
            // Copies i so that each listener keeps its own tab index rather than the loop
            // variable.
            int index = i;
            toggles[index].onValueChanged.AddListener((bool value) => { ToggleChanged(value, index); });
        }
        //testui
        m_oTestBtn.onClick.AddListener(() => { ClickTestUI(); });
        // Selects tab 0 and starts the first request, then fills in the user header.
        InitData();

        AddNotification();
    }

    protected override void OnDestroy()
    {
        RemoveNotification();
    }

    /// <summary>
    /// This is set when a request starts and cleared by the response for the current tab; OnScroll
    /// will not request another page while it is set.
    /// </summary>
    bool m_bIsLoading = false;

    bool m_bIsDoingNoData = false;   //是否已加载了所有数据
    /// <summary>
    /// This is the finished-tab counterpart of m_bIsDoingNoData.
    /// </summary>
    bool m_bIsFinshNoData = false;    

    private void AddNotification()
    {
        // Subscribes to edit notifications so that work changed elsewhere reloads this page.
        EventListenerDelegate eventListener = new EventListenerDelegate(DelegateCallbackFunc);
        NotifacitionCenter.getInstance().registerObserver(NotifyType.NOTIFICATION_EDIT, eventListener);
    }

    private void RemoveNotification()
    {
        NotifacitionCenter.getInstance().removeObserver(NotifyType.NOTIFICATION_EDIT, new EventListenerDelegate(DelegateCallbackFunc));
    }

    /// <summary>
    /// On an edit notification, the current tab is reloaded from page 1, and the other tab's paging
    /// state is reset too.
    /// </summary>
    private void DelegateCallbackFunc(NotifyEvent evt)
    {
        switch (evt.Type)
        {
            case NotifyType.NOTIFICATION_EDIT:
                ResetInitData();
                LoadData();
                break;
        }
    }

    /// <summary>
    /// Resets paging for both tabs, so the next LoadData on either tab starts again from page 1.
    /// </summary>
    private void ResetInitData()
    {
        m_doingPage = 1;
        m_FinishPage = 1;

        m_bIsDoingNoData = false;
        m_bIsFinshNoData = false;
    }

    /// <summary>
    /// Setting m_index to -1 first makes the call below pass the same-tab check, even though tab 0
    /// is requested.
    /// </summary>
    private void InitData()
    {
        m_index = -1;
        ResetInitData();
        ToggleChanged(true, 0);
        UpdateUserInfo();
    }

    protected override void Start()
    {
        // Both scroll rects report to one handler, and OnScroll decides from m_index which tab's
        // state applies.
        m_oDoingListContainer.transform.parent.GetComponent<ScrollRect>().onValueChanged.AddListener((Vector2 v) => { OnScroll(v); });
        m_oFinishListContainer.transform.parent.GetComponent<ScrollRect>().onValueChanged.AddListener((Vector2 v) => { OnScroll(v); });
    }

    void ClickSetting()
    {
        // Opens the native settings screen. Its result string is treated the same way as a login
        // result.
        AppNative.getInstance().setting((result) =>
        {
            LoginRefreshUserInfo(result);
        });

        // Installs a handler that the native side calls with personal info as JSON; the handler
        // stores it and redraws the header.
        NativeBridge.getInstance().updatePersonalHandler = (personalInfo) =>
        {
            var personalData = JsonUtility.FromJson<PersonalInfo>(personalInfo);
            GameDataMgr.getInstance().SavePersonalInfo(personalData);
            UpdateUserInfo();
        };
    }

    /// <summary>
    /// All reads go through ?. so a missing user still fills the header. The ID text becomes just
    /// the prefix, and an empty nickname falls back to a default name.
    /// </summary>
    void UpdateUserInfo()
    {
        UserModel userInfo = GameDataMgr.getInstance().GetUserInfo();
        m_oID.text = "ID：" + userInfo?.uuid;
        var name = userInfo?.nickname;
        m_oNickname.text = String.IsNullOrEmpty(name) ? "贴贴玩家" : name;

        // Disk caching is turned off for the avatar, and a bundled image is shown if loading
        // fails.
        var option = UnityImageLoader.DisplayOption.GetDefaultDisplayOption();
        option.isDiscCache = false;
        option.loadErrorImagePath = "Sprites/minepage/ic_def_avatar";

        UnityImageLoader.ImageLoader.GetInstance().Display(m_oAvatarBtn.GetComponent<Image>(), userInfo?.avatar, option);

        // The login button is shown only when visitor is exactly 1, which hides it for a missing
        // user.
        m_oLoginBtn.gameObject.SetActive(userInfo?.visitor == 1);
    }

    void ClickLogin()    //吞贴游客登录
    {
        AppNative.getInstance().loginNative((result) =>
        {
            LoginRefreshUserInfo(result);
        });
    }

    /// <summary>
    /// The uuid is read before the login data is saved so that it can be compared afterwards. If it
    /// is the same account, only the header is redrawn; if it is a different account, the whole
    /// scene is refreshed.
    /// </summary>
    void LoginRefreshUserInfo(string userInfo)
    {
        string uuid = GameDataMgr.getInstance().GetUserInfo().uuid;

        BaseModel<LoginData> userData = JsonUtility.FromJson<BaseModel<LoginData>>(userInfo);
        GameDataMgr.getInstance().SaveLoginData(userData.data);

        AppNative.getInstance().refreshUserInfo(GameDataMgr.getInstance().GetUserInfo());

        var nUuid = GameDataMgr.getInstance().GetUserInfo().uuid;
        if (uuid.Equals(nUuid))
        {
            UpdateUserInfo();
        }
        else
        {
            AppManager.GetInstance().GetApp().RefreshScene(false);
        }
    }

    void ClickAvatar()
    {

    }

    /// <summary>
    /// Handles a toggle event for a tab. An event for the tab that is already selected returns at
    /// once. Otherwise the panels and label colors are switched when value is true, the index is
    /// stored and the tab is loaded from page 1. For example, tapping tab 1 while on tab 0 shows
    /// the finished panel, sets m_index to 1, and requests type "2" with pageId "1".
    /// </summary>
    void ToggleChanged(bool value, int index)
    {
        if (m_index == index)
        {
            return;
        }
        // & evaluates both sides, which gives the same result here because both operands are plain
        // bools.
        if (index == 0 & value)
        {
            ToggleChanged(true);
        }
        if (index == 1 & value)
        {
            ToggleChanged(false);
        }
        m_index = index;

        ResetInitData();
        LoadData();
        
    }

    //切换两个tab
    void ToggleChanged(bool isDoing)
    {
        m_oDoingListContainer.transform.parent.gameObject.SetActive(isDoing);
        m_oFinishListContainer.transform.parent.gameObject.SetActive(!isDoing);
        Toggle[] toggles = m_oToggleObj.transform.GetComponentsInChildren<Toggle>();
        toggles[0].transform.Find("Text").GetComponent<Text>().color = isDoing ? selectedColor : normalColor;
        toggles[1].transform.Find("Text").GetComponent<Text>().color = isDoing ? normalColor : selectedColor;
    }

    /// <summary>
    /// Requests the next page of the current tab: type "1" is in progress and type "2" is finished.
    /// The tab index is captured at call time. Responses that arrive after the user has switched
    /// tabs are dropped, and the loading flag is left to the newer request that set it again.
    /// </summary>
    void LoadData()
    {
        // Any earlier overlay is removed before the request, so only the outcome of this request
        // can show one.
        RemoveNoDataView();
        m_bIsLoading = true;

        var param = new Dictionary<string, string>();
        int currentPageId = -1;
        int index = m_index;
        if (m_index == 0)
        {
            param.Add("pageId", m_doingPage.ToString());
            param.Add("type", "1");

            currentPageId = m_doingPage;
        }
        else
        {
            param.Add("pageId", m_FinishPage.ToString());
            param.Add("type", "2");

            currentPageId = m_FinishPage;
        }

        // The full-screen spinner is shown only for the first page, so paging further down stays
        // quiet.
        if (currentPageId == 1)
        {
            LoadingHelper.Show(LoadingHelper.LoadingType.Loading);
        }

        NetClient<BaseModel<HomeListData>>.Builder()
          .Url(ApiConst.GET_USERdATA_LIST_URL)
          .Params(param)
          .OnSuccess((res =>
          {
              if (index != m_index)
              {
                  return;
              }
              m_bIsLoading = false;

              var list = res.data.list;
              if (m_index == 0)
              {
                  // An empty first page shows the no-data overlay, but the empty list is still
                  // stored and laid out below.
                  if (m_doingPage == 1 && list.Count == 0)
                  {
                      AddNoDataView();
                  }

                  if (m_doingPage == 1)
                  {
                      m_doingList = list;
                  }
                  else
                  {
                     m_doingList.AddRange(list);
                  }
                  
                  // A page with fewer than 10 items is treated as the last one. For example, 23
                  // items arrive as 10, 10 and 3, and the third response sets the flag so
                  // scrolling stops requesting.
                  if (list.Count < 10)
                  {
                      m_bIsDoingNoData = true;
                  }
                  // The page counter advances only on success, so UpdateData and ResetContain see
                  // page 2 right after the first page loads.
                  m_doingPage++;
              }
              else
              {
                  if (m_FinishPage == 1 && list.Count == 0)
                  {
                      AddNoDataView();
                  }

                  if (m_FinishPage == 1)
                  {
                      m_FinishList = list;
                  }
                  else
                  {
                      m_FinishList.AddRange(list);
                  }

                  if (list.Count < 10)
                  {
                      m_bIsFinshNoData = true;
                  }
                  m_FinishPage++;

                  
              }
              // Lays out the whole current list for the tab, not just the new page.
              UpdateData();
          }))
          .OnFailure((code, msg) =>
          {
              if (index != m_index)
              {
                  return;
              }
              m_bIsLoading = false;

              // A failure on the first page shows the retry overlay. A failure on a later page is
              // silent, and since the page counter is not advanced, the next scroll retries the
              // same page.
              if (m_index == 0)
              {
                  if (m_doingPage == 1)
                  {
                      AddNetErrorView();
                  }
              }
              else
              {
                  if (m_FinishPage == 1)
                  {
                      AddNetErrorView();
                  }
              }
          })
          .OnAfterResp(() =>
          {
              // Hides the spinner after the response whatever the page number, even though only
              // page 1 showed it.
              LoadingHelper.HideForce(LoadingHelper.LoadingType.Loading);
          })
          .Build()
          .Post();
    }

    void ClickTestUI()
    {
        AddNoDataView();
        
    }

    /// <summary>
    /// Rebuilds the grid and reuses existing child views where it can. All children are hidden
    /// first, then child i is reused if it exists and a new item prefab is loaded otherwise.
    /// Children beyond the list length stay hidden rather than being destroyed.
    /// </summary>
    void UpdateData()
    {
        var list = m_index == 0 ? m_doingList : m_FinishList;  //m_doingPage共享都要判断一波
        var container = m_index == 0 ? m_oDoingListContainer : m_oFinishListContainer;

        int childCount = container.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            container.transform.GetChild(i).gameObject.SetActive(false);
        }

        ResetContain(container, list);

        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];

            // The resource version is added as a ?v= query, so a new version yields a different
            // URL for the model and both icons.
            string modelPath = GameDataMgr.getInstance().GetBaseInfo().qiniu_domain + "pic/" + item.pid;
            string prefabPath = modelPath + "/" + ConstValue.platformString + "/model.asset" + "?v="+item.res_version;
            string name = item.pid;
            string iconPath = modelPath + "/icon.jpg" + "?v="+ item.res_version;
            string iconGreyPath = modelPath + "/grey_icon.jpg" + "?v=" + item.res_version;

            iconPath = QiniuTool.getInstance().ImagePath(iconPath);
            iconGreyPath = QiniuTool.getInstance().ImagePath(iconGreyPath);

            //模拟下载中 读取本地缓存
            var localFilePath = NativePersistent.PathForFile(item.pid + ".jpg", "screenshot");
            var isFile = false;
            var progressF = 0.0f;
            // If progress does not parse, TryParse leaves progressF at 0, which counts as not
            // started.
            float.TryParse(item.progress, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out progressF);
            // A locally saved screenshot replaces the grey icon only for work that is started but
            // not complete, meaning progress from 0.001 up to but not including 1.
            if (File.Exists(localFilePath) && progressF < 1 && progressF >= 0.001)
            {
                iconGreyPath = localFilePath;
                isFile = true;
            }
            
            ModeResData modeResData;
            if (i < childCount)
            {
                modeResData = container.transform.GetChild(i).GetComponent<ModeResData>();
                // Old click listeners are removed because LoadIcon adds a new one each time;
                // without this, a reused item would open its page several times.
                modeResData.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            else
            {
                modeResData = m_oViewLocator.LoadView<ModeResData>("Prefabs/ModeResItem", container.transform);
            }
            modeResData.m_sModePath = prefabPath;
            modeResData.m_sPrefab = name;
            modeResData.m_sIconPath = iconPath;
            modeResData.m_sIconGreyPath = iconGreyPath;
            modeResData.m_bIsFile = isFile;
            modeResData.SetPicData(item);
            LoadIcon(modeResData);
        }
    }


    /// <summary>
    /// Sizes the grid container at two items per row, 10 units of padding and a minimum height of
    /// 852. For example, 5 items make 3 rows, giving 3 × 402 + 10 = 1216. Two items give 1 row and
    /// 412, which is raised to 852.
    /// </summary>
    void ResetContain(GameObject container, List<PicData> list)
    {
        var containerHeight = ((list.Count % 2 == 0 ? 0 : 1) + list.Count / 2) * rowHeight + 10;
        containerHeight = Mathf.Max(containerHeight, 852);   //全屏最低852 
        container.GetComponent<RectTransform>().sizeDelta = new Vector2(720, containerHeight);
        var page = m_index == 0 ? m_doingPage : m_FinishPage;
        // Page 2 here means the first page has just been loaded, so the list scrolls back to the
        // top; appended pages keep the scroll position.
        if (page == 2)
        {
            container.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// 给IconView加载图片
    /// </summary>
    public void LoadIcon(ModeResData data)
    {
        // HomeHelper loads the images, and then a click handler that opens the item is attached.
        HomeHelper.LoadIcon(data);

        data.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickItem(data);
        });
    }

    /// <summary>
    /// Opens the game page on the context canvas and makes it current. This view is not pushed onto
    /// the UIManager stack.
    /// </summary>
    void ClickItem(ModeResData data)
    {
        var gamePage = m_oViewLocator.LoadView<GameView>("Prefabs/GamePage", m_oContext.Canvas);
        gamePage.InitData(data);
        m_oUiManager.CurrentView = gamePage;
    }

    /// <summary>
    /// The overlay lives on the context canvas rather than under this view, so it is hidden and
    /// shown by hand to follow this view's visibility.
    /// </summary>
    private void OnDisable()
    {
        m_bIsActive = false;
        m_oReloadPage?.Hide(false);
    }

    private void OnEnable()
    {
        m_bIsActive = true;
        m_oReloadPage?.Show(false);
    }

    /// <summary>
    /// The retry button calls LoadData again. Because a failed first page does not advance the
    /// counter, the retry asks for page 1 again.
    /// </summary>
    void AddNetErrorView()
    {
        AddDefaultDataView("页面加载失败，请重新加载", "重新加载");

        m_oReloadPage.m_oBtnCallback = () => //这里面this是ui本身，不能使用
        {
            Log.E("m_oBtnCallback 1");
            LoadData();
        };
    }

    /// <summary>
    /// The empty-state button goes to editing through GoEdit instead of reloading.
    /// </summary>
    void AddNoDataView()
    {
        AddDefaultDataView("暂无作品哦~", "立即贴图");

        m_oReloadPage.m_oBtnCallback = () => //这里面this是ui本身，不能使用
        {
            Log.E("m_oBtnCallback 2");
            GoEdit();
        };
    }

    private bool m_bIsActive = false;

    /// <summary>
    /// Creates the overlay on first use and reuses it until RemoveNoDataView drops it. It is shown
    /// only while this view is active; otherwise OnEnable shows it later.
    /// </summary>
    void AddDefaultDataView(string title, string btnTitle)
    {
        if (m_oReloadPage == null)
        {
            m_oReloadPage = m_oViewLocator.LoadView<ReloadPage>("Prefabs/Net/ReloadPage", m_oContext.Canvas);
        }

        m_oReloadPage.InitData(title, btnTitle);

        if (m_bIsActive)
        {
            m_oReloadPage?.Show(false);
        }
    }

    /// <summary>
    /// Hides the overlay and drops the reference, so the next message loads a new overlay.
    /// </summary>
    void RemoveNoDataView()
    {
        m_oReloadPage?.Hide(false);
        m_oReloadPage = null;
    }

    /// <summary>
    /// Opens the game page for the first picture in the model list whose progress is below 0.001,
    /// meaning not yet started. The item view is built with no parent and the loop stops after the
    /// first match. If every picture has been started, nothing happens.
    /// </summary>
    void GoEdit()
    {
        var modles = GameModel.getInstance().picDataList;
        for (int i = 0; i < modles.Count; i++)
        {
            var item = modles[i];

            //模拟下载中 读取本地缓存
            float progressF = 0;
            float.TryParse(item.progress, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out progressF);

            if (progressF < 0.001)
            {
                string model_path = GameDataMgr.getInstance().GetBaseInfo()?.qiniu_domain + "pic/" + item.pid;
                string prefabPath = model_path + "/" + ConstValue.platformString + "/model.asset" + "?v=" + item.res_version;
                string name = item.pid;
                string iconPath = model_path + "/icon.jpg";
                var localFilePath = NativePersistent.PathForFile(item.pid + ".jpg", "screenshot");
                var isFile = false;
                if (File.Exists(localFilePath) && progressF < 1 && progressF >= 0.001)
                {
                    iconPath = localFilePath;
                    isFile = true;
                }
                ModeResData modeResData = m_oViewLocator.LoadView<ModeResData>("Prefabs/ModeResItem", null);
                modeResData.m_sModePath = prefabPath;
                modeResData.m_sPrefab = name;
                modeResData.m_sIconPath = iconPath;
                modeResData.m_bIsFile = isFile;
                modeResData.SetPicData(item);

                ClickItem(modeResData);
                break;
            }
        }
    }

    /// <summary>
    /// Loads the next page for the current tab when its scroll rect reaches the bottom (normalized
    /// position at or below 0.0001), no request is in flight and that tab has not run out of data.
    /// </summary>
    void OnScroll(Vector2 v)
    {
        ScrollRect scrollRect;
        bool isNoData;
        if (m_index == 0)
        {
            scrollRect = m_oDoingScroll;
            isNoData = m_bIsDoingNoData;
        }
        else
        {
            scrollRect = m_oFinishScroll;
            isNoData = m_bIsFinshNoData;
        }
        if (scrollRect.verticalNormalizedPosition <= 0.0001 && !m_bIsLoading)
        {
            Log.E("到达底部了 + isNoData = " + isNoData);
            if (!isNoData)
            {
                LoadData();
            }
            
        }
    }
}
