/*
 * Screenshot page that turns one captured image into two composed files, one for saving and one
 * for sharing. SetImagePath shows the capture, then calls ScreenShot twice, first with m_bIsShare
 * false and then true, because ScreenShot reads that flag to choose the overlay texture and
 * offsets. Saving requires a rewarded video and writes the image only when the video reports
 * success, and sharing sends the share file. Going back runs m_oCloseCallback, hides the page and
 * clears GameView.IsShotShow.
 */
using System;
using Components.Contexts;
using Components.Services.Locators;
using Components.UI;
using Components.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class ScreenShotView : UIView
{
    public Image m_oImage;

    public Image m_oDefaultImage;

    public Button m_oDownloadButton;

    public Button m_oShareButton;

    public Button m_oBackButton;

    /// <summary>
    /// ScreenShot reads this when it is called to choose between the share and save compositions,
    /// so it must be set before each call.
    /// </summary>
    public bool m_bIsShare;

    public Texture2D m_oSaveTexture;

    public Texture2D m_oShareTexture;

    public Texture2D m_oQRCodeTexture;

    /// <summary>
    /// Set by the opener and run on back, including the native back key through OnNativeBack.
    /// </summary>
    public Action m_oCloseCallback = null;

    private String m_oSaveImagePath;
    private String m_oShareImagePath;

    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;
    private UIManager m_oUiManager;

    protected override void Awake()
    {
        m_oContext = ApplicationContext.Instance;
        m_oUiManager = m_oContext.GetService<UIManager>();

        m_oContext = ApplicationContext.Instance;
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();

        //保存图片
        m_oDownloadButton.onClick.AddListener(() => { DownloadButtonClick(); });

        m_oShareButton.onClick.AddListener(() => { ShareButtonClick(); });

        //关闭按钮
        m_oBackButton.onClick.AddListener(() => { BackButtonClick(); });
    }

    protected override void Start()
    {
    }

    public void SetImagePath(string path)
    {
        Sprite sprite = CommonUtil.GetSpriteByTexture(NativePersistent.GetNativeFile(path));
        m_oImage.sprite = sprite;
        m_oDefaultImage.sprite = sprite;

        // Both compositions start here, but each file is written later by a coroutine, so the
        // stored paths can point at files not yet written when this method returns.
        m_bIsShare = false;
        m_oSaveImagePath = ScreenShot("save");
        m_bIsShare = true;
        m_oShareImagePath = ScreenShot("share");
    }

    private void ShowShareOrSaveLogo(bool isShare) //1:share，0：save
    {
        m_bIsShare = isShare;
    }

    //分享
    private void ShareButtonClick()
    {
        m_bIsShare = true;
        AppNative.getInstance().share(ShareInfo.Create().SetTitle("3D贴贴")
            .SetDesc("副标题描述")
            .SetLocalPicPath(m_oShareImagePath)
            .SetIconUrl(
                "https://cdn.example/share/icon.jpg?v=1"),
            result => { });
    }
    //返回按钮
    private void BackButtonClick()
    {
        m_oCloseCallback?.Invoke();
        Hide(false);


        GameView.IsShotShow = false;
    }

    //保存图片
    private void DownloadButtonClick()
    {
        // On a "success" result the save file is written and a "video" task is submitted; any
        // other result shows a toast, and nothing is saved.
        m_bIsShare = false;
        AppNative.getInstance().showRewardVideo(videoResult =>
        {
            if ("success".Equals(videoResult))
            {
                var path = m_oSaveImagePath;
                Log.I($"path = {path}");
                AppNative.getInstance().saveImage(path, result => { });

                NetHelper.submitTask("video");
            }
            else
            {
                Toast.Show("视频显示失败");
            }
        });
    }

    private void ResetButtonClick()
    {
        AppNative.getInstance().showNativeDialog(NDlgUtils.GetClickResetIconDlg(), OnDialogCallback);
    }

    /// <summary>
    /// scaleX maps 720-wide layout units to screen pixels, and the capture rectangle starts 90
    /// units from the left and is centred vertically. For example, on a 1080x1920 screen with an
    /// image 1000 units tall, scaleX is 1.5, the height is 1500 and y = (1920 - 1500) / 2 = 210.
    /// </summary>
    private string ScreenShot(string fileName, Action<string> screenShotCallback = null)
    {
        string filePath = NativePersistent.PathForFile(fileName + ".jpg", "screenshot");

        Log.I("filePath = " + filePath);

        //写入
        RectTransform img = this.m_oImage.GetComponent<RectTransform>();

        //1080/720 = 1.5  Screen.width/x = 1.5
        float scaleX = Screen.width / 720F;

        //按溶宽度进行等比缩放
        Rect captureRect = new Rect(90 * scaleX, (Screen.height - img.rect.height * scaleX) / 2,
            img.rect.width * scaleX, img.rect.height * scaleX);
        Log.I("----w---->" + captureRect.width + ", --y-- " + captureRect.height);


        // The save composition passes offsets 26 and 16 to Combine, and the share branch passes 0
        // and 0 plus scaleX.
        int x = 26;
        int y = 16;

        //保存为本地照片把图片裁剪之后和背景图片进行合成
        if (m_bIsShare)
        {
            x = 0;
            y = 0;
            StartCoroutine(CommonUtil.CaptureByRect(captureRect, filePath, textures =>
            {
                Texture2D tex_new = CommonUtil.Combine(textures, m_oShareTexture, x, y, scaleX);
                //保存截图到指定目录
                StartCoroutine(CommonUtil.WriteToLocalFile(tex_new, filePath, screenShotCallback));
            }));
        }
        else
        {
            // Only the share branch forwards screenShotCallback; the save write runs without one.
            StartCoroutine(CommonUtil.CaptureByRect(captureRect, filePath, textures =>
            {
                Texture2D tex_new = CommonUtil.Combine(textures, m_oSaveTexture, x, y);
                //保存截图到指定目录
                StartCoroutine(CommonUtil.WriteToLocalFile(tex_new, filePath));
            }));
        }

        return filePath;
    }

    /// <summary>
    /// The native back key behaves exactly like the back button.
    /// </summary>
    protected override void OnNativeBack(ViewType viewType)
    {
        Log.I("----screen---OnNativeBack----->" + GameView.IsShotShow);
        BackButtonClick();
    }

    /// <summary>
    /// Only "right" and "editor" reset the data, return the camera to preview and destroy Owner,
    /// and this path does not upload before destroying.
    /// </summary>
    private void OnDialogCallback(string extraData)
    {
        if ("right".Equals(extraData) || "editor".Equals(extraData))
        {
            ECSManager manager = ECSManager.GetManager();
            manager.ResetData();
            manager?.AddAllItems();

            Camera.main.GetComponent<CameraControl>().WorkStatus = WorkStatus.PREVIEW;
            DestroyImmediate(Owner);
        }
    }
}
