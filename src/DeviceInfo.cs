using System;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// 设备信息类
/// </summary>
[Serializable]
public class DeviceModel
{
    public string deviceId;
    public UserAgent userAgent;
}

[Serializable]
public class UserAgent
{
    //项目平台,不同的渠道地址
    public string platform;
    
    //宽高
    public int sw;
    public int sh;
    //中台接口版本号
    public int apiVer;
    //是否是正式包
    public bool apkRelease;
    public string appMubanId;
    //是否自动换色
    public string autoSwitchColor;
    //渠道,apk渠道号
    public string channel;
    //编译包的时间
    public string createTime;
    //device中的IMEI
    public string imei;
    //是否打开调试log
    public bool logUnity;
    //是否是线上
    public bool isOnlineServer;
    //设备品牌
    public string manufacturer;
    //设备型号
    public string phoneModel;
    // APK发布时间
    public string publishTime;
    //安卓版本
    public string sysVersion;
    //版本号10000-->1.0.0
    public string versionCode;
    public string cid;
    //版本名称1.0.0
    public string versionName;
    //ios的idfa
    public string idfa;
    //ios的idfv
    public string idfv;
    //是否是刘海屏
    public bool isSafeArea;
}
