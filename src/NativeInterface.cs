/// <summary>
/// Phone-side features on top of ADInterface; any data a method takes goes in one string param.
/// </summary>
public interface NativeInterface : ADInterface
{
    //隐藏闪屏
    void hideSplashMask();

    //设备信息
    void deviceInfo();

    //刷新用户信息
    void refreshUserInfo(string param);

    //跳转web
    void launchWeb(string param);

    //保存图片
    void saveImage(string param);

    //分享
    void share(string param);

    //设置
    void setting();

    //登录
    void loginNative();

    //摇一摇
    void vibrate();

    //加入QQ群
    void joinQQGroup(string param);

    //检查权限
    void checkPermission(string param);

    //意见反馈
    void feedback();

    //跳转市场
    void goMarket();
}
