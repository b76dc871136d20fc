/// <summary>
/// Ad entry points; each one takes its arguments as a single string, if it takes any.
/// </summary>
public interface ADInterface
{
    //激励视频
    void showRewardVideo();

    //banner广告
    // 后台判断控白开关走对应广告平台
    // 白名单true 无条件走穿山甲广告
    void showBanner(string param);

    //原生弹窗开关
    void showNativeDialog(string dialogInfo);
}
