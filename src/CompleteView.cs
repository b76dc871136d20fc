/*
 * Drives the screen shown after a piece is finished, with three buttons for a screenshot page, a
 * reset confirmation and a continue action supplied by the caller. Awake resolves the UI services
 * and the view locator and binds the buttons, so none of them works until Awake has run. The
 * picture flow loads ScreenShotView, captures the screen to a file named after
 * m_oGameData.m_sPrefab, and passes the path to that view once the capture coroutine finishes.
 * While the screenshot page is open, this view's buttons and the game UI's buttons are hidden and
 * the banner is off, and the close callback set on the view restores them.
 */
using System;
using Components.Contexts;
using Components.Services.Locators;
using Components.UI;
using Components.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;


public class CompleteView : UIView
{
    public GameObject m_oSuccessObj;

    public Button m_oResetButton;

    public Button m_oContinueButton;

    public Button m_oPictureButton;

    public Image m_oSuccessImage;

    /// <summary>
    /// Run by the continue button, which does nothing while this is null.
    /// </summary>
    public Action backAction;

    /// <summary>
    /// Assigned by whoever opens this view; ScreenShot reads m_sPrefab from it to name the capture
    /// file, so it must be set before the picture button is pressed.
    /// </summary>
    [HideInInspector] public ModeResData m_oGameData;

    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;
    private UIManager m_oUiManager;

    protected override void Awake()
    {
        m_oContext = ApplicationContext.Instance;
        m_oUiManager = m_oContext.GetService<UIManager>();

        m_oContext = ApplicationContext.Instance;
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();

        m_oPictureButton.onClick.AddListener(() => { DownloadButtonClick(); });

        m_oResetButton.onClick.AddListener(() => { ResetButtonClick(); });

        m_oContinueButton.onClick.AddListener(() => { ContinueButtonClick(); });
    }

    private void OnEnable()
    {
        // Multi-touch is on only while this view is enabled; OnDisable switches it off again.
        Input.multiTouchEnabled = true;
    }

    private void OnDisable()
    {
        Input.multiTouchEnabled = false;
    }

    /// <summary>
    /// isEdit shows or hides the success object, and the game UI's group progress is hidden in both
    /// cases.
    /// </summary>
    public void isEditComplete(bool isEdit)
    {
        m_oSuccessObj.gameObject.SetActive(isEdit);
        Log.I("---isEditComplete-->" + isEdit);
        GameView.GetGameUI()?.HideGroupProgress();
    }

    private void ShareButtonClick()
    {
        AppNative.getInstance().share(ShareInfo.Create().SetTitle("3D贴贴")
            .SetDesc("副标题描述")
            .SetLocalPicPath(ScreenShot())
            .SetIconUrl(
                "https://cdn.example/share/icon.jpg?v=1"), result => { });
    }

    private void DownloadButtonClick()
    {
        GameView.GetGameUI()?.StopCamera();

        // The page is loaded under the application canvas before the capture starts, so the
        // capture callback already has a view to fill.
        ScreenShotView view = m_oViewLocator.LoadView<ScreenShotView>("Prefabs/Complete/ScreenshotPage", m_oContext.Canvas);

        // The capture runs as a coroutine, so SetImagePath is called later, once the file is
        // written, not during this method.
        ScreenShot(path => { view.SetImagePath(path); });

        // Reverses the changes made below when the screenshot page closes: the buttons come back,
        // the banner is shown and the camera resumes.
        view.m_oCloseCallback = () =>
        {
            ScreenShotHideButtons(false);
            AppNative.getInstance().showBanner();
            GameView.GetGameUI()?.ContinueCamera();
        };


        view.Show(false);


        // GameView.IsShotShow stays true until ScreenShotView's back handler clears it.
        ScreenShotHideButtons(true);
        AppNative.getInstance().showBanner(false);
        GameView.IsShotShow = true;
    }

    private void ResetButtonClick()
    {
        AppNative.getInstance().showNativeDialog(NDlgUtils.GetClickResetIconDlg(), OnResetDialogCallback);
    }

    /// <summary>
    /// Only the "right" and "editor" results reset, and any other string, such as "left" or
    /// "close", leaves the piece as it is.
    /// </summary>
    private void OnResetDialogCallback(string extraData)
    {
        if ("right".Equals(extraData) || "editor".Equals(extraData))
            ResetGame();
    }

    //重置一个物体
    private void ResetGame()
    {
        // The data is reset and all items are re-added first. The upload callback then returns the
        // camera to preview, shows the buttons, resets the game UI, destroys Owner and posts the
        // edit notification, so those steps wait for the upload to report back.
        var manager = ECSManager.GetManager();
        manager.ResetData();
        manager?.AddAllItems();

        manager.SendToQiniu((() =>
        {
            manager.ResetDataAfter();
            Camera.main.GetComponent<CameraControl>().WorkStatus = WorkStatus.PREVIEW;
            GameView.GetGameUI()?.ScreenShotHideButtons(false);
            GameView.GetGameUI()?.Reset();
            DestroyImmediate(Owner);

            NotifyEvent notifyEvent = new NotifyEvent(NotifyType.NOTIFICATION_EDIT);
            NotifacitionCenter.getInstance().postNotification(notifyEvent);
        }));
    }

    private void ContinueButtonClick()
    {
        if (backAction != null)
        {
            backAction();
        }
    }

    /// <summary>
    /// Returns the path at once, before the coroutine has written the file, so callers that need
    /// the finished image must use the callback.
    /// </summary>
    private string ScreenShot(Action<string> screenShotCallback = null)
    {
        string path = NativePersistent.PathForFile(m_oGameData.m_sPrefab + ".jpg", "screenshot");

        // Keeps a 540:918 aspect across the full screen width; on a 1080-pixel-wide screen the
        // height is 918 * 1080 / 540 = 1836.
        float height = 918 * Screen.width / 540f;

        StartCoroutine(CommonUtil.DownloadScreenShot(new Rect(0, 0, Screen.width, height), path,
            screenShotCallback));

        return path;
    }

    /// <summary>
    /// true hides the continue, reset and picture buttons along with the game UI's
    /// screenshot-hidden buttons, and false shows them all again.
    /// </summary>
    private void ScreenShotHideButtons(bool isHide)
    {
        GameView.GetGameUI().ScreenShotHideButtons(isHide);

        m_oContinueButton.gameObject.SetActive(!isHide);
        m_oResetButton.gameObject.SetActive(!isHide);
        m_oPictureButton.gameObject.SetActive(!isHide);
    }
}
