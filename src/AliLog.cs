/*
 * Builds a fixed set of device and user fields and sends each tracking event as a GET request to a
 * log endpoint, without the shared public request parameters. The singleton captures those fields
 * in its constructor through ResetValue. Callers must call ResetValue again after user or device
 * info changes, or later reports keep the old values. Report copies the base fields, adds the
 * event pair and hands the result to NetClient.
 */
using System.Collections.Generic;
using UnityEngine;

public class AliLog
{


    private static string PROJECT = "https://YOUR_LOG_PROJECT"; // 填写创建项目时的project名称
    private static string LOGSTORE = "nginx-ingress"; // 填写创建是分配的logstore名称
    private static string HOST = "cn-shenzhen.log.aliyuncs.com"; // 填写host地址
    /// <summary>
    /// The address starts with the scheme held in PROJECT, so ClientBuilder.Url keeps it as it is
    /// and does not prepend the API host.
    /// </summary>
    private static string AliLogUrl = PROJECT + "." + HOST + "/logstores/" + LOGSTORE + "/track";

    private static AliLog Instance;
    //公共参数

    Dictionary<string, string> baseParams;

    //单例
    public static AliLog GetInstance()
    {
        if( Instance == null )
        {
            Instance = new AliLog();

        }
        return Instance;

    }


    private AliLog()
    {
        ResetValue();
    }

    /// <summary>
    /// 上报信息重置，外部需要调用
    /// </summary>
    public void ResetValue()
    {

        var user = GameDataMgr.getInstance().GetUserInfo();
        var device = GameDataMgr.getInstance().GetDeviceInfo().userAgent;


        //useragent
        string userAgent = device.manufacturer + "|" + device.phoneModel + "|" + device.sysVersion;

        baseParams = new Dictionary<string, string>();
        baseParams.Add( "APIVersion", "0.6.0" );
        baseParams.Add( "gameid", device.platform + "_3dtt" );
        // A missing user, or an empty field, is sent as "0" rather than left out.
        baseParams.Add( "cid", user == null || string.IsNullOrEmpty( user.cid ) ? "0" : user.cid );
        baseParams.Add( "v", device.versionName );
        baseParams.Add( "uid", user == null || string.IsNullOrEmpty( user.uuid ) ? "0" : user.uuid );
        baseParams.Add( "ct", user == null || string.IsNullOrEmpty( user.create_time ) ? "0" : user.create_time );
        baseParams.Add( "fu", user == null || string.IsNullOrEmpty( user.fu ) ? "0" : user.fu );
        baseParams.Add( "useragent", userAgent );
        baseParams.Add( "wxscene", device.channel );
    }

    /// <summary>
    /// 外部调用的上报信息，
    /// </summary>
    /// <param name="e"></param>
    /// <param name="ev"></param>
    public void Report( string e, string ev )
    {

        // Copies baseParams so that adding e and ev leaves the shared set unchanged; calling Add
        // on the shared dictionary would throw on the second report because of the duplicate key.
        var param = new Dictionary<string, string>( baseParams );
        param.Add( "e", e );
        param.Add( "ev", ev );

        NetClient<object>.Builder()
            .Url( AliLogUrl )
            //不拼接公共参数
            .WithPublicParams( false )
            .Params( param )
            .Build().Get();

    }



}
