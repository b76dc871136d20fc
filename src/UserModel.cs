/*
 * Serializable login response that GameDataMgr caches and stores as JSON: base info with two
 * domains, a Qiniu token with its expiry, and the user record, whose nickname and cid GameDataMgr
 * can update.
 */
using System;

/// <summary>
/// 登录后返回的UserModel，我们需要保存一个静态对象
/// </summary>
[Serializable]
public class LoginData
{
    public BaseInfo base_info;//七牛信息，七牛请求的域名
    public QiniuToken qiniu_token;//请求七牛的token
    public UserModel user_info;//用户信息
}

[Serializable]
public class BaseInfo
{
    public string qiniu_domain;
    public string h5_domain;
}

[Serializable]
public class QiniuToken
{
    public string token;
    public string expired;
}

[Serializable]
public class UserModel
{
    public string token;
    public string uuid;
    public string gold;
    public string avatar;
    public string nickname;
    public int visitor;
    public string account;
    public string extra_data;
    public int new_user;
    public string create_time;
    public string cid;
    public string fu;
}
