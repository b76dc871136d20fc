/*
 * Receives string results from the Android side and routes them to handlers registered by game
 * code. The component lives on a persistent object that is found or created by name.
 * NativeInterfaceImpl sends the names of these public methods as callbackMethod. Each callback
 * URL-decodes its argument, matching the encoding NativeMethod applies to outgoing parameters,
 * then invokes its handler. Most callbacks clear the handler afterwards, so callers must register
 * again before each native call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Web;

/// <summary>
/// 原生回调给UnityScript桥接类
/// </summary>
public class NativeBridge : MonoBehaviour
{
    /// <summary>
    /// Name used to look up an existing host object before a new one is created.
    /// </summary>
    private static string ROOT_NAME = "NativeBridge";
    private static GameObject mNativeRootObj;
    private static NativeBridge instance = null;
    /// <summary>
    /// Shared across instances: createBridge fills it once and returns the same NativeInterfaceImpl
    /// afterwards.
    /// </summary>
    private static NativeInterface nativeInterface = null;

    /// <summary>
    /// Handlers that callers set before a native request; most are cleared after their first
    /// invocation.
    /// </summary>
    public Action<string> deviceBack;
    public Action<string> checkPermissionBack;
    public Action<string> commonBack;
    public Action<string> videoBack;
    public Action<string> bannerBack;
    public Action<string> userInfoBack;
    public Action<string> changeUserBack;
    public Action<string> nativeDialogCallback;
    public Action<string> logOutback;
    public Action<string> hideSplashMaskBack;
    public Action<string> ReportAliLogHandler;
    public Action<string> updatePersonalHandler;
    public Action<string> refreshUserInfoBack;

    public static NativeBridge getInstance()
    {
        if (mNativeRootObj == null)
        {
            mNativeRootObj = GameObject.Find(ROOT_NAME);
            if (mNativeRootObj == null)
            {
                mNativeRootObj = new GameObject(ROOT_NAME);
                DontDestroyOnLoad(mNativeRootObj);
            }
        }

        if (instance == null)
        {
            instance = mNativeRootObj.GetComponent<NativeBridge>();
            if (instance == null)
            {
                instance = mNativeRootObj.AddComponent<NativeBridge>();
            }
        }

        return instance;
    }

    /// <summary>
    /// Creates the Android-backed interface on the first call; later calls reuse it.
    /// </summary>
    public NativeInterface createBridge()
    {
        if (nativeInterface == null)
        {
            nativeInterface = new NativeInterfaceImpl();
        }

        return nativeInterface;
    }

    //------------------------
    //原生回调给UnityScript
    //--------------------


    /// <summary>
    /// 设备信息回调
    /// </summary>
    /// <param name="result"></param>
    public void deviceInfoCallback( string result )
    {
        // Decodes percent and plus escapes, so "a%20b+c" reaches the handler as "a b c".
        result = HttpUtility.UrlDecode( result );

        deviceBack?.Invoke( result );
        // Cleared after use, so a second callback that arrives without a new registration is
        // ignored.
        deviceBack = null;
    }

    /// <summary>
    /// Banner回调
    /// </summary>
    /// <param name="result"></param>
    public void bannerCallBack( string result )
    {
        result = HttpUtility.UrlDecode( result );

        bannerBack?.Invoke( result );
        bannerBack = null;
    }

    /// <summary>
    /// 激励视频回调
    /// </summary>
    /// <param name="result"></param>
    public void showRewardVideoCallback( string result )
    {
        result = HttpUtility.UrlDecode( result );

        videoBack?.Invoke( result );
        videoBack = null;
        // Hides the loading indicator even when no handler was registered.
        LoadingHelper.HideForce( LoadingHelper.LoadingType.Loading );
    }

    /// <summary>
    /// 保存图片回调
    /// </summary>
    /// <param name="result">Result.</param>
    public void saveImageCallback( string result )
    {
        result = HttpUtility.UrlDecode( result );
        // No handler is involved here; the decoded result goes straight to AppNative.
        AppNative.getInstance().saveImageCallback( result );
    }

    public void updatePersonalInfo( string personalInfo )
    {
        personalInfo = HttpUtility.UrlDecode( personalInfo );
        updatePersonalHandler?.Invoke( personalInfo );
        updatePersonalHandler = null;
    }

    /// <summary>
    /// 退出登录回调
    /// </summary>
    /// <param name="result"></param>
    public void logOutCallback( string result )
    {
        result = HttpUtility.UrlDecode( result );

        logOutback?.Invoke( result );
        logOutback = null;
    }

    /// <summary>
    /// 检查获取单个动态权限
    /// </summary>
    /// <param name="result"></param>
    public void checkPermissionCallback( string result )
    {
        result = HttpUtility.UrlDecode( result );

        checkPermissionBack?.Invoke( result );
        checkPermissionBack = null;
    }

    /// <summary>
    /// 隐藏启动遮罩回调
    /// </summary>
    /// <param name="result"></param>
    public void hideSplashMaskCallback( string result )
    {
        result = HttpUtility.UrlDecode( result );

        hideSplashMaskBack?.Invoke( result );
        hideSplashMaskBack = null;
    }

    /// <summary>
    /// 原生dialog
    /// </summary>
    /// <param name="result"></param>
    public void showNativeDialogCallback( string result )
    {
        result = HttpUtility.UrlDecode( result );

		nativeDialogCallback?.Invoke( result );
        nativeDialogCallback = null;
    }

    /// <summary>
    /// 聚合登录回调
    /// </summary>
    /// <param name="userInfo"></param>
    public void loginNativeCallback( string userInfo )
    {
        userInfo = HttpUtility.UrlDecode( userInfo );

        userInfoBack?.Invoke( userInfo );
        userInfoBack = null;
    }

    /// <summary>
    /// 切换账号回调
    /// </summary>
    /// <param name="userInfo"></param>
    public void changeUserCallback( string userInfo )
    {
        userInfo = HttpUtility.UrlDecode( userInfo );

        changeUserBack?.Invoke( userInfo );
        changeUserBack = null;
    }

    /// <summary>
    /// 刷新用户信息
    /// </summary>
    /// <param name="result"></param>
    public void refreshUserInfoCallback( string result )
    {
        result = HttpUtility.UrlDecode( result );

        refreshUserInfoBack?.Invoke( result );
        refreshUserInfoBack = null;
    }

    /// <summary>
    /// 打点 主动度日志
    /// </summary>
    /// <param name="logInfo"></param>
    public void reportAliLog( string logInfo )
    {
        Log.I( "------reportAliLog---1----->" + logInfo );
        logInfo = HttpUtility.UrlDecode( logInfo );
        Log.I( "------reportAliLog---2----->" + logInfo );
        // Unlike the other handlers, this one is not cleared, so a single registration receives
        // every log report.
        ReportAliLogHandler?.Invoke( logInfo );
    }

    /// <summary>
    /// 事件上报
    /// </summary>
    /// <param name="events"></param>
    public void submitTask( string events )
    {
        // The argument is passed on without URL decoding, unlike the other callbacks.
        NetHelper.submitTask( events );
    }

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="result"></param>
    public void shareCallback( string result )
    {
        result = HttpUtility.UrlDecode( result );
        AppNative.getInstance().shareCallback( result );
    }
}
