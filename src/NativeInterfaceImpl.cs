/*
 * Sends requests to the Android side by packing a method name, a parameter string and a reply
 * method name into JSON and passing that to one static Java method. Each public method fixes the
 * call name and the NativeBridge method that should receive the answer. An empty reply name is
 * used for calls that expect no answer, such as vibrate, feedback or goMarket. Only a static call
 * through AndroidJavaClass is made, so this works only on Android.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// Native接口实现类
/// </summary>
public class NativeInterfaceImpl : NativeInterface, ADInterface
{
    //原生交互通道  
    public AndroidJavaObject mNative;

    public NativeInterfaceImpl()
    {
        // Holds the Java class, not an instance, which is what CallStatic needs.
        mNative = new AndroidJavaClass( "com.calmelia.game.AppNative" );
    }

    public void unityCallAndroid( string jsonParams )
    {

        // Every request passes through this single entry point, with the JSON text as its only
        // argument.
        this.mNative.CallStatic( "unityCallAndroid", jsonParams );
    }

    public void callNative( NativeMethod method )
    {
        unityCallAndroid( method.toJsonString() );

    }

    /// <summary>
    /// 隐藏启动遮罩
    /// </summary>
    public void hideSplashMask()
    {
        // Empty parameters are sent as "" in the JSON, after NativeMethod URL-encodes them.
        NativeMethod nativeMethod = new NativeMethod( "hideSplashMask", "", "hideSplashMaskCallback" );

        callNative( nativeMethod );

    }

    /// <summary>
    /// 设备信息
    /// </summary>
    public void deviceInfo()
    {
        NativeMethod nativeMethod = new NativeMethod( "deviceInfo", "", "deviceInfoCallback" );

        callNative( nativeMethod );

    }

    /// <summary>
    /// 刷新用户信息
    /// </summary>
    public void refreshUserInfo( string param )
    {
        NativeMethod nativeMethod = new NativeMethod( "refreshUserInfo", param, "refreshUserInfoCallback" );

        callNative( nativeMethod );
    }

    /// <summary>
    /// 显示Banner
    /// </summary>
    public void showBanner( string param )
    {
        NativeMethod nativeMethod = new NativeMethod( "showBanner", param, "bannerCallBack" );

        callNative( nativeMethod );
    }

    /// <summary> 
    /// 展示激励视频广告
    /// </summary>
    public void showRewardVideo()
    {
        NativeMethod nativeMethod = new NativeMethod( "showRewardVideo", "", "showRewardVideoCallback" );

        callNative( nativeMethod );

    }

    public void launchWeb( string param )
    {
        // No reply method is given, so NativeBridge gets no callback for this call.
        NativeMethod nativeMethod = new NativeMethod( "launchWeb", param, "" );

        callNative( nativeMethod );

    }

    /// <summary>
    /// 保存图片
    /// </summary>
    /// <param name="param"></param>
    public void saveImage( string param )
    {
        NativeMethod nativeMethod = new NativeMethod( "saveImage", param, "saveImageCallback" );

        callNative( nativeMethod );

    }

    /// <summary>
    /// 分享
    /// </summary>
    public void share( string param )
    {
        NativeMethod nativeMethod = new NativeMethod( "share", param, "shareCallback" );

        callNative( nativeMethod );
    }

    /// <summary>
    /// 打开设置中心
    /// </summary>
    public void setting()
    {
        // The answer is routed to changeUserCallback, so it reaches the changeUserBack handler
        // rather than a handler of its own.
        NativeMethod nativeMethod = new NativeMethod( "setting", "", "changeUserCallback" );

        callNative( nativeMethod );
    }

    /// <summary>
    /// 原生登录
    /// </summary>
    public void loginNative()
    {
        NativeMethod nativeMethod = new NativeMethod( "loginNative", "", "loginNativeCallback" );

        callNative( nativeMethod );
    }

    /// <summary>
    /// 弹出原生弹框
    /// </summary>
    public void showNativeDialog( string dialogInfo )
    {
        // dialogInfo carries the dialog description as text, which NativeMethod URL-encodes inside
        // the JSON.
        NativeMethod nativeMethod = new NativeMethod( "showNativeDialog", dialogInfo, "showNativeDialogCallback" );

        callNative( nativeMethod );
    }

    //震动
    public void vibrate()
    {
        NativeMethod nativeMethod = new NativeMethod( "vibrate", "", "" );

        callNative( nativeMethod );

    }

    public void joinQQGroup( string param )
    {
        NativeMethod nativeMethod = new NativeMethod( "joinQQGroup", param, "" );

        callNative( nativeMethod );
    }

    public void checkPermission( string param )
    {
        NativeMethod nativeMethod = new NativeMethod( "checkPermission", param, "checkPermissionCallback" );

        callNative( nativeMethod );
    }

    public void feedback()
    {

        NativeMethod nativeMethod = new NativeMethod( "feedback", "", "" );

        callNative( nativeMethod );
    }

    public void goMarket()
    {

        NativeMethod nativeMethod = new NativeMethod( "goMarket", "", "" );

        callNative( nativeMethod );
    }
}
