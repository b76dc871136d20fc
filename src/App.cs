/*
 * Startup MonoBehaviour that drives login and the first screen. Awake registers the view locator,
 * UI manager and messenger in the shared ApplicationContext container, and Start fetches them back
 * once the native splash mask is hidden. On first install a privacy dialog gates InitData, which
 * reads device info, sets the HTTP public parameters, logs in, opens the main page and then
 * appends device identifiers and the attribution cid. A failed login shows an error page whose
 * button reruns InitData. RefreshScene unregisters the services, disposes the context and reloads
 * the active scene, so Awake runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Components.Animal;
using Components.Contexts;
using Components.Utilities;
using Components.Messaging;
using Components.Services;
using Components.Services.Locators;
using Components.UI;
using UnityImageLoader;
using UnityEngine.Networking;

/// <summary>
/// 入口
/// </summary>
public class App : MonoBehaviour {
    #region Property Define
    /// <summary>
    /// Shared context singleton: its container holds the services registered in Awake, and its
    /// Canvas is set to this transform.
    /// </summary>
    ApplicationContext m_oContext;
    ResourcesViewLocator m_oViewLocator;
    UIManager m_oUiManager;
    /// <summary>
    /// Created on the first login failure and reused on later failures.
    /// </summary>
    LoadingErrorPage m_oLoadingErrorPage;
    IServiceContainer m_container;
    /// <summary>
    /// Assigned only after a successful login and destroyed by RefreshScene before the scene
    /// reloads.
    /// </summary>
    MainView m_MainView;
    #endregion

    #region member method
    /// <summary>
    /// Awake runs before Start, so the services that Start fetches are already registered.
    /// </summary>
    void Awake() {
        AppManager.GetInstance().Init(this);

        m_oContext = ApplicationContext.Instance;

        m_container = m_oContext.GetContainer();

        m_container.Register(new ResourcesViewLocator());
        m_container.Register(new UIManager());
        m_container.Register(new Messenger());

        // Touches the singleton so that it exists from Awake onward.
        AnimalDriveComponent.GetInstance();

        // Views that are loaded with m_oContext.Canvas as their parent are attached under this
        // object.
        m_oContext.Canvas = transform;
    }

    void Start() {
        m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
        m_oUiManager = m_oContext.GetService<UIManager>();
        // Turns off multi-touch for the whole app.
        Input.multiTouchEnabled = false;

        // The rest of startup runs only inside this callback, after the native splash mask is
        // hidden.
        AppNative.getInstance().hideSplashMask((result) => {
            // The flag defaults to 1 when absent, so a fresh install shows the dialog. It becomes
            // 0 once the user agrees or once RefreshScene runs without logout.
            if (PrefsTools.GetIntData(PrefsConst.PREFS_FIRST_INSTALL_KEY, 1) == 1) {
                var dialog = m_oViewLocator.LoadView<PrivacyAgreementDialog>("Prefabs/Dialog/PrivacyAgreementDialog", m_oContext.Canvas);
                dialog.Show(false);
                // InitData waits for agreement, so nothing is requested before the user accepts.
                dialog.OnAgreeListener(() => {
                    dialog.Hide(false);
                    dialog.Destroy();
                    PrefsTools.PutIntData(PrefsConst.PREFS_FIRST_INSTALL_KEY, 0);
                    InitData();
                });

                // This runs as soon as the dialog is shown, before the user agrees.
                PrefsTools.SetFindCount(1);
            } else {
                InitData();
            }
        });
    }

    /// <summary>
    /// Runs from Start and again from the error page's retry button. Each run repeats device info,
    /// login and attribution.
    /// </summary>
    void InitData() {
        // Design mode skips login and networking and opens the game page directly.
        if (ApplicationContext.m_bIsDesignMode) {
            GameView gameView = m_oViewLocator.LoadView<GameView>("Prefabs/GamePage", m_oContext.Canvas);
            m_oUiManager.CurrentView = gameView;
            return;
        }

        // A logout reported by the native side wipes login data and reloads the whole scene.
        NativeBridge.getInstance().logOutback = (result) => {
            RefreshScene(true);
        };

        // 隐藏无网络或接口数据检测异常
        RemoveNoDataView();

        // 设备信息
        AppNative.getInstance().deviceInfo((result) => {
            DeviceModel deviceModel = JsonUtility.FromJson<DeviceModel>(result);
            //请求线上环境
            string env = deviceModel.userAgent.isOnlineServer ? "release" : "debug";
            // When the stored environment differs from the one the device reports, all saved prefs
            // are deleted before the new environment is stored. For example, a stored debug value
            // with an online device gives release and clears everything.
            if (!PrefsTools.GetApiEnv().Equals(env)) {
                PrefsTools.DeleteAll();
            }
            PrefsTools.SetApiEnv(env);

            // Device info is saved and the stored user is read before InitPublicParams, which
            // takes ct from that user when one exists.
            GameDataMgr.getInstance().SaveDeviceInfo(deviceModel);
            UserModel userModel = GameDataMgr.getInstance().GetUserInfo();
            // 公共参数设置
            InitPublicParams(deviceModel, userModel);

            //设备首次进入上报(非唯一设备id, 累加次数)
            int appEntry = PrefsTools.GetIntData(PrefsConst.PREFS_APP_ENTRY_KEY, 0);
            AliLog.GetInstance().Report(AliLogConst.APP_ENTRY, $"count-{++appEntry} deviceid-{deviceModel.deviceId}");
            PrefsTools.PutIntData(PrefsConst.PREFS_APP_ENTRY_KEY, appEntry);

            // 登录授权
            Dictionary<string, string> login_params = new Dictionary<string, string>();
            // A stored token logs in with type 999 and resends that token. Without a token, type 1
            // is sent with no token.
            if (userModel != null && !String.IsNullOrEmpty(userModel.token)) {
                login_params.Add("login_type", "999");
                login_params.Add("token", userModel.token);
            } else {
                login_params.Add("login_type", "1");
            }
            // The failure callback hides this indicator. The success callback here doesn't call
            // Hide.
            LoadingHelper.Show(LoadingHelper.LoadingType.Loading, null);
            NetClient<BaseModel<LoginData>>.Builder().Url(ApiConst.LOGIN)
                .Params(login_params)
                .OnSuccess(resp => {
                    // 保存用户信息
                    GameDataMgr.getInstance().SaveLoginData(resp.data);
                    // The native side gets the updated user and returns the ad switch. Only the
                    // string "1" sets the ad-close flag, and any other value clears it.
                    AppNative.getInstance().refreshUserInfo(GameDataMgr.getInstance().GetUserInfo(), (adClose) => {
                        //广告关闭开关
                        ApplicationContext.m_bIsAdClose = "1".Equals(adClose);
                    });

                    // The token and creation time are added after login so later requests carry
                    // the new session. The null-conditional passes null when no user is stored.
                    HttpCore.getInstance()
                        .AppendPublicParams("token", GameDataMgr.getInstance().GetUserInfo()?.token)
                        .AppendPublicParams("ct", GameDataMgr.getInstance().GetUserInfo()?.create_time);

                    AliLog.GetInstance().ResetValue();
                    AliLog.GetInstance().Report(AliLogConst.AUTH, "success");

                    // The disk image cache is split per user, as in
                    // persistentDataPath/image_cache/<uuid>/.
                    ImageLoader.GetInstance().SetDisCachePath(Application.persistentDataPath + "/image_cache/" + GameDataMgr.getInstance().GetUserInfo()?.uuid + "/");

                    // This transform is the same object as m_oContext.Canvas, so the main page
                    // sits under the same parent as the other views.
                    m_MainView = m_oViewLocator.LoadView<MainView>("Prefabs/MainPage", this.transform);
                    m_oUiManager.MainView = m_MainView;
                    m_oUiManager.CurrentView = m_MainView;
                    // Device identifiers are appended only after the permission check. A missing
                    // value is sent as the literal string "null".
                    AppNative.getInstance().checkPermission((privacyInfo) => {
                        PrivacyInfo pInfo = JsonUtility.FromJson<PrivacyInfo>(privacyInfo);
                        // Android sends androidId, oaid, mac and imei, while iOS sends idfa and
                        // openudid. Any other platform adds none of these.
                        if (ConstValue.isAndroid) {
                            var deviceIds = pInfo.deviceIds;
                            HttpCore.getInstance()
                            .AppendPublicParams("androidId", deviceIds != null ? deviceIds.androidId : "null")
                            .AppendPublicParams("oaid", deviceIds != null ? deviceIds.oaid : "null")
                            .AppendPublicParams("mac", String.IsNullOrEmpty(pInfo.mac) ? "null" : pInfo.mac)
                            .AppendPublicParams("imei", String.IsNullOrEmpty(pInfo.imei) ? "null" : pInfo.imei);
                        } else if (ConstValue.isIOS) {
                            HttpCore.getInstance()
                            .AppendPublicParams("idfa", String.IsNullOrEmpty(pInfo.idfa) ? "null" : pInfo.idfa)
                            .AppendPublicParams("openudid", String.IsNullOrEmpty(pInfo.openudid) ? "null" : pInfo.openudid);
                        }

                        Action<BaseModel<CidModel>> onCidResponse = (cidModel) => {
                            // The cid parameter becomes "0" when the response or its data is null.
                            HttpCore.getInstance().AppendPublicParams("cid", cidModel?.data == null ? "0" : cidModel.data.cid);
                            // Stores the cid, pushes the updated user to the native side and then
                            // submits the auth task.
                            GameDataMgr.getInstance().SaveCid(cidModel.data.cid);
                            AppNative.getInstance().refreshUserInfo(GameDataMgr.getInstance().GetUserInfo(), null);
                            Log.I("归因 cid ：" + cidModel.data.cid);
                            NetHelper.submitTask("auth");
                        };
                        // The request has only a success handler, so nothing here reacts when the
                        // cid request fails.
                        NetClient<BaseModel<CidModel>>.Builder()
                            .Url(ApiConst.GET_APP_CID)
                            .OnSuccess(onCidResponse)
                            .Build().Post();
                    });
                })
                .OnFailure((code, msg) => {
                    // A login failure hides the loading indicator, shows the retry page and
                    // reports an auth failure.
                    LoadingHelper.Hide(LoadingHelper.LoadingType.Loading);
                    AddNoDataView();

                    AliLog.GetInstance().Report(AliLogConst.AUTH, "fail");
                })
                .Build().Post();
        });
    }

    /// <summary>
    /// On logout this clears login data, all prefs and the in-memory image cache. Otherwise it only
    /// marks first install as done, so the privacy dialog is skipped after the reload.
    /// </summary>
    public void RefreshScene(bool isLogout = false) {
        if (isLogout) {
            GameDataMgr.getInstance().SaveLoginData(null);
            PrefsTools.DeleteAll();
            ImageLoader.GetInstance().SetMemoryCache(null);
        } else {
            //标识非首次安装
            PrefsTools.PutIntData(PrefsConst.PREFS_FIRST_INSTALL_KEY, 0);
        }
        // Unregistering lets the reloaded scene's Awake register fresh instances.
        m_container?.Unregister<Components.Services.Locators.ResourcesViewLocator>();
        m_container?.Unregister<Components.UI.UIManager>(); 
        m_container?.Unregister<Components.Messaging.Messenger>();
        
        // Tears down this session's main view and context before the scene reloads.
        m_MainView.Destroy();
        ApplicationContext.Instance.Dispose();
        ApplicationContext.Instance = null;
        
        // 资源重载 重新初始化
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Builds the base parameter set from device info. ct comes from the stored user if there is
    /// one and otherwise from the device's createTime. cid falls back to "0" when empty, and os is
    /// "android" only on Android and "ios" everywhere else, the editor included.
    /// </summary>
    private void InitPublicParams(DeviceModel model, UserModel userModel) {
        Dictionary<string, string> paramsMap = new Dictionary<string, string>();
        paramsMap.Add("platform", model.userAgent.platform);
        paramsMap.Add("visitor", model.deviceId);
        paramsMap.Add("device_id", model.deviceId);
        paramsMap.Add("channel", model.userAgent.channel);
        paramsMap.Add("apk_channel", model.userAgent.channel);
        paramsMap.Add("apiversion", model.userAgent.apiVer.ToString());
        paramsMap.Add("ct", userModel != null ? userModel.create_time : model.userAgent.createTime);
        paramsMap.Add("appversion", model.userAgent.versionCode);
        paramsMap.Add("cid", String.IsNullOrEmpty(model.userAgent.cid) ? "0" : model.userAgent.cid);
        paramsMap.Add("os", ((ConstValue.isAndroid ? "android" : "ios")));

        paramsMap.Add("app", "3dtt");
        paramsMap.Add("package", "com.calmelia.tietie");

        // The AppendPublicParams calls in the login and permission callbacks run after this base
        // set is installed.
        HttpCore.getInstance().InitPublicParams(paramsMap);

        // IS_ONLINE decides which host GlobalConst.GetApiHost returns.
        GlobalConst.IS_ONLINE = model.userAgent.isOnlineServer;
        Log.IS_DEBUG = model.userAgent.logUnity;
        Log.I("是否线上环境 ：" + GlobalConst.IS_ONLINE + " Log 开关 = " + Log.IS_DEBUG);
    }

    /// <summary>
    /// Reuses a single error page, and each call rebinds its button to InitData so that a retry
    /// repeats the whole startup sequence.
    /// </summary>
    void AddNoDataView() {
        if (m_oLoadingErrorPage == null) {
            m_oLoadingErrorPage = m_oViewLocator.LoadView<LoadingErrorPage>("Prefabs/Net/LoadingErrorPage", m_oContext.Canvas);
        }
        m_oUiManager.MainView = m_oLoadingErrorPage;
        m_oUiManager.CurrentView = m_oLoadingErrorPage;
        m_oLoadingErrorPage.m_oBtnCallback = () => {
            InitData();
        };
        m_oLoadingErrorPage?.Show(false);
    }

    /// <summary>
    /// Does nothing when no error page has been created yet.
    /// </summary>
    void RemoveNoDataView() {
        m_oLoadingErrorPage?.Hide(false);
    }
}
#endregion
