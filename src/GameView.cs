/*
 * Runs one play session on a model from a ModeResData that InitData supplies. Awake wires the
 * buttons, starts the music and calls InitMode, which makes an ECSManager and either loads the
 * model locally (design mode) or streams progress data and then an asset bundle, with
 * AssetLoadCallback passing the loaded model on. Tapping a group calls ShowItems, which slides in
 * the reset, hint, inventory and progress controls; ResetButtonClick slides them out again, with
 * m_bIsComplete and m_bIsGroupFinsh deciding which animations run. Leaving goes through BackClick,
 * whose dispose callback reaches ExitGameScene to pop the view and destroy the child pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Components.Asynchronous;
using Components.Contexts;
using Components.Services.Locators;
using Components.UI;
using Components.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class GameView : UIView
{
    public Action<bool> m_oBackAction;

    public Text m_oProgressBarText;
    public Slider m_oProgressBarSlider;
    public GroupProgress m_oGroupProgress;
    public Button m_oBackButton;
    public Button m_oSettingButton;
    public Button m_oResetButton;
    public Button m_oFindButton;
    public Image m_oAddImage;
    public Image m_oFindCountImage;
    public ScrollRect m_oInventoryPanel;
    public Button m_oCenterPanel;
    public ECSManager m_oECSManager;

    private UIManager m_oUiManager;
    public CameraControl m_oCameraControl;
    private ModeResData m_oGameData;
    private CompleteView m_oCompleteView;
    private GameSetting m_oGameSettingView;

    private ResourcesViewLocator m_oViewLocator;
    private ProgressResult<float, ModeControl> m_oModeLoadResult;
    private LoadingErrorPage m_oLoadingErrorPage;
    private ApplicationContext m_oContext;
    private bool m_bIsComplete;
    private bool m_bIsGroupFinsh;
    private bool isGuideO1Showed = false;
    private bool isGuideO2Showed = false;
    public static bool IsShotShow = false;

    protected override void Awake()
    {
        m_oContext = ApplicationContext.Instance;
        m_oCameraControl = Camera.main.GetComponent<CameraControl>();
        m_oViewLocator = ApplicationContext.Instance.GetService<ResourcesViewLocator>();
        // Width is fixed at 720, and height is the screen height times the scale from
        // CommonUtil.GetSCreenScale.
        GetComponent<RectTransform>().sizeDelta = new Vector2(720f, CommonUtil.GetSCreenScale() * Screen.height);
        m_oUiManager = ApplicationContext.Instance.GetService<UIManager>();
        // The reset button sits at y 240 when m_bIsAdClose is set and 100 units higher, at 340,
        // otherwise.
        m_oResetButton.GetComponent<RectTransform>().anchoredPosition = ApplicationContext.m_bIsAdClose ? new Vector3(-64f, 240, 0f) : new Vector3(-64f, 340, 0f);
        m_oResetButton.onClick.AddListener(() => { ResetButtonClick(); });
        m_oFindButton.onClick.AddListener(() => { FindButtonClick(); });
        m_oCenterPanel.onClick.AddListener(() => { CenterPanelClick(); });
        m_oBackButton.onClick.AddListener(() => { BackButtonClick(); });
        m_oSettingButton.onClick.AddListener(() => { SettingButtonClick(); });

        if (ApplicationContext.m_bIsDesignMode)
        {
            m_oBackButton.gameObject.SetActive(false);
            m_oSettingButton.gameObject.SetActive(false);
        }

        if (ApplicationContext.m_bBgMusicIsOn)
        {
            Camera.main.GetComponent<AudioSource>().Play();
        }

        ShowBanner(true);

        InitMode();
        RefreshFindData();
    }

    /*
     * 刷新提示数量
     */
    private void RefreshFindData()
    {
        // A count of 0 shows the add image in place of the badge; any other count shows the badge
        // with the number, so 3 shows "3".
        int findCount = PrefsTools.GetFindCount();
        m_oAddImage.gameObject.SetActive(findCount == 0);
        m_oFindCountImage.gameObject.SetActive(findCount != 0);
        m_oFindCountImage.transform.Find("Text").GetComponent<Text>().text = "" + findCount;
    }


    protected override void Start()
    {
        // All gameplay controls start hidden with 0% progress, and ShowItems reveals them once a
        // group is picked.
        m_oProgressBarSlider.gameObject.SetActive(false);
        m_oResetButton.gameObject.SetActive(false);
        m_oFindButton.gameObject.SetActive(false);
        m_oInventoryPanel.gameObject.SetActive(false);
        m_oProgressBarSlider.value = 0;
        m_oProgressBarText.text = "0%";
    }
    /// <summary>
    ///  初始化摸型
    /// </summary>
    private void InitMode()
    {
        // The manager is built from m_oGameData, which only InitData sets.
        m_oECSManager = new ECSManager(m_oGameData);
        ApplicationContext.Instance.CurrentECS = m_oECSManager;
        // When the manager reports removed items, the screen is reset first and only then is the
        // next-group prompt shown, because NextGroup runs as the reset's callback.
        m_oECSManager.m_oRemoveItemsResultCallback = (obj) =>
        {
            ResetButtonClick(() => NextGroup(obj));
        };
        if (ApplicationContext.m_bIsDesignMode)
        {
            m_oECSManager.LoadMode();
        }
        else
        {
            LoadPrefabs();
        }
    }

    /// <summary>
    /// 加载prefabs
    /// </summary>
    private void LoadPrefabs()
    {
        Log.I("m_oGameData " + m_oGameData);
        // The base domain has its "tt3d/" segment removed; the history path for the picture and
        // "?v=" plus its data version are added on, so each data version gets its own URL.
        var qiniu = GameDataMgr.getInstance().GetBaseInfo()?.qiniu_domain;
        string domain = qiniu?.Replace("tt3d/", "");
        var pictureDataPath = QiniuTool.getInstance()?.GetPath("history", m_oGameData.m_oPicData.origin_uuid, m_oGameData.m_oPicData.pid);
        string url = domain + pictureDataPath + "?v=" + m_oGameData.m_oPicData.data_version;
        Log.I("json path 1 = " + url);
        // Nothing loads when either the model path or the prefab name is empty.
        if (m_oGameData.m_sModePath.Length > 0 && m_oGameData.m_sPrefab.Length > 0)
        {
            // The loading overlay's cancel action leaves the game through BackClick.
            LoadingHelper.Show(LoadingHelper.LoadingType.Scene, () =>
            {
                BackClick();
                LoadingHelper.HideForce(LoadingHelper.LoadingType.Scene);
            });
            m_oModeLoadResult = new ProgressResult<float, ModeControl>();
            m_oModeLoadResult.Callbackable().OnCallback(AssetLoadCallback);
            Coroutine coroutine = StartCoroutine(LoadProgressAndMode());
            // The coroutine is stored on the result so ExitGameScene can stop a load that is still
            // running.
            m_oModeLoadResult.SetCoroutine(coroutine);
        }

        // The progress loads before the model, whose items read it.
        IEnumerator LoadProgressAndMode()
        {
            yield return m_oECSManager.LoadProgressData(url);
            yield return m_oViewLocator.LoadAssetFromBundleAsync(m_oModeLoadResult, m_oGameData.m_sModePath, m_oGameData.m_sPrefab, m_oECSManager.Container.transform);
        }
    }

    public void ShowBanner(bool isShow)
    {
        Log.I("banner");
        AppNative.getInstance().showBanner(isShow, (height) =>
        {
        });
    }

    protected override void OnEnable()
    {

    }

    protected override void OnDisable()
    {
        ShowBanner(false);
    }

    /// <summary>
    /// Called for progress updates as well as at the end: a failure shows the retry page, progress
    /// under 1 is ignored, and only the finished result is handed to the ECS manager, after which
    /// the field is cleared so ExitGameScene has no coroutine left to stop.
    /// </summary>
    private void AssetLoadCallback(IProgressResult<float, ModeControl> result)
    {
        if (result.Exception != null)
        {
            LoadingHelper.HideForce(LoadingHelper.LoadingType.Scene);
            AddNoDataView();

        }
        else
        {
            if (result.Progress < 1)
            {
                return;
            }
            LoadingHelper.HideForce(LoadingHelper.LoadingType.Scene);
            m_oECSManager.LoadRemoteMode(m_oModeLoadResult);
            m_oModeLoadResult = null;
            ShowGuide01();
        }
    }

    public void InitData(ModeResData data)
    {
        m_oGameData = data;
    }
    /// <summary>
    /// 中央区域点击
    /// </summary>
    public void CenterPanelClick(Action callback = null)
    {
        if (m_oCameraControl.WorkStatus == WorkStatus.CHARTLET)
        {
            ResetButtonClick();
        }
        callback?.Invoke();
    }
    /// <summary>
    /// 重置 按钮点击
    /// </summary>
    public void ResetButtonClick(Action callback = null)
    {
        HideItems();

        if (m_oECSManager != null)
        {
            m_oCameraControl.ResetCamera(false);
        }
        HideAnimalForResetButton();
        HideAnimalForFindButton();
        HideAnimalForInventoryPanel();
        HideAnimalForProgressBarSlider();
        callback?.Invoke();
        m_oECSManager.UpdateGroupProgress();
    }
    /// <summary>
    /// 提示按钮点击
    /// </summary>
    public void FindButtonClick()
    {
        // With hints left, one is spent at once. With none, a confirmed dialog offers a reward
        // video, and success grants one hint; in the editor the hint is granted whatever the video
        // returns.
        if (PrefsTools.GetFindCount() > 0)
        {
            m_oECSManager.HintAction();
            OperationFindCountAddOrMinus(false);
        }
        else
        {
            AppNative.getInstance().showNativeDialog(NDlgUtils.GetClickSearchIconDlg(), (extraData) =>
            {
                if ("right".Equals(extraData) || "editor".Equals(extraData))
                {
                    AppNative.getInstance().showRewardVideo((result) =>
                    {
                        if (result.Equals("success") || "editor".Equals(extraData))
                        {
                            OperationFindCountAddOrMinus(true);
                            NetHelper.submitTask("video");
                        }
                    });
                }
            });
        }
    }

    //操作数量 +/-
    private void OperationFindCountAddOrMinus(bool isAdd)
    {
        // Changes the stored hint count by one and redraws the badge, so 2 becomes 1 on a spend.
        int findCount = PrefsTools.GetFindCount();
        if (isAdd)
        {
            findCount++;
        }
        else
        {
            findCount--;
        }
        PrefsTools.SetFindCount(findCount);
        RefreshFindData();
    }
    /// <summary>
    /// 下一组
    /// </summary>
    public void NextGroup(GameObject obj)
    {
        // Does nothing once the whole model is complete; otherwise it asks before moving on.
        if (m_bIsComplete)
        {
            return;
        }
        AppNative.getInstance().showNativeDialog(NDlgUtils.GetClickContinueIconDlg(), (extraData) =>
        {
            if ("right".Equals(extraData) || "editor".Equals(extraData))
            {
                StartCoroutine(DoNextGroup(obj));
            }
        });
    }
    /// <summary>
    /// 协程 上一步动画后执行下一步
    /// </summary>
    private IEnumerator DoNextGroup(GameObject obj)
    {
        // The one-second wait lets the preceding reset animation finish before the camera moves to
        // the group.
        yield return new WaitForSeconds(1f);
        m_oCameraControl.GroupView(obj);
    }
    /// <summary>
    /// 隐藏 重置按钮
    /// </summary>
    private void HideAnimalForResetButton()
    {
        if (!m_bIsComplete&&!m_bIsGroupFinsh)
        {
            // Passing true as the first flag is what hides the button; the show methods pass
            // false.
            m_oResetButton.gameObject
                .GetComponent<Components.Animal.ScaleAnimal>()
                .SetAllFlag(true, false, false)
                .Play();
        }

    }
    /// <summary>
    /// 隐藏 查找按钮 
    /// </summary>
    private void HideAnimalForFindButton()
    {
        if (!m_bIsComplete && !m_bIsGroupFinsh)
        {
            m_oFindButton.gameObject
                .GetComponent<Components.Animal.ScaleAnimal>()
                .SetAllFlag(true, false, false)
                .Play();
            // Both badge images are turned off directly so neither stays visible while the button
            // shrinks.
            m_oFindButton.transform.Find("AddImage").gameObject.SetActive(false);
            m_oFindButton.transform.Find("CountImage").gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// 隐藏 提示列表
    /// </summary>
    private void HideAnimalForInventoryPanel()
    {
        Log.I("---------HideAnimalForInventoryPanel-------->" + m_bIsGroupFinsh.ToString());
        if (!m_bIsComplete && !m_bIsGroupFinsh)
        {
            // The condition already ensures the game isn't complete, so this always activates the
            // panel; the hide comes from playing its slide with reversal set.
            m_oInventoryPanel.gameObject.SetActive(!m_bIsComplete);
            ShowAnimalForInventoryPanel(true);
        }
    }
    /// <summary>
    /// 隐藏 进度条
    /// </summary>
    private void HideAnimalForProgressBarSlider()
    {
        m_oProgressBarText.gameObject.SetActive(false);
        m_oProgressBarSlider.gameObject.SetActive(false);
    }

    public void HideGroupProgress()
    {
        Log.I("-------HideGroupProgress---->");
        m_oGroupProgress.gameObject.SetActive(false);
    }
    public void ShowGroupProgress()
    {
        Log.I("-------ShowGroupProgress---->");
        m_oGroupProgress.gameObject.SetActive(true);
    }

    public void CompleteGroupHide()
    {
        if (m_bIsComplete)
        {
            HideAnimalForFindButton();
        }
    }

    private void BackButtonClick()
    {
        // A finished game leaves at once. Otherwise a confirmation is shown, and if the model was
        // edited a screenshot is taken first, with BackClick run only when the screenshot callback
        // fires.
        if (m_bIsComplete)
        {
            BackClick();
        }
        else
        {
            AppNative.getInstance().showNativeDialog(NDlgUtils.GetClickBackIconDlg(), (extraData) =>
            {
                if ("right".Equals(extraData) || "editor".Equals(extraData))
                {
                    if (m_oECSManager.IsEditChange())
                    {
                        ScreenShot((path) => BackClick());
                    }
                    else
                    {
                        BackClick();
                    }
                }
            }, transform);
        }
    }

    /// <summary>
    /// Disposing the ECS manager reports back through m_oDisposeAction, which is how ExitGameScene
    /// runs. The back action gets the completion flag and is then cleared, so the caller hears of
    /// the exit once.
    /// </summary>
    public void BackClick()
    {
        RemoveNoDataView();

        if (m_oECSManager != null)
        {
            m_oECSManager.m_oDisposeAction = (isChange) => { ExitGameScene(isChange); };
            m_oECSManager.Dispose();
        }
        if (m_oBackAction != null)
        {
            m_oBackAction(m_bIsComplete);
            m_bIsComplete = false;
            m_oBackAction = null;
        }
    }

    private void ExitGameScene(bool isChange)
    {
        // Pops this view from the UI stack, stops any unfinished model load, drops the ECS
        // reference and the music, and destroys the complete and settings pages before this view.
        // The edit-list notice is posted only when the dispose reported a change.
        m_oUiManager.CurrentView = m_oUiManager.Pop();
        if (m_oModeLoadResult != null && m_oModeLoadResult.CoroutineInstance != null)
        {
            StopCoroutine(m_oModeLoadResult.CoroutineInstance);
            m_oModeLoadResult = null;
        }
        m_oECSManager = null;
        ApplicationContext.Instance.CurrentECS = null;
        Camera.main.GetComponent<AudioSource>().Stop();
        if (m_oCompleteView)
        {
            DestroyImmediate(m_oCompleteView.Owner);
        }
        if (m_oGameSettingView)
        {
            DestroyImmediate(m_oGameSettingView.Owner);
        }
        
        base.Destroy();

        if (isChange)
        {
            ExitEditView();
        }
    }

    public void UpdatePicData(string progress, string dataVersion)
    {
        // Updates only the first entry whose pid matches; when none matches the list stays
        // unchanged.
        List<PicData> list = GameModel.getInstance().picDataList;
        for (int i = 0; i < list.Count; i++)
        {
            PicData data = list[i];
            if (data.pid.Equals(m_oGameData.m_oPid))
            {
                data.data_version = dataVersion;
                data.progress = progress;
                return;
            }
        }
    }

    /// <summary>
    /// 发通知 刷新编辑列表
    /// </summary>
    private void ExitEditView()
    {
        NotifyEvent ne = new NotifyEvent(NotifyType.NOTIFICATION_EDIT);
        NotifacitionCenter.getInstance().postNotification(ne);
        Log.I("send notification");
    }

    public void SettingButtonClick()
    {
        if (null == m_oGameSettingView)
        {
            // The settings page is loaded once into the parent transform and reused on later taps.
            m_oGameSettingView = ApplicationContext.Instance.GetService<ResourcesViewLocator>().LoadView<GameSetting>("Prefabs/GameSettingPage", transform.parent);
        }
        m_oGameSettingView.Show(false);
    }

    /// <summary>
    /// 隐藏物体
    /// </summary>
    public void HideItems()
    {
        m_oECSManager.HideItems();
    }
    /// <summary>
    /// 显示物体
    /// </summary>
    public void ShowItems(GameObject obj)
    {
        // A finished game ignores taps. A finished group only records that fact, so the controls
        // stay hidden.
        if (m_bIsComplete) { return; }
        Log.I("--------ShowItems---->" + m_bIsGroupFinsh.ToString());
        m_bIsGroupFinsh = m_oECSManager.IsGroupFinsh(obj);
        if (!m_bIsGroupFinsh)
        {
            ShowGuide02();
            ShowAnimalForResetButton();
            ShowAnimalForFindButton();
            ShowAnimalForInventoryPanel();
            ShowAnimalForProgressBarSlider();
            m_oECSManager.ShowItems(obj);
            float progress = m_oECSManager.ShowItemsProgress(obj);
            m_oProgressBarSlider.value = progress;
            // The "P" format shows the fraction as a percentage with two decimals, so 0.5 reads as
            // 50.00 with the culture's percent sign.
            m_oProgressBarText.text = progress.ToString("P");


        }
    }
    /// <summary>
    /// 进度条 功能
    /// </summary>
    public void UpdateProgress(float progress)
    {
        m_oProgressBarSlider.value = progress;
        m_oProgressBarText.text = progress.ToString("P");
    }
    /// <summary>
    /// 显示 重置动画
    /// </summary>
    private void ShowAnimalForResetButton()
    {
        m_oResetButton.gameObject
            .GetComponent<Components.Animal.ScaleAnimal>()
            .SetAllFlag(false, false, false)
            .Play();
    }
    /// <summary>
    /// 显示 提示按钮动画
    /// </summary>
    private void ShowAnimalForFindButton()
    {
        
        m_oFindButton.gameObject
            .GetComponent<Components.Animal.ScaleAnimal>()
            .SetAllFlag(false, false, false)
            .Play();

        RefreshFindData();
    }
    /// <summary>
    /// 显示 提示列表
    /// </summary>
    private void ShowAnimalForInventoryPanel()
    {

        Log.I("------ShowAnimalForInventoryPanel---->" + m_bIsGroupFinsh.ToString());
        // The slide plays forward only for an unfinished group, and the panel is hidden when the
        // group is finished.
        if (!m_bIsGroupFinsh)
        {
            ShowAnimalForInventoryPanel(false);
        }
        m_oInventoryPanel.gameObject.SetActive(!m_bIsGroupFinsh);
    }
    /// <summary>
    /// 方法抽离 filp bool 的动画
    /// </summary>
    private void ShowAnimalForInventoryPanel(bool reversal)
    {
        // The slide path depends on m_bIsAdClose: from -194 to 90 when set, or from -100 to 196
        // otherwise. Reversal, passed as the first flag, plays it backwards to hide the panel.
        if (ApplicationContext.m_bIsAdClose)
        {
            m_oInventoryPanel.GetComponent<Components.Animal.PositionAnimal>().m_v3StartPosition = new Vector3(0,-194f,0);
            m_oInventoryPanel.GetComponent<Components.Animal.PositionAnimal>().m_v3EndPosition = new Vector3(0, 90f, 0);
        }
        else
        {
            m_oInventoryPanel.GetComponent<Components.Animal.PositionAnimal>().m_v3StartPosition = new Vector3(0, -100f, 0);
            m_oInventoryPanel.GetComponent<Components.Animal.PositionAnimal>().m_v3EndPosition = new Vector3(0, 196f, 0);
        }
        Log.I("------ShowAnimalForInventoryPanel---->" + (reversal ? "true" : "false"));
        m_oInventoryPanel.GetComponent<Components.Animal.PositionAnimal>()
            .SetAllFlag(reversal, false, false)
            .Play();
    }
    /// <summary>
    /// 显示 进度条动画
    /// </summary>
    private void ShowAnimalForProgressBarSlider()
    {
        m_oProgressBarText.gameObject.SetActive(true);
        m_oProgressBarSlider.gameObject.GetComponent<Components.Animal.ScaleAnimal>()
            .SetAllFlag(false, false, false)
            .Play();
    }
    public override void Hide(bool ignoreAnimation = false)
    {
        base.Hide(ignoreAnimation);
    }


    public override void Show(bool ignoreAnimation = false)
    {
        base.Show(ignoreAnimation);
        // Makes this view's manager current again, as other code reads the manager through
        // ApplicationContext.
        ApplicationContext.Instance.CurrentECS = m_oECSManager;
    }
    public void Complete(bool isEditComplete = true)
    {
        // Loads the completion page inside this view. For an edit completion, m_bIsComplete is
        // briefly cleared so ResetButtonClick still plays its hide animations, then restored
        // before the task and log reports are sent.
        m_oSettingButton.gameObject.SetActive(false);
        m_bIsComplete = true;
        m_oCompleteView = ApplicationContext.Instance.GetService<ResourcesViewLocator>().LoadView<CompleteView>("Prefabs/Complete/CompletePage", transform);
        m_oCompleteView.m_oGameData = m_oGameData;
        Log.I("----Complete------->" + isEditComplete.ToString());
        m_oCompleteView.isEditComplete(isEditComplete);
        m_oCompleteView.Show(false);
        m_oCompleteView.backAction = () =>
        {
            BackClick();
        };
        if (isEditComplete)
        {
            m_bIsComplete = false;
            ResetButtonClick();
            m_bIsComplete = true;
            NetHelper.submitTask("complete");
            AliLog.GetInstance().Report("complete","pid-"+ m_oGameData.m_oPid);
        }
        m_oCameraControl.WorkStatus = WorkStatus.COMPLETE;
    }

    /// <summary>
    /// Returns null when there is no UIManager or the current view is not a GameView.
    /// </summary>
    public static GameView GetGameUI()
    {
        UIManager uiManager = ApplicationContext.Instance.GetService<UIManager>();
        GameView gameView = uiManager?.CurrentView as GameView;
        return gameView;
    }


    private string ScreenShot(Action<string> callback = null)
    {
        // Saves a 320 by 320 capture under the prefab's name in the "screenshot" folder. The path
        // is returned at once, while the file is written by a coroutine that calls back when done.
        string filePath = NativePersistent.PathForFile(m_oGameData.m_sPrefab + ".jpg", "screenshot");
        StartCoroutine(CommonUtil.DownloadScreenShot(m_oCameraControl, new Rect(0, 0, 320f, 320f), filePath, callback));
        return filePath;
    }

    public void StopCamera()
    {
        m_oCameraControl.StopCamera();
    }

    public void ContinueCamera()
    {
        m_oCameraControl.ContinueCameca();
    }

    #region 无数据界面 - 加载图片失败时显示
    private void AddNoDataView()
    {
        if (m_oLoadingErrorPage == null)
        {
            // The error page is loaded once and kept until RemoveNoDataView drops it.
            m_oLoadingErrorPage = m_oViewLocator.LoadView<LoadingErrorPage>("Prefabs/Net/LoadingErrorPage", m_oContext.Canvas);
            m_oLoadingErrorPage.ShowBackBtn();
        }
        // Retry starts the whole load again and removes the page; back leaves the game.
        m_oLoadingErrorPage.m_oBtnCallback = () =>
        {
            LoadPrefabs();
            RemoveNoDataView();
        };
        m_oLoadingErrorPage.m_oBtnBackCallback = () =>
        {
            // 退出游戏
            BackClick();
        };
        m_oLoadingErrorPage?.Show(false);
    }

    private void RemoveNoDataView()
    {
        m_oLoadingErrorPage?.Hide(false);
        // Clearing the reference makes the next failure load a new page.
        m_oLoadingErrorPage = null;
    }
    #endregion
    public void ShowGuide01()
    {
        int count = PrefsTools.GetGuide01Count();
        // Shown at most once per view and only while the stored count is under 3, so players see
        // the click guide on their first three loads; the count is raised each time it shows.
        if (!isGuideO1Showed && count < 3 && !m_bIsComplete)
        {
            isGuideO1Showed = true;
            GuidePage guidePage = m_oViewLocator.LoadView<GuidePage>("Prefabs/Guide/GuideClick", m_oContext.Canvas);
            guidePage?.Show(false);
            PrefsTools.SetGuide01Count(++count);
        }

    }

    public void ShowGuide02()
    {
        int count = PrefsTools.GetGuide02Count();
        // Works like ShowGuide01 but for the move guide, and it is skipped when the tapped group
        // is already finished.
        if (!isGuideO2Showed && count < 3 && !m_bIsGroupFinsh)
        {
            isGuideO2Showed = true;
            GuidePage guidePage = m_oViewLocator.LoadView<GuidePage>("Prefabs/Guide/GuideMove", m_oContext.Canvas);
            guidePage?.Show(false);
            PrefsTools.SetGuide02Count(++count);
        }

    }
    protected override void OnNativeBack(ViewType viewType)
    {
        // The native back key is ignored while IsShotShow is set.
        if (!IsShotShow)
        {
            BackButtonClick();
        }

    }

    public void ScreenShotHideButtons(bool isHide)
    {
        m_oBackButton.gameObject.SetActive(!isHide);
    }

    public void Reset()
    {
        
        // Clears both flags so the hide animations and ShowItems act again, and brings back the
        // settings button that Complete hid.
        m_bIsComplete = false;
        m_bIsGroupFinsh = false;
        m_oSettingButton.gameObject.SetActive(true);
    }
}
