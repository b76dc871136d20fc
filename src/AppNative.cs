/*
 * Wraps a lazily created native bridge behind a singleton and forwards app requests such as
 * permission checks, device info, ads, sharing, web pages, login and dialogs to it. A method that
 * expects an answer first stores its callback in a field on the NativeBridge singleton and then
 * calls the bridge. The native reply later reaches that stored callback, either directly or
 * through the *Callback methods here. Off the native platform, as ConstValue.IsNativePlatform
 * reports, some methods answer at once with fixed strings and others do nothing. Each callback
 * field holds one callback at a time, so a second request made before the first reply replaces the
 * earlier callback.
 */
using System.Collections;
using Components.Execution;
using UnityEngine;
using Components.UI;
using Newtonsoft.Json;
using Components.Contexts;
using Components.Services.Locators;
using System;


public class AppNative
{
    /// <summary>
    /// Created by the first getInstance call, then returned by every later call.
    /// </summary>
    private static AppNative instance;

    /// <summary>
    /// Bridge calls here go through getBridge, which fills this field on first use.
    /// </summary>
    private NativeInterface mBridge;
    private ResourcesViewLocator m_oViewLocator;
    private ApplicationContext m_oContext;
    private NormalDialogPage m_ONormalDialogPage;

    public static AppNative getInstance()
    {
        if (instance == null)
        {
            instance = new AppNative();
        }

        return instance;
    }


    /// <summary>
    /// Creates the bridge from NativeBridge on the first call and reuses it afterwards, so any
    /// native call works even if initial was never run.
    /// </summary>
    NativeInterface getBridge()
    {
        if (mBridge == null)
        {
            mBridge = NativeBridge.getInstance().createBridge();
        }

        return mBridge;
    }

    //初始化
    public void initial()
    {
        // Forces the bridge to be created now rather than on the first native call.
        mBridge = getBridge();
    }

    /**
     * 权限检查结果回调
     * result N:非必要权限全部拒绝，Y：非必要权限全部允许
     */
    public void checkPermission(Action<string> callback)
    {
        // Off the native platform nothing is stored and the callback is never called.
        if (ConstValue.IsNativePlatform())
        {
            NativeBridge.getInstance().checkPermissionBack = callback;
            getBridge().checkPermission("");
        }
    }

    /// <summary>
    /// 获取设备信息
    /// </summary>
    /// <param name="callback">回调</param>
    public void deviceInfo(Action<string> callback = null)
    {
        // The callback is stored on every platform; off native it is also called directly below.
        NativeBridge.getInstance().deviceBack = callback;
        if (ConstValue.IsNativePlatform())
        {
            getBridge().deviceInfo();
        }
        else
        {
            // Off the native platform the reply is built from fixed literal values and serialized
            // with JsonUtility, so the caller gets the same JSON shape as a DeviceModel and
            // receives it synchronously.
            DeviceModel deviceModel = new DeviceModel();
            deviceModel.deviceId = "AC54D1F7E040A0E79CA5D0A2224AC5D472522";
            deviceModel.userAgent = new UserAgent();
            deviceModel.userAgent.platform = "gnandroid";
            deviceModel.userAgent.sw = 720;
            deviceModel.userAgent.sh = 1280;
            deviceModel.userAgent.apkRelease = false;
            deviceModel.userAgent.channel = "xingluo";
            deviceModel.userAgent.createTime = "0";
            deviceModel.userAgent.imei = "AC54D1F7E040A0E79CA5D0A4AC5D4700";
            deviceModel.userAgent.isOnlineServer = false;
            deviceModel.userAgent.manufacturer = "HUAWEI";
            deviceModel.userAgent.phoneModel = "BND-AL10";
            deviceModel.userAgent.publishTime = "default";
            deviceModel.userAgent.sysVersion = "8.0.0";
            deviceModel.userAgent.versionCode = "1";
            deviceModel.userAgent.versionName = "1.0.0";
            deviceModel.userAgent.logUnity = true;
            deviceModel.userAgent.isSafeArea = true;
            string result = JsonUtility.ToJson(deviceModel);
            Debug.Log("device result = " + result);
            callback?.Invoke(result);
        }
    }

    /// <summary>
    /// 隐藏启动页的mask
    /// </summary>
    /// <param name="callback">回调</param>
    public void hideSplashMask(Action<string> callback)
    {
        if (ConstValue.IsNativePlatform())
        {
            NativeBridge.getInstance().hideSplashMaskBack = callback;
            getBridge().hideSplashMask();
        }
        else
        {
            // Off the native platform the callback fires at once with "editor".
            callback?.Invoke("editor");
        }
    }

    /**
     * 显示banner广告
     * @param result
     */
    public void showBanner(bool isShow = true, Action<string> callback = null)
    {
        // The bridge takes the flag as the string "1" for show and "0" for hide.
        string showPara = isShow ? "1" : "0";
        // Stored on every platform, but off native nothing here calls it.
        NativeBridge.getInstance().bannerBack = callback;
        if (ConstValue.IsNativePlatform())
        {
            getBridge().showBanner(showPara);
        }
    }


