/// <summary>
/// Runtime flags and host selection, where GetApiHost returns the debug host unless IS_ONLINE is
/// true.
/// </summary>
public class GlobalConst {
    public static bool IS_ONLINE = false;
    public static bool IS_AD_CLOSE = false;
    public static string API_HOST_RELEASE = "https://api.example/3dtt";
    public static string API_HOST_DEBUG = "http://debug.example";

    public static string GetApiHost() {
        if (!IS_ONLINE) {
            return API_HOST_DEBUG;
        }
        return API_HOST_RELEASE;
    }
}
