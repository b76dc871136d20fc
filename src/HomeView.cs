/*
 * Shows the home picture list: pages of PicData are requested by page number, merged into one list
 * and laid out as ModeResData items, two per row, under a banner. LoadData drives the flow, and
 * its success path calls UpdateData, which reuses or creates item views and sizes the container
 * through ResetContain. Reaching the bottom in OnScroll requests the next page. The flags
 * m_bIsLoading, m_bIsNoData and m_bIsRequestError are shared by the loaders and the bottom-bar
 * methods; they keep requests from overlapping and decide whether the page number advances.
 * Clicking an item or a picture banner opens a GameView, and an edit notification rebuilds the
 * items from the current list.
 */
using System.IO;
using Components.Contexts;
using Components.UI;
using Components.Services.Locators;
using Components.Utilities;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

    public class HomeView :  UIView
    {

        ResourcesViewLocator viewLocator;
        private ApplicationContext context;

        public GameObject m_Scroller;
        public GameObject m_OListsContainer;
        public Button m_oShareButton;
        public Button m_oLoadMoreButton;
        public HomeScrollRect m_oScroll;
        private UIManager uiManager;
        public GameObject m_oLoadingMore;
        public GameObject m_oNoMoreDataView;
        public HomeBanner m_HomeBanner;

        /// <summary>
        /// Height of one row of two items; ResetContain and HideBottomLoading multiply it by the
        /// row count.
        /// </summary>
        private float rowHeight = 402;
        /// <summary>
        /// Extra scroller height added on top of the list height for the banner area.
        /// </summary>
        private float bannerHeight = 310;

        //唯一ID推荐
        private List<PicData> m_iDataList = new List<PicData>();
        /// <summary>
        /// Page number sent as pageId, starting at 1; page 1 replaces the list and later pages
        /// append to it.
        /// </summary>
        private int m_iPage;
        /// <summary>
        /// True while a request or the end-of-list notice is pending; OnScroll does nothing while
        /// it is set.
        /// </summary>
        private bool m_bIsLoading;
        /// <summary>
        /// Set once a page returns fewer than 10 items; after that, bottom scrolls send no more
        /// requests.
        /// </summary>
        private bool m_bIsNoData;
        /// <summary>
        /// Set when a page after the first fails, so the next bottom scroll asks for the same page
        /// instead of advancing.
        /// </summary>
        private bool m_bIsRequestError;
        private LoadingErrorPage m_oLoadingErrorPage;
    
        private GameView m_oGameView;

        protected override void Awake()
        {
            CommonUtil.GetSCreenScale();
            m_oShareButton.onClick.AddListener(() => { ShareButtonClick(); });
            m_oLoadMoreButton.onClick.AddListener(() => { LoadMoreButtonClick(); });
            context = ApplicationContext.Instance;
            this.viewLocator = this.context.GetService<ResourcesViewLocator>();
            uiManager = context.GetService<UIManager>();
            //  列表相关数据
            m_iPage = 1;
            m_bIsLoading = false;
            m_bIsNoData = false;
            
            LoadData();
            AddNotification();
            // Listens on the ScrollRect that is the parent of m_Scroller, while OnScroll reads the
            // position from m_oScroll.
            this.m_Scroller.transform.parent.GetComponent<ScrollRect>().onValueChanged.AddListener(delegate(Vector2 v) { OnScroll(v); });
            m_HomeBanner.SetOnItemClickListener(clickBanner);
        }
        protected override void Start()
        {
            
        }
        /// <summary>
        /// RemoveNotification unregisters with a newly built delegate, which still matches because
        /// delegates to the same method on the same instance compare equal.
        /// </summary>
        private void AddNotification()
        {
            // 添加监听
            EventListenerDelegate handler = new EventListenerDelegate(this.DelegateCallbackFunc);
            NotifacitionCenter.getInstance().registerObserver(NotifyType.NOTIFICATION_EDIT, handler);
        }
        private void RemoveNotification()
        {
            NotifacitionCenter.getInstance().removeObserver(NotifyType.NOTIFICATION_EDIT, new EventListenerDelegate(this.DelegateCallbackFunc));
        }
        /// <summary>
        /// An edit notification only rebuilds the item views from m_iDataList; no request is sent.
        /// </summary>
        private void DelegateCallbackFunc(NotifyEvent evt)
        {
            switch (evt.Type)
            {
                case NotifyType.NOTIFICATION_EDIT:
                    UpdateData();
                    break;
                default:
                    break;
            }
        }
        private void LoadData()
        {
            // Any error page from an earlier failure is hidden before the new request.
            RemoveNoDataView();
            m_bIsLoading = true;
            Dictionary<string, string> param = new Dictionary<string, string>();

            param.Add("pageId", "" + m_iPage);
            // Only the first page shows the full-screen loader; later pages rely on the bottom bar
            // shown by OnScroll.
            if (m_iPage == 1)
            { 
                LoadingHelper.Show(LoadingHelper.LoadingType.Loading);
            }
            //列表数据请求
            NetClient<BaseModel<HomeListData>>.Builder()
                .Url(ApiConst.GET_PIC_DATALIST)
                .Params(param)
                .OnSuccess((resp) =>
                {
                    LoadingHelper.HideForce(LoadingHelper.LoadingType.Loading);
                    m_bIsRequestError = false;
                    Debug.Log(resp.data.list.ToString());
                    // Page 1 replaces the list object and drops earlier items; later pages append.
                    if (m_iPage == 1)
                    {
                        m_iDataList = resp.data.list;
                    }
                    else
                    {
                        m_iDataList.AddRange(resp.data.list);
                    }

                    // A short page is taken as the last one: for example, 7 items sets m_bIsNoData
                    // and stops further scroll loads.
                    if (resp.data.list.Count < 10)
                    {
                        m_bIsNoData = true;
                    }
                    // GameModel gets the same list object, so later appends made here are visible
                    // there as well.
                    GameModel.getInstance().picDataList = m_iDataList;
                    UpdateData();
                    // HideBottomLoading also resizes the scroller and clears m_bIsLoading.
                    HideBottomLoading();
                    m_bIsLoading = false;
                }).OnFailure((code,msg)=>{
                    m_bIsLoading = false;
                    
                    LoadingHelper.HideForce(LoadingHelper.LoadingType.Loading);
                    HideBottomLoading();
                    // A failed first page shows the full error page with a retry button; a failed
                    // later page marks the error and shows the bottom bar with the network-error
                    // title.
                    if (m_iPage==1)
                    {
                        AddNoDataView();
                    }else{
                        m_bIsRequestError = true;
                        ShowBottomLoading();
                    }
                    LoadFail();
        
                }).Build().Post();
        }
        /// <summary>
        /// Rebuilds an item view for each entry in m_iDataList. All existing children are hidden
        /// first, child i is reused when it exists, and extra entries get a new ModeResItem prefab;
        /// children past the list length stay hidden.
        /// </summary>
        void UpdateData()
        {
            int mModeCount = m_OListsContainer.transform.childCount;
            for (int i = 0; i < mModeCount; i++)
            {
                m_OListsContainer.transform.GetChild(i).gameObject.SetActive(false);
            }
            ResetContain();
            for (int i = 0; i < m_iDataList.Count; i++)
            {
                PicData mode= m_iDataList[i];
                var qiniu_domain = GameDataMgr.getInstance().GetBaseInfo().qiniu_domain;
                var modelPath = qiniu_domain + "pic/" + mode.pid;
                // Each URL carries res_version as the v query, so a new version yields a different
                // URL.
                var model = modelPath+ "/"+ConstValue.platformString+ "/model.asset?v=" + mode.res_version;
                var prefab = mode.pid;
                var icon =  modelPath + "/icon.jpg?v=" + mode.res_version ;
                var greyicon =  modelPath + "/grey_icon.jpg?v=" + mode.res_version ;
                icon = QiniuTool.getInstance().ImagePath(icon);
                greyicon = QiniuTool.getInstance().ImagePath(greyicon);

                string savePath = NativePersistent.PathForFile(mode.pid+ ".jpg", "screenshot");
                bool isFile = false;
                float progress = 0;
                // If parsing fails, TryParse leaves progress at 0, so the remote grey icon is
                // kept.
                float.TryParse(mode.progress, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out progress);
                // A local screenshot replaces the grey icon only for partly done pictures:
                // progress "0.5" with an existing file uses savePath, while "0" or "1" keeps the
                // remote grey icon.
                if (File.Exists(savePath) && progress < 1 && progress >= 0.001)
                {
                    greyicon = savePath;
                    isFile = true;
                }
                ModeResData modeData;
                // Reused items drop their old click listeners because LoadIcon adds a new one on
                // every rebuild.
                if (i < mModeCount)
                {  
                    modeData = m_OListsContainer.transform.GetChild(i).GetComponent<ModeResData>();
                    modeData.GetComponent<Button>().onClick.RemoveAllListeners();
                }
                else
                {
                     modeData = viewLocator.LoadView<ModeResData>("Prefabs/ModeResItem", m_OListsContainer.transform);
                }
                modeData.m_sModePath = model;
                modeData.m_sPrefab = prefab;
                modeData.m_sIconPath = icon;
                modeData.m_sIconGreyPath = greyicon;
                modeData.m_bIsFile = isFile;
                modeData.SetPicData(mode);
                LoadIcon(modeData);
            }
        }
        /// <summary>
        /// Sizes the list for ceil(count/2) rows, at least 1080 high: 5 items give 3 rows,
        /// 3*402=1206, and 4 items give 804, which is raised to 1080. The scroller adds
        /// bannerHeight, so 1206 becomes 1516.
        /// </summary>
        void ResetContain()
        {
            float conHeight =  Mathf.Max(((m_iDataList.Count % 2== 0 ? 0 : 1) + m_iDataList.Count / 2)  * rowHeight,1080) ;
            m_OListsContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(720, conHeight);
            m_Scroller.GetComponent<RectTransform>().sizeDelta = new Vector2(720, conHeight + this.bannerHeight);
            // Only a first-page load resets the container's anchored position to zero.
            if(m_iPage == 1)
            {
                m_OListsContainer.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0,0);
            }
        }

        /// <summary>
        /// HomeHelper loads the icon; the click listener added here is the reason UpdateData clears
        /// listeners on reused items.
        /// </summary>
        public void LoadIcon(ModeResData data)
        {
            HomeHelper.LoadIcon(data);

            data.GetComponent<Button>().onClick.AddListener(
                delegate () { ClickItem(data); }
            );
        }

        /// <summary>
        /// Dispatches on action: "h5" opens extra_data.url through AppNative.launchWeb, and "pic"
        /// opens that picture as an item click would. The group-join action passes the Android key
        /// or the iOS key according to ConstValue.isAndroid; other actions do nothing.
        /// </summary>
        void clickBanner(BannerData bannerData)
        {
			if ("h5".Equals(bannerData.action))
			{
                AppNative.getInstance().launchWeb(WebParams.Create().SetUrl(bannerData.extra_data.url));
			}else if ("pic".Equals(bannerData.action))
			{
                GoEdit(bannerData.extra_data.data.pid,true);
			}else if ("join_qq_group".Equals(bannerData.action))
			{
                AppNative.getInstance().joinQQGroup(ConstValue.isAndroid ? bannerData.extra_data.key : bannerData.extra_data.ioskey);
			}
        }
        void ClickItem(ModeResData data)
        {
            Log.I("ClickItem"+ this.m_oScroll.m_bIsDrag);
            // A click that ends a drag on the scroll rect is ignored, so scrolling the list does
            // not open a picture.
            if (m_oScroll.m_bIsDrag)
            {
                return;
            }
            m_oGameView =
                viewLocator.LoadView<GameView>("Prefabs/GamePage", context.Canvas);
            // On a completed return, the review prompt runs one second later and the view
            // reference is dropped; an incomplete return keeps m_oGameView.
            m_oGameView.m_oBackAction = (isComplete =>
            {
                if (isComplete)
                {
                    this.Invoke(nameof(ShowReviewDialog),1f);
                    m_oGameView = null;
                }
            });
            m_oGameView.InitData(data);
            uiManager.CurrentView = m_oGameView;
        }

        /// <summary>
        /// Builds a ModeResData with no parent for a banner picture and passes it to ClickItem.
        /// Unlike list items, its model URL uses the current timestamp as the version and its
        /// progress starts at "0".
        /// </summary>
        void GoEdit(string pid, bool isBanner)
        {
            var qiniu_domain = GameDataMgr.getInstance().GetBaseInfo()?.qiniu_domain;
            var modelPath = qiniu_domain + "pic/" + pid;
            
            var model = modelPath+ "/"+ConstValue.platformString+ "/model.asset?v=" + TimeStamp.GetTimeStamp();
            var prefab = pid;
            var icon =  modelPath + "/icon.jpg" ;
            string savePath = NativePersistent.PathForFile(pid+ ".jpg", "screenshot");
            bool isFile = false;
            var picData = new PicData()
            {
                pid = pid,
                progress = "0",
                data_version = TimeStamp.GetTimeStamp()
            };
            var modeData = viewLocator.LoadView<ModeResData>("Prefabs/ModeResItem",null);
            modeData.m_bIsBanner = true;
            modeData.m_sModePath = model;
            modeData.m_sPrefab = prefab;
            modeData.m_sIconPath = icon;
            modeData.m_bIsFile = isFile;
            modeData.SetPicData( picData);
            this.ClickItem(modeData);
        }
        void ShareButtonClick()
        {
			// Opens the native share with a fixed title, description, page URL and icon; the
			// result callback does nothing.
			AppNative.getInstance().share(
				ShareInfo.Create()
					.SetTitle("3D贴贴")
					.SetDesc("副标题描述")
					.SetWebUrl("https://www.baidu.com/")
				  .SetIconUrl("https://assets.example/share/icon.jpg?v=1"), (result) => {
				});
        }

        protected override void OnDestroy()
        {
            // Each ModeResData child is destroyed through its own Destroy before the base
            // teardown, and the edit observer is removed last.
            var datas = this.m_OListsContainer.GetComponentsInChildren<ModeResData>();
            foreach (var mode in datas)
            {
                mode.Destroy();
            }
            base.OnDestroy();
            RemoveNotification();
        }

        private void OnScroll(Vector2 v)
        {
            // Runs on every scroll change but acts only within 0.0001 of the bottom and while no
            // load is in flight.
            if (m_oScroll.verticalNormalizedPosition <= 0.0001 && m_bIsLoading==false)
            {
                Debug.Log("到达底部了");
                // After a failed page the number is kept, so the same page is requested again.
                if (!m_bIsRequestError)
                {
                    m_iPage ++;
                }
                // Once the end is reached the page number still goes up, but no request is sent.
                if (m_bIsNoData==false)
                {
                    ShowBottomLoading();
                    LoadData();
                }
               
            }
        }

        /// <summary>
        /// Retries the current page without changing m_iPage, and shows the full-screen loader.
        /// </summary>
        private void LoadMoreButtonClick()
        {
            LoadingHelper.Show(LoadingHelper.LoadingType.Loading);
            LoadData();
        }

        private void ShowBottomLoading()
        {
            m_oLoadingMore.SetActive(true);
            // At the end of data it sets m_bIsLoading to block OnScroll and hides itself after 2
            // seconds; Invoke finds HideBottomLoading by name, so renaming that method breaks
            // this.
            if (m_bIsNoData)
            {
                this.m_bIsLoading = true;
                this.BottomTitle(false, "Sprites/Common/loading_more_text");
                //2秒后隐藏
                this.Invoke("HideBottomLoading", 2f);
            }
            else if (m_bIsRequestError)
            {
                this.BottomTitle(true, "Sprites/Common/loading_more_neterror");
            }
            else
            {
                this.BottomTitle(false, "Sprites/Common/loading_more_text");
            }
            
            // Grows the scroller by 100 units and raises its local position by 100;
            // HideBottomLoading later recomputes the height.
            Vector3 containerLocalPosition = m_Scroller.transform.localPosition;
            Vector3 containerSize =m_Scroller.GetComponent<RectTransform> ().sizeDelta;
            containerSize.y += 100;
            containerLocalPosition.y += 100;
            m_Scroller.GetComponent<RectTransform>().sizeDelta = containerSize;
            m_Scroller.transform.localPosition = containerLocalPosition;
        }
        
        /// <summary>
        /// 底部显示状态  加载成功  加载失败
        /// </summary>
        /// <param name="isLoadError"></param>
        private void BottomTitle(bool isLoadError,string titleImage)
        {
            // Loads the title sprite from Resources. In the error state the icon image is hidden
            // and the title's Button is enabled; otherwise the icon shows and the button is
            // disabled.
            Sprite spriteTitle = Resources.Load(titleImage, typeof(Sprite)) as Sprite;
            m_oLoadingMore.transform.Find("GameObject/TitleImage").GetComponent<Image>().sprite = spriteTitle;
            m_oLoadingMore.transform.Find("GameObject/TitleImage").GetComponent<Image>().SetNativeSize();
            m_oLoadingMore.transform.Find("GameObject/IconImage").gameObject.SetActive(!isLoadError);
            m_oLoadingMore.transform.Find("GameObject/TitleImage").GetComponent<Button>().enabled = isLoadError;
        }

        /// <summary>
        /// Clears the loading flag and recomputes the scroller height from the list, which undoes
        /// the 100-unit growth. When no more data exists, 80 is added: 5 items give
        /// 1206+310+80=1596.
        /// </summary>
        private void HideBottomLoading()
        {
            m_oLoadingMore.SetActive(false);
            m_bIsLoading = false;

            if (m_iDataList!=null && m_iDataList.Count>0)
            {
                float conHeight =  Mathf.Max(((m_iDataList.Count % 2== 0 ? 0 : 1) + m_iDataList.Count / 2) * rowHeight,1080) ;
                m_Scroller.GetComponent<RectTransform>().sizeDelta = new Vector2(720, conHeight + this.bannerHeight + (this.m_bIsNoData? 80 : 0));
            }

            // Moving to 0.0002, just above OnScroll's 0.0001 threshold, keeps the bottom position
            // from counting at once as another bottom hit.
            if (m_bIsNoData)
            {
                if (m_oScroll.verticalNormalizedPosition <= 0 )
                {
                    this.m_oScroll.verticalNormalizedPosition = 0.0002f;
                }
            }
			
			m_oNoMoreDataView.gameObject.SetActive(m_bIsNoData);
        }

        private void LoadFail()
        {
        }

        private void AddNoDataView()
        {
            // The error page is loaded under the canvas only when no instance is held; its button
            // then calls LoadData again with the current page.
            if (this.m_oLoadingErrorPage == null)
            {
                m_oLoadingErrorPage =  viewLocator.LoadView<LoadingErrorPage>("Prefabs/Net/LoadingErrorPage",context.Canvas);
            }
            m_oLoadingErrorPage.m_oBtnCallback = (() =>
            {
                LoadData();
            } );
            m_oLoadingErrorPage?.Show(false);
        }
        
        /// <summary>
        /// Runs at the start of every LoadData; clearing the reference means the next failure loads
        /// a new error page.
        /// </summary>
        private void RemoveNoDataView()
        {
            m_oLoadingErrorPage?.Hide(false);
            m_oLoadingErrorPage = null;
        }
        
        private void ShowReviewDialog()
        {
            // The review dialog appears only while the stored flag is 0, and the flag is then set
            // to 1, so it shows once.
            if (PrefsTools.GetGameReview()==0)
            {
                GameReviewPage gameReviewPage=viewLocator.LoadView<GameReviewPage>("Prefabs/Dialog/GameReviewDialog",context.Canvas);
                gameReviewPage?.Show(false);
                PrefsTools.SetGameReview(1);
            }
        }

        public override void SaveArea()
        {
            base.SaveArea();
            bool isSafeArea = GameDataMgr.getInstance().GetDeviceInfo().userAgent.isSafeArea;
        }
    }
