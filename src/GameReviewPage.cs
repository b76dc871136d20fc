/*
 * Review prompt filled from a NativeDialog, with a title, left and right buttons that each pass a
 * fixed string to a callback, and a close button. Besides its callback, the left button triggers
 * the native feedback action and the right button opens the market. Every button hides the page.
 */
using System;
using Components.Contexts;
using Components.Services.Locators;
using Components.UI;
using Components.Utilities;
using UnityEngine;
using UnityEngine.UI;


public class GameReviewPage : UIView
{
    //提示标题
    public Text m_oTitleText;

    public Button m_oLeftButton;


    public Button m_oRightButton;


    public Button m_oCloseButton;

    public Action<string> m_oLeftCallback = null;

    public Action<string> m_oRightCallback = null;

    public Action<string> m_oCloseCallback = null;


    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;
    private UIManager m_oUiManager;

    protected override void Awake()
    {
        m_oContext = ApplicationContext.Instance;
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();

        m_oLeftButton.onClick.AddListener(() => { ClickLeftButton(); });

        m_oRightButton.onClick.AddListener(() => { ClickRightButton(); });

        m_oCloseButton.onClick.AddListener(() => { ClickCloseButton(); });
    }

    /// <summary>
    /// A null title leaves the text already on the page.
    /// </summary>
    public void InitData(string title = null, string buttongTitle = null, Sprite sprite = null)
    {
        if (title != null)
        {
            m_oTitleText.text = title;
        }
    }

    /// <summary>
    /// A button whose dialog text is null or empty keeps its prefab label and gets no callback from
    /// this call, so clicking it only runs its native action and hides the page. Each label is
    /// found through a child object named "Text". The left and right buttons share one callback,
    /// which tells them apart by the "left" or "right" string it receives.
    /// </summary>
    public void SetInitData(NativeDialog dialog, Action<string> callback)
    {
        m_oTitleText.text = dialog.contentInfo.content;

        var leftBtnInfo = dialog.leftBtnInfo.text;
        var rightBtnInfo = dialog.rightBtnInfo.text;

        if (!string.IsNullOrEmpty(leftBtnInfo))
        {
            m_oLeftButton.transform.Find("Text").GetComponent<Text>().text = leftBtnInfo;
            m_oLeftCallback = callback;
        }

        if (!string.IsNullOrEmpty(rightBtnInfo))
        {
            m_oRightButton.transform.Find("Text").GetComponent<Text>().text = rightBtnInfo;
            m_oRightCallback = callback;
        }
    }


    //确定按钮
    private void ClickLeftButton()
    {
        m_oLeftCallback?.Invoke("left");
        AppNative.getInstance().feedback();
        Hide(false);
    }

    //取消按钮
    private void ClickRightButton()
    {
        m_oRightCallback?.Invoke("right");
        AppNative.getInstance().goMarket();
        Hide(false);
    }

    //关闭按钮
    private void ClickCloseButton()
    {
        // The close button hides the page before invoking its callback, the reverse of the left
        // and right buttons.
        Hide(false);
        m_oCloseCallback?.Invoke("close");
    }
}
