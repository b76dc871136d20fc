/*
 * Process-wide store for device info and login data, created on the first getInstance call. Login
 * data is cached in memory and written to prefs as JSON whenever a non-null value is saved; reads
 * fall back to that JSON when the cache is empty. The user, base-info and token accessors all read
 * through GetLoginData, and the nickname and cid setters edit the user record and then save the
 * whole login data again.
 */
using System;
using UnityEngine;

[Serializable]
public class GameDataMgr
{
    private static GameDataMgr mInstance;

    /// <summary>
    /// Device info is held in memory only; unlike login data it is never written to prefs.
    /// </summary>
    private DeviceModel deviceModel;//设备信息数据对象
    private LoginData loginData;//登录返回的数据对象

    public static GameDataMgr getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GameDataMgr();
        }
        return mInstance;
    }

    //保存设备信息
    public void SaveDeviceInfo(DeviceModel deviceModel)
    {
        this.deviceModel = deviceModel;
    }

    public DeviceModel GetDeviceInfo()
    {
        return deviceModel;
    }

    public void SaveLoginData(LoginData loginData)
    {
        this.loginData = loginData;
        // Saving null clears only the in-memory copy and leaves the stored JSON, so the next
        // GetLoginData reloads the earlier data.
        if (this.loginData != null)
        {
            PrefsTools.PutStringData(PrefsConst.PREFS_LOGIN_DATA_KEY, JsonUtility.ToJson(this.loginData));
        }
    }

    public LoginData GetLoginData()
    {
        if (loginData != null)
        {
            return loginData;
        }
        var json = PrefsTools.GetStringData(PrefsConst.PREFS_LOGIN_DATA_KEY);
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        loginData = JsonUtility.FromJson<LoginData>(json);
        return loginData;
    }

    //保存个人中心需要的数据
    public void SavePersonalInfo(PersonalInfo personalInfo)
    {
        var userModel = GetUserInfo();
        // When no login data exists in memory or in prefs, nothing is changed or saved.
        if (userModel == null)
            return;
        userModel.nickname = personalInfo.nickname;
        loginData.user_info = userModel;
        SaveLoginData(loginData);
    }

    public void SaveCid(string cid)
    {
        var userModel = GetUserInfo();
        if (userModel == null)
            return;
        userModel.cid = cid;
        loginData.user_info = userModel;
        SaveLoginData(loginData);
    }

    //返回UserModel对象
    public UserModel GetUserInfo()
    {
        return GetLoginData()?.user_info;
    }

    public BaseInfo GetBaseInfo()
    {
        return GetLoginData()?.base_info;
    }

    public QiniuToken GetQiniuToken()
    {
        return GetLoginData()?.qiniu_token;
    }
}