    /// <summary>
    /// 刷新用户信息
    /// </summary>
    /// <param name="userInfo">用户信息</param>
    public void refreshUserInfo(UserModel userInfo, Action<string> callback = null)
    {
        // The UserModel goes to native as JsonUtility JSON; off native the callback receives "1"
        // at once.
        NativeBridge.getInstance().refreshUserInfoBack = callback;
        if (ConstValue.IsNativePlatform())
            getBridge().refreshUserInfo(JsonUtility.ToJson(userInfo));
        else
            callback?.Invoke("1");
    }

    public void joinQQGroup(string qqGroupKey)
    {
        if (ConstValue.IsNativePlatform())
            getBridge().joinQQGroup(qqGroupKey);
    }

    /// <summary>
    /// Forwards a native banner reply to the callback that showBanner stored.
    /// </summary>
    public void bannerCallBack(String result)
    {
        NativeBridge.getInstance().bannerBack.Invoke(result);
    }


    /**
     * 展示视频广告
     */
    public void showRewardVideo(Action<String> callback)
    {
        // The loading indicator stays up through the one-second wait below; off native
        // RewardVideoEnumerator hides it after calling back.
        LoadingHelper.Show(LoadingHelper.LoadingType.Loading);

        NativeBridge.getInstance().videoBack = callback;

        //此处先延迟等待网络请求1秒
        Executors.RunOnCoroutineNoReturn(RewardVideoEnumerator(callback));
    }

    /**
     * 延时打开视频的计时器
     */
    IEnumerator RewardVideoEnumerator(Action<String> callback)
    {
        // Realtime wait, so it still elapses when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(1);
        if (ConstValue.IsNativePlatform())
            getBridge().showRewardVideo();
        else
        {
            callback?.Invoke("success");
            LoadingHelper.HideForce(LoadingHelper.LoadingType.Loading);
        }
    }

    /**
     * 跳转web页面
     */
    public void launchWeb(WebParams webParams)
    {
        if (ConstValue.IsNativePlatform())
            getBridge().launchWeb(JsonUtility.ToJson(webParams));
    }

    public void saveImage(string param, Action<string> callback)
    {
        if (ConstValue.IsNativePlatform())
        {
            // saveImage and share both use commonBack, so whichever was called last receives the
            // next reply from saveImageCallback or shareCallback.
            NativeBridge.getInstance().commonBack = callback;
            getBridge().saveImage(param);
        }
    }

    public void saveImageCallback(string result)
    {
        // When no callback is stored, the reply is dropped.
        if (NativeBridge.getInstance().commonBack != null)
            NativeBridge.getInstance().commonBack(result);
    }

    public void share(ShareInfo shareInfo, Action<string> callback)
    {
        if (ConstValue.IsNativePlatform())
        {
            NativeBridge.getInstance().commonBack = callback;
            getBridge().share(JsonUtility.ToJson(shareInfo));
        }
    }

    public void shareCallback(string result)
    {
        if (NativeBridge.getInstance().commonBack != null)
            NativeBridge.getInstance().commonBack(result);
    }

    public void feedback()
    {
        if (ConstValue.IsNativePlatform())
            getBridge().feedback();
    }

    public void goMarket()
    {
        if (ConstValue.IsNativePlatform())
            getBridge().goMarket();
    }

    public void setting(Action<string> callback)
    {
        if (ConstValue.IsNativePlatform())
        {
            // The reply to the native settings screen arrives through changeUserBack.
            NativeBridge.getInstance().changeUserBack = callback;
            getBridge().setting();
        }
    }

    public void loginNative(Action<string> callback)
    {
        if (ConstValue.IsNativePlatform())
        {
            NativeBridge.getInstance().userInfoBack = callback;
            getBridge().loginNative();
        }
    }

    public void loginCallback(string result)
    {
        // Delivers a native login reply to the callback stored by loginNative, if any.
        if (NativeBridge.getInstance().userInfoBack != null)
            NativeBridge.getInstance().userInfoBack(result);
    }

    public void showNativeDialog(NativeDialog dialogInfo, Action<string> callback, Transform trans = null)
    {
        // Stored before the checks, so the early-return paths also leave this callback in place.
        NativeBridge.getInstance().nativeDialogCallback = callback;

        if (!ConstValue.IsNativePlatform())
        {
            // Off native the callback gets "editor"; on native with no dialog it gets "null"; the
            // bridge is reached in neither case.
            callback("editor");
            return;
        }

        if (dialogInfo == null)
        {
            callback("null");
            return;
        }

        // Serialized with Newtonsoft rather than JsonUtility, then passed through
        // JsonTool.StringToDiagonal before reaching the bridge.
        var json = JsonConvert.SerializeObject(dialogInfo);
        getBridge().showNativeDialog(JsonTool.StringToDiagonal(json));
    }
}
