using System;
using UnityEngine;
using Components.Contexts;
using Components.UI;
using Components.Services.Locators;

public class LoadingHelper
{
    public enum LoadingType
    {
        Loading = 0,
        Scene = 1,
        Scene_NoBack = 2,
    }

    private static ResourcesViewLocator m_oViewLocator;
    private static UIManager m_oUiManager;
    private static ApplicationContext m_oContext;

    private static LoadingView m_oLoadingView;
    private static LoadingScene m_oLoadingScene;

    //正在loading中的次数
    private static int m_iCount;

    /// <summary>
    /// 显示loading菊花
    /// </summary>
    public static void Show(LoadingType type = LoadingType.Loading, Action callback = null)
    {
        // Both views are loaded together, and InitLoading also resets the nesting count to zero.
        if (m_oLoadingView == null || m_oLoadingScene == null)
        {
            InitLoading();
        }

        if (type == LoadingType.Scene || type == LoadingType.Scene_NoBack)
        {
            m_oLoadingScene?.Show(false);
            // Scene passes true to ShowBack and Scene_NoBack passes false; the callback is handed
            // only to the scene view.
            m_oLoadingScene.ShowBack(type != LoadingType.Scene_NoBack, callback);
            // A sibling index of 1000 moves the view toward the end of its parent's children, so
            // it draws over the other UI on that canvas.
            m_oLoadingScene?.transform.SetSiblingIndex(1000);
        }
        else
        {
            m_oLoadingView?.Show(false);
            m_oLoadingView?.transform.SetSiblingIndex(1000);
            // Only Loading calls are counted, so nested callers share one spinner; scene loading
            // is not counted.
            m_iCount++;
        }
    }

    public static void Hide(LoadingType type = LoadingType.Loading)
    {
        if (type == LoadingType.Scene || type == LoadingType.Scene_NoBack)
        {
            m_oLoadingScene?.Hide(false);
        }
        else
        {
            m_iCount--;
            // The spinner stays up until every Show has a matching Hide: two Shows then one Hide
            // leaves the count at 1, and the spinner stays visible.
            if (m_iCount <= 0)
            {
                m_oLoadingView?.Hide(false);
            }
        }
    }

    public static void HideForce(LoadingType type = LoadingType.Loading)
    {
        // Setting the count to 1 lets the following Hide reach 0 and close the spinner, however
        // many Shows are outstanding.
        m_iCount = 1;
        Hide(type);
    }

    private static void InitLoading()
    {
        m_oViewLocator = ApplicationContext.Instance.GetService<ResourcesViewLocator>();
        m_oContext = ApplicationContext.Instance;
        m_oUiManager = m_oContext.GetService<UIManager>();
        // An existing view is reused, and it is reloaded from its prefab only when it is missing
        // or destroyed.
        if (m_oLoadingView == null || m_oLoadingView.IsDestroyed())
        {
            m_oLoadingView = m_oViewLocator.LoadView<LoadingView>("Prefabs/Net/Loading/LoadingPage", m_oContext.Canvas);
        }

        if (m_oLoadingScene == null || m_oLoadingScene.IsDestroyed())
        {
            m_oLoadingScene = m_oViewLocator.LoadView<LoadingScene>("Prefabs/Net/Loading/LoadingScene",m_oContext.Canvas);
        }

        m_iCount = 0;
    }
}
